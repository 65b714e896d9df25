/*
 * Tests the visit repository. It covers Save inserting and then updating one row, and lookups by
 * plate in another form, by time and by transaction id. It also covers each search filter with
 * paging and order, plus updates and deletes by transaction id or Id. Visit fills the plate search
 * form and sets HasIn and HasOut from whether a time is given, leaving default times otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.ALPR.Repository.Repositories;
using ObdeNix.Common.Base;
using ObdeNix.Common.Helpers;
using Xunit;

namespace ObdeNix.ALPR.Repository.Tests
{
    public class VisitCustomerTests : FreshDatabases
    {
        private readonly VisitCustomerRepository repository = new VisitCustomerRepository();
        private readonly DateTime now = DateTime.Now;

        private VisitCustomerModel Visit(string plate, string transactionId, DateTime? inTime, DateTime? outTime = null)
        {
            var visit = new VisitCustomerModel
            {
                LicensePlate = plate,
                LicensePlateSearch = StringHelper.GetSearchLicensePlate(plate),
                TransactionId = transactionId,
                HasIn = inTime != null,
                InTime = inTime ?? default(DateTime),
                HasOut = outTime != null,
                OutTime = outTime ?? default(DateTime)
            };
            Assert.True(repository.Save(visit));
            return visit;
        }

        [Fact]
        public void SaveInsertsThenUpdatesTheSameRow()
        {
            var first = Visit("51A-111.11", "t1", now);
            // This visit has no plate search form set and takes its customer fields from
            // CopyCustInfo, so the saved name search form comes from the customer record.
            var second = new VisitCustomerModel { LicensePlate = "51A-123.45", TransactionId = "t2", HasIn = true, InTime = now };
            second.CopyCustInfo(CustomerInfoTests.Customer("51A-123.45", "Nguyễn Văn An"));
            Assert.True(repository.Save(second));

            second.HasOut = true;
            second.OutCameraName = "Gate 2";
            // A second Save of the same object updates its row instead of adding one, as the total
            // of two rows below shows.
            Assert.True(repository.Save(second));
            first.InCameraName = "Gate 1";
            Assert.True(repository.UpdateVisitCustomer(first));

            var saved = repository.GetVisitCustByTransactionId("t2");
            Assert.True(saved.HasOut);
            Assert.Equal("Gate 2", saved.OutCameraName);
            Assert.Equal("nguyen van an", saved.CustomerNameSearch);
            saved = repository.GetVisitCustByTransactionId("t1");
            Assert.False(saved.HasOut);
            Assert.Equal("Gate 1", saved.InCameraName);
            Assert.Equal(2, repository.Search().TotalItems);
        }

        [Fact]
        public void LookupsFindAPlateInAnotherForm()
        {
            var open = Visit("51A-123.45", "t1", now.AddMinutes(-5));
            Visit("30B-222.22", "t2", now.AddMinutes(-5), now);
            Visit("29C-333.33", "t3", now.AddDays(-1));

            Assert.Equal(open.Id, repository.GetVisitCustNotOutYet("51a 12345").Id);
            // t2 has already gone out, and t3 is still in but arrived a day ago; neither is
            // expected to be returned.
            Assert.Null(repository.GetVisitCustNotOutYet("30B22222"));
            Assert.Null(repository.GetVisitCustNotOutYet("29C33333"));
            Assert.Equal(new[] { open.Id }, repository.GetVisitCustsByTime("51a12345", now.AddMinutes(-10)).Select(x => x.Id));
            // Only visits after the given time are expected, so now leaves out the visit that came
            // in five minutes earlier.
            Assert.Empty(repository.GetVisitCustsByTime("51a12345", now));
            Assert.Equal("t2", repository.GetVisitCustByTime("30b 222 22", now.AddMinutes(-1)).TransactionId);
            Assert.Equal(open.Id, repository.GetVisitCustByTransactionId("t1").Id);
        }

        [Fact]
        public void SearchAppliesEachFilterNewestFirst()
        {
            var v1 = Visit("51A-111.11", "t1", now.AddHours(-2));
            v1.InCameraName = "Gate 1";
            v1.InConfidence = 0.9f;
            v1.CustomerType = (int)CUSTOMER_TYPE_ENUM.MEMBER;
            v1.CustomerNameSearch = StringHelper.ToSearchText("Nguyễn Văn An", true);
            // The ticks are set to 1, 2 and 3 before the next Save. The unfiltered order t3,t2,t1
            // follows the ticks, not the in times.
            v1.UpdateTimeTicks = 1;
            var v2 = Visit("30B-222.22", "t2", now.AddHours(-1), now.AddMinutes(-10));
            v2.InCameraName = "Gate 3";
            v2.OutCameraName = "Gate 2";
            v2.InConfidence = v2.OutConfidence = 0.5f;
            v2.CustomerType = (int)CUSTOMER_TYPE_ENUM.VIP;
            v2.UpdateTimeTicks = 2;
            // t3 has an empty plate, no in side and NotFoundPlate set; it is the row NOT_DETECTED
            // returns below.
            var v3 = Visit("", "t3", null, now.AddHours(-3));
            v3.NotFoundPlate = true;
            v3.OutCameraName = "Gate 2";
            v3.OutConfidence = 0.7f;
            v3.UpdateTimeTicks = 3;
            foreach (var visit in new[] { v1, v2, v3 })
            {
                repository.Save(visit);
            }

            Func<SearchVisitCustHistoryParams, string> found = p =>
                string.Join(",", repository.Search(p).Items.Select(x => x.TransactionId));

            Assert.Equal("t3,t2,t1", found(null));
            // Offset 1 with limit 1 returns only t2, while TotalItems still counts all three rows.
            var page = repository.Search(null, 1, 1);
            Assert.Equal(new[] { "t2" }, page.Items.Select(x => x.TransactionId));
            Assert.Equal(3, page.TotalItems);
            Assert.Equal("t2", found(new SearchVisitCustHistoryParams { FromTime = now.AddMinutes(-90) }));
            // Ninety minutes back as FromTime keeps t2, which came in an hour ago. 150 minutes
            // back as ToTime keeps t3, which went out three hours ago.
            Assert.Equal("t3", found(new SearchVisitCustHistoryParams { ToTime = now.AddMinutes(-150) }));
            Assert.Equal("t1", found(new SearchVisitCustHistoryParams { LicensePlate = "51a 11111" }));
            // IN keeps visits with an in side and OUT those with an out side, so t2 appears in
            // both.
            Assert.Equal("t2,t1", found(new SearchVisitCustHistoryParams { Direction = DIRECTION_ENUM.IN }));
            Assert.Equal("t3,t2", found(new SearchVisitCustHistoryParams { Direction = DIRECTION_ENUM.OUT }));
            Assert.Equal("t2,t1", found(new SearchVisitCustHistoryParams { DetectedResult = DETECTED_RESULT_ENUM.DETECTED_OK }));
            Assert.Equal("t3", found(new SearchVisitCustHistoryParams { DetectedResult = DETECTED_RESULT_ENUM.NOT_DETECTED }));
            // With a threshold of 60 the result is t2, at 0.5, and not t3, at 0.7, so here
            // confidence rather than the NotFoundPlate flag decides.
            Assert.Equal("t2", found(new SearchVisitCustHistoryParams { DetectedResult = DETECTED_RESULT_ENUM.NOT_DETECTED, NotFoundPlateConfPercent = 60 }));
            // Gate 2 is the out camera of both t2 and t3, so the camera filter matches the out
            // side as well.
            Assert.Equal("t3,t2", found(new SearchVisitCustHistoryParams { Cameras = new List<string> { "Gate 2" } }));
            Assert.Equal("t2", found(new SearchVisitCustHistoryParams { CustomerTypes = new List<CUSTOMER_TYPE_ENUM> { CUSTOMER_TYPE_ENUM.VIP } }));
            Assert.Equal("t1", found(new SearchVisitCustHistoryParams { CustomerName = "NGUYEN văn" }));
        }

        [Fact]
        public void ChangesAndDeletesByTransactionIdAndId()
        {
            Visit("51A-123.45", "t1", now);
            var other = Visit("30B-222.22", "t2", now);

            // The flag picks the column: true writes the in record file name and false the out
            // one.
            Assert.True(repository.UpdateVisitCustomerRecordFileName("in.mp4", "t1", true));
            Assert.True(repository.UpdateVisitCustomerRecordFileName("out.mp4", "t1", false));
            Assert.True(repository.UpdateCustomerInfoByTransactionId("t1", "Trần Bình", "0909", 2));
            var saved = repository.GetVisitCustByTransactionId("t1");
            Assert.Equal("in.mp4", saved.InRecordFileName);
            Assert.Equal("out.mp4", saved.OutRecordFileName);
            Assert.Equal("Trần Bình", saved.CustomerName);
            // The name search column is expected to be refreshed too, in the folded lower-case
            // form that ToSearchText gives.
            Assert.Equal("tran binh", saved.CustomerNameSearch);
            Assert.Equal("0909", saved.CustomerTel);
            Assert.Equal(2, saved.CustomerType);

            Assert.True(repository.DeleteByTransactionId("t1"));
            Assert.True(repository.DeleteById(other.Id));
            Assert.Equal(0, repository.Search().TotalItems);
        }
    }
}
