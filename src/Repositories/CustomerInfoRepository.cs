/*
 * Finds and stores customer rows in CustomerInfoDatabase, opening and disposing a connection in
 * each call. Lookups pass the plate through StringHelper.GetSearchLicensePlate and compare the
 * result with the stored LicensePlateSearch column. SaveCustomerInfo inserts the model as given,
 * so a saved row is only found later if its LicensePlateSearch already holds the plate in that
 * normalised form.
 */
using System.Linq;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.Common.Helpers;

namespace ObdeNix.ALPR.Repository.Repositories
{
    public class CustomerInfoRepository
    {
        public int GetCustomerInfoIdByLicensePlate(string licensePlate)
        {
            using (CustomerInfoDatabase db = new CustomerInfoDatabase())
            {
                licensePlate = StringHelper.GetSearchLicensePlate(licensePlate);

                var result = db.Table<CustomerInfoModel>().Where(x => x.LicensePlateSearch == licensePlate)
                                .FirstOrDefault();

                // With no matching row the result is 0 rather than an exception; when several rows
                // match, the first row the query returns wins.
                if (result == null)
                {
                    return 0;
                }

                return result.Id;
            }
        }

        public CustomerInfoModel GetCustomerInfoByLicensePlate(string licensePlate)
        {
            // Blank or whitespace input gives null before any database is opened.
            if (string.IsNullOrWhiteSpace(licensePlate))
            {
                return null;
            }

            using (CustomerInfoDatabase db = new CustomerInfoDatabase())
            {
                licensePlate = StringHelper.GetSearchLicensePlate(licensePlate);

                return db.Table<CustomerInfoModel>().Where(x => x.LicensePlateSearch == licensePlate)
                                .FirstOrDefault();
            }
        }

        public bool SaveCustomerInfo(CustomerInfoModel customerInfo)
        {
            using (CustomerInfoDatabase db = new CustomerInfoDatabase())
            {
                var result = db.Insert(customerInfo);

                if (result == -1)
                {
                    return false;
                }

                // Insert has already set the new Id; any result other than -1 counts as success.
                return true;
            }
        }
    }
}
