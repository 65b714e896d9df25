/*
 * Search criteria read by VisitCustomerRepository.FilterData, which also overwrites the plate and
 * name held here with their normalized search text.
 */
using ObdeNix.Common.Base;
using System;
using System.Collections.Generic;

namespace ObdeNix.ALPR.Repository.Base
{
    public class SearchVisitCustHistoryParams
    {
        public DateTime? FromTime { get; set; }

        public DateTime? ToTime { get; set; }

        public string LicensePlate { get; set; }

        public DIRECTION_ENUM Direction { get; set; }

        public DETECTED_RESULT_ENUM DetectedResult { get; set; }

        /// <summary>
        /// A whole percent that FilterData divides by 100; 0 makes it filter on the NotFoundPlate
        /// flag instead of confidence.
        /// </summary>
        public int NotFoundPlateConfPercent { get; set; }

        // filter by camera name
        public List<string> Cameras { get; set; }

        // filter by customer types
        public List<CUSTOMER_TYPE_ENUM> CustomerTypes { get; set; }

        public string CustomerName { get; set; }
    }
}
