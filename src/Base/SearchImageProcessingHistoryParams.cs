/*
 * Holds the criteria for searching image-processing history records. The nullable times and the
 * lists let a caller leave any criterion unset, while the detection result is a non-nullable enum
 * and always has a value.
 */
using ObdeNix.Common.Base;
using System;
using System.Collections.Generic;

namespace ObdeNix.ALPR.Repository.Base
{
    public class SearchImageProcessingHistoryParams
    {
        public DateTime? FromTime { get; set; }

        public DateTime? ToTime { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerName { get; set; }

        public string TrackId { get; set; }

        public List<string> IgnoreFaceUrl { get; set; }

        public List<string> Cameras { get; set; }

        public List<string> Areas { get; set; }

        public List<int> Behaviors { get; set; }

        public DETECTED_RESULT_ENUM DetectedResult { get; set; }
    }
}
