/*
 * Opens SQLite files in the application's base directory through the sqlite-net SQLiteConnection.
 * The second constructor argument is true, so DateTime columns are stored as ticks. ALPRDatabase
 * uses data-v2.db or a given path, while the two subclasses pick one file per year, so 2021 data
 * goes to record-data-2021.db or img-processing-2021.db.
 */
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.ALPR.Repository.Repositories;
using SQLite;
using System;
using System.IO;

namespace ObdeNix.ALPR.Repository.Business
{
    public class ALPRDatabase : SQLiteConnection
    {
        public ALPRDatabase() :
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data-v2.db"), true)
        {
        }

        public ALPRDatabase(string file): base(file, true)
        {

        }
    }

    public class ImageProcessingDatabase : ALPRDatabase
    {
        /// <summary>
        /// Uses the current local year, so the file opened switches when the year changes.
        /// </summary>
        public ImageProcessingDatabase() :
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("img-processing-{0}.db", DateTime.Now.Year)))
        {
        }

        /// <summary>
        /// Only the year of recordTime matters: any time in 2020 opens img-processing-2020.db.
        /// </summary>
        public ImageProcessingDatabase(DateTime recordTime) :
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("img-processing-{0}.db", recordTime.Year)))
        {
        }

        public ImageProcessingDatabase(int year) :
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("img-processing-{0}.db", year)))
        {
        }
    }

    public class RecordDatabase : ALPRDatabase
    {
        public RecordDatabase() :
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("record-data-{0}.db", DateTime.Now.Year)))
        {
        }

        public RecordDatabase(DateTime recordTime) :
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("record-data-{0}.db", recordTime.Year)))
        {
        }

        /// <summary>
        /// The year is formatted as given, so 2021 opens record-data-2021.db.
        /// </summary>
        public RecordDatabase(int year) :
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("record-data-{0}.db", year)))
        {
        }
    }
}
