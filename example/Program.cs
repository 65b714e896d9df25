/*
 * Runs the repositories in the order a host needs them. It migrates first, then saves a customer,
 * then a visit that takes its customer fields from the customer found by plate, then runs a paged
 * search. The plate is written three ways: with a dash and dots, in lower case with a space, and
 * bare. GetSearchLicensePlate reduces all three to 51A12345, which is why the later lookups can
 * meet the saved rows.
 */
using System;
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.ALPR.Repository.Repositories;
using ObdeNix.Common.Helpers;

namespace ObdeNix.ALPR.Repository.Example
{
    /// <summary>
    /// Does what a host does: prepares the databases, saves a customer and a visit, then finds the
    /// visit by its plate written another way.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            // This has to run before any repository call, because it prepares the database files
            // and tables that the saves below write into.
            new MigrationRepository().Update();

            var customer = new CustomerInfoModel
            {
                LicensePlate = "51A-123.45",
                LicensePlateSearch = StringHelper.GetSearchLicensePlate("51A-123.45"),
                CustomerName = "Nguyễn Văn An",
                CustomerNameSearch = StringHelper.ToSearchText("Nguyễn Văn An", true)
            };
            new CustomerInfoRepository().SaveCustomerInfo(customer);

            var visit = new VisitCustomerModel
            {
                LicensePlate = "51a 123.45",
                LicensePlateSearch = StringHelper.GetSearchLicensePlate("51a 123.45"),
                TransactionId = Guid.NewGuid().ToString(),
                HasIn = true,
                InTime = DateTime.Now,
                InCameraName = "Gate 1",
                InConfidence = 0.9f
            };
            // The lookup gets the plate as typed on the visit, not its search form. Its result
            // goes straight into CopyCustInfo, and that result can be null when no customer has
            // the plate.
            visit.CopyCustInfo(new CustomerInfoRepository().GetCustomerInfoByLicensePlate(visit.LicensePlate));
            new VisitCustomerRepository().Save(visit);

            // The search matches the visit saved above even though its plate was stored as lower
            // case with a space.
            var page = new VisitCustomerRepository().Search(new SearchVisitCustHistoryParams { LicensePlate = "51A12345" });
            foreach (var item in page.Items)
            {
                Console.WriteLine("{0} {1} {2}", item.LicensePlate, item.CustomerName, item.InTime);
            }
            Console.WriteLine("TotalItems: {0}", page.TotalItems);
        }
    }
}
