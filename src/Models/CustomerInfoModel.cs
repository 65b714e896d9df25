/*
 * sqlite-net row for a customer with an auto-increment Id. Only LicensePlateSearch carries an
 * index. VisitCustomerModel.CopyCustInfo copies the name, search name, type and phone from here.
 */
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.Common.Base;
using ObdeNix.Common.Helpers;
using SQLite;

namespace ObdeNix.ALPR.Repository.Models
{
    public class CustomerInfoModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string LicensePlate { get; set; }
        
        [Indexed]
        public string LicensePlateSearch { get; set; }

        public string CustomerName { get; set; }

        public string CustomerNameSearch { get; set; }

        public int CustomerType { get; set; }
        
        public string CustomerTel { get; set; }

        public string CustomerCode { get; set; }

        public string CustomerCompany { get; set; }
    }
}
