/*
 * sqlite-net row for a recording file at RecordPath covering TimeStart to TimeEnd on one camera,
 * indexed by CameraId.
 */
using SQLite;
using System;

namespace ObdeNix.ALPR.Repository.Models
{
    public class TimeRecordModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [Indexed]
        public int CameraId { get; set; }

        public string RecordPath { get; set; }

        public DateTime TimeStart { get; set; }

        public DateTime TimeEnd { get; set; }
    }
}
