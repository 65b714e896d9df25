/*
 * sqlite-net row for one vehicle visit, with an entry half and an exit half kept in the same row.
 * HasIn and HasOut say which half is filled, and the repository checks them before testing any In
 * or Out time, confidence or camera. Customer fields come from CopyCustInfo or from repository
 * updates.
 */
using System;

namespace ObdeNix.ALPR.Repository.Models
{
    public class VisitCustomerModel
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Defaults to empty; the repository finds, updates and deletes rows by this value.
        /// </summary>
        public string TransactionId { get; set; } = string.Empty;

        public string LicensePlate { get; set; }

        [SQLite.Indexed]
        public string LicensePlateSearch { get; set; }

        public bool HasIn { get; set; }

        public bool HasOut { get; set; }

        /// <summary>
        /// Set for a read with no usable plate. GetVisitCustsByTime and the DETECTED_OK filter
        /// exclude these rows.
        /// </summary>
        public bool NotFoundPlate { set; get; }

        public bool InDirection { set; get; } = true;

        public int CustomerId { get; set; }

        public string CustomerName { get; set; }

        public string CustomerNameSearch { get; set; }

        public int CustomerType { get; set; }

        public string CustomerTel { get; set; }

        public DateTime InTime { get; set; }

        public string InCameraName { set; get; } = string.Empty;

        public float InConfidence { get; set; }

        public string InPlateNumberImgPath { get; set; } = string.Empty;

        public string InFullImgPath { get; set; } = string.Empty;

        public string InRecordFileName { get; set; } = string.Empty;

        public DateTime OutTime { get; set; }

        public string OutCameraName { set; get; } = string.Empty;

        public float OutConfidence { get; set; }

        public string OutPlateNumberImgPath { get; set; } = string.Empty;

        public string OutFullImgPath { get; set; } = string.Empty;

        public string OutRecordFileName { get; set; } = string.Empty;

        public long UpdateTimeTicks { get; set; }

        /// <summary>
        /// Search orders results newest first by this stamp; on load, sqlite-net overwrites it with
        /// the stored value.
        /// </summary>
        public VisitCustomerModel()
        {
            UpdateTimeTicks = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Copies the Id, name, search name, type and phone. The customer code and company are not
        /// carried over.
        /// </summary>
        public void CopyCustInfo(CustomerInfoModel custInfo)
        {
            CustomerId = custInfo.Id;
            CustomerName = custInfo.CustomerName;
            CustomerNameSearch = custInfo.CustomerNameSearch;
            CustomerType = custInfo.CustomerType;
            CustomerTel = custInfo.CustomerTel;
        }

    }
}
