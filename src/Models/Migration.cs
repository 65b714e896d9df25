/*
 * sqlite-net row recording one applied migration: a version number and a creation time.
 */
using System;

namespace ObdeNix.ALPR.Repository.Models
{
    public class Migration
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        public int VersionId { get; set; }

        public DateTime CreationTime { get; set; }
    }
}
