/*
 * sqlite-net row holding one Date under an auto-increment Id.
 */
using SQLite;
using System;

namespace ObdeNix.ALPR.Repository.Models
{
    public class DayRecordModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public DateTime Date { get; set; }
    }
}
