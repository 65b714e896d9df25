/*
 * Checks that a saved customer is found again by its plate written another way, and that blank or
 * unknown plates give null or an Id of 0. Customer fills both search columns through StringHelper,
 * the way a host does, and the visit tests reuse it.
 */
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.ALPR.Repository.Repositories;
using ObdeNix.Common.Helpers;
using Xunit;

namespace ObdeNix.ALPR.Repository.Tests
{
    public class CustomerInfoTests : FreshDatabases
    {
        internal static CustomerInfoModel Customer(string plate, string name)
        {
            return new CustomerInfoModel
            {
                LicensePlate = plate,
                LicensePlateSearch = StringHelper.GetSearchLicensePlate(plate),
                CustomerName = name,
                CustomerNameSearch = StringHelper.ToSearchText(name, true),
                CustomerTel = "0909",
                CustomerType = 2
            };
        }

        [Fact]
        public void SavedCustomerIsFoundByItsPlateInAnotherForm()
        {
            var repository = new CustomerInfoRepository();
            var second = Customer("51A-123.45", "Nguyễn Văn An");

            // A different customer is saved first, so a lookup that simply returned the first row
            // would fail.
            Assert.True(repository.SaveCustomerInfo(Customer("30B-999.99", "Trần Bình")));
            Assert.True(repository.SaveCustomerInfo(second));

            Assert.Equal(second.Id, repository.GetCustomerInfoIdByLicensePlate("51a 12345"));
            Assert.Equal("Nguyễn Văn An", repository.GetCustomerInfoByLicensePlate("51a 12345").CustomerName);
            // A plate made only of a space reduces to an empty search form, and it is expected to
            // match nothing.
            Assert.Null(repository.GetCustomerInfoByLicensePlate(" "));
            Assert.Equal(0, repository.GetCustomerInfoIdByLicensePlate("99Z-000.00"));
        }
    }
}
