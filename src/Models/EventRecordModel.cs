/*
 * sqlite-net row for a TimeStart to TimeEnd span on one camera, with CameraId indexed for queries
 * filtered by camera.
 */
using SQLite;
using System;

namespace ObdeNix.ALPR.Repository.Models
{
    public class EventRecordModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [Indexed]
        public int CameraId { get; set; }

        public int RecordType { get; set; }

        public DateTime TimeStart { get; set; }

        public DateTime TimeEnd { get; set; }
    }
}
