/*
 * sqlite-net row for one image-processing history entry, indexed by TrackId. The constructor
 * stamps UpdateTimeTicks with the local time. Rows read back through sqlite-net are built with
 * this constructor and then receive their stored columns, so a loaded value replaces the stamp.
 * UpdatedTime is a separate column that the constructor leaves at its default.
 */
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.Common.Base;
using ObdeNix.Common.Helpers;
using SQLite;
using System;

namespace ObdeNix.ALPR.Repository.Models
{
    public class ImageProcessingHistoryModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        [Indexed]
        public string TrackId { get; set; }

        public string AreaName { get; set; }

        public int BehaviorType { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerName { get; set; }

        public string CustomerPhone { get; set; }

        public string CustomerNameSearch { get; set; }

        public float Confidence { get; set; }

        public string CameraName { get; set; }

        public string FullImg { get; set; }

        public string FaceImg { get; set; }

        public string RecordVideoPath { get; set; }

        public string FaceImages { get; set; }

        public DateTime RecognitionTime { get; set; }

        public DateTime UpdatedTime { get; set; }

        public long UpdateTimeTicks { get; set; }

        public ImageProcessingHistoryModel()
        {
            UpdateTimeTicks = DateTime.Now.Ticks;
        }
    }
}
