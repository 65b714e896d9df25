/*
 * Tests the image-processing history repository: save, update and delete, each search filter,
 * paging, searches over yearly database files, and lookups by track id, time and customer code.
 * Row saves through the repository into the current year's file. RowIn writes straight into an
 * earlier year's file, so searches must read several files. Found joins the track ids of one page,
 * so each assertion checks order and content together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.MigrationVersions;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.ALPR.Repository.Repositories;
using ObdeNix.Common.Base;
using ObdeNix.Common.Helpers;
using Xunit;

namespace ObdeNix.ALPR.Repository.Tests
{
    public class ImageProcessingHistoryTests : FreshDatabases
    {
        /// <summary>
        /// Morning falls in January, so a window that starts two months earlier begins in the
        /// previous year and spans two yearly files.
        /// </summary>
        private static readonly DateTime Morning = new DateTime(DateTime.Now.Year, 1, 15, 10, 0, 0);
        private readonly ImageProcessingHistoryRepository repository = new ImageProcessingHistoryRepository();

        private ImageProcessingHistoryModel Row(string trackId, string customerCode, DateTime time, float confidence)
        {
            var row = new ImageProcessingHistoryModel
            {
                TrackId = trackId,
                CustomerCode = customerCode,
                Confidence = confidence,
                RecognitionTime = time,
                UpdatedTime = time,
                UpdateTimeTicks = time.Ticks
            };
            Assert.True(repository.Save(row));
            return row;
        }

        /// <summary>
        /// A row kept in the database of an earlier year, as Save files it during that year.
        /// </summary>
        private void RowIn(int year, string trackId)
        {
            var time = new DateTime(year, 6, 1);
            using (var db = new ImageProcessingDatabase(year))
            {
                // That year's table is created with a migration step before the insert. Insert
                // bypasses the repository, so the row lands in exactly the given year.
                new MigrationVersion_07_19_08_2022().Up(db);
                db.Insert(new ImageProcessingHistoryModel { TrackId = trackId, RecognitionTime = time, UpdateTimeTicks = time.Ticks });
            }
        }

        private string Found(SearchImageProcessingHistoryParams searchParams, int offset = 0, int limit = 100)
        {
            return string.Join(",", repository.Search(searchParams, offset, limit).Items.Select(x => x.TrackId));
        }

        [Fact]
        public void SaveUpdateAndDeleteKeepToTheirRows()
        {
            var first = Row("t1", "C001", Morning, 0.9f);
            var second = Row("t2", "C002", Morning, 0.9f);
            // A third row repeats t2, so the checks can tell which changes reach every row with a
            // track id and which reach one row by Id.
            Row("t2", "C002", Morning, 0.9f);

            second.CustomerName = "Hoa";
            Assert.True(repository.Save(second));
            Assert.True(repository.UpdateRecordFileByTrackId("t2", "t2.mp4"));
            first.AreaName = "Lobby";
            Assert.True(repository.UpdateMany(new List<ImageProcessingHistoryModel> { first }));

            var rows = repository.Search().Items.OrderBy(x => x.Id).ToList();
            // Save with an existing Id changes only that row, so only the middle row gets a name.
            // UpdateRecordFileByTrackId, by contrast, reaches both t2 rows.
            Assert.Equal(new[] { null, "Hoa", null }, rows.Select(x => x.CustomerName));
            Assert.Equal(new[] { null, "t2.mp4", "t2.mp4" }, rows.Select(x => x.RecordVideoPath));
            Assert.Equal("Lobby", rows[0].AreaName);
            Assert.True(repository.DeleteById(second.Id, Morning));
            // The duplicate t2 row was saved right after second, so its Id is one past second.Id,
            // and it survives the delete.
            Assert.Equal(new[] { first.Id, second.Id + 1 }, repository.Search().Items.Select(x => x.Id).OrderBy(x => x));
        }

        [Fact]
        public void SearchAppliesEachFilter()
        {
            var first = Row("t1", "C001", Morning, 0.9f);
            first.CustomerNameSearch = StringHelper.ToSearchText("Lê Thị Hoa", true);
            first.CameraName = "Cam 1";
            first.AreaName = "Lobby";
            first.BehaviorType = 1;
            first.FaceImg = "f1.jpg";
            repository.Save(first);
            var second = Row("t2", "C002", Morning.AddHours(1), 0);
            second.CameraName = "Cam 2";
            second.BehaviorType = 2;
            second.FaceImg = "f2.jpg";
            repository.Save(second);

            Assert.Equal("t2,t1", Found(null));
            // With no params t2, the newer row, comes first. Offset 1 with limit 1 skips it and
            // returns t1.
            Assert.Equal("t1", Found(null, 1, 1));
            Assert.Equal("t2", Found(new SearchImageProcessingHistoryParams { FromTime = Morning.AddMinutes(30) }));
            Assert.Equal("t1", Found(new SearchImageProcessingHistoryParams { ToTime = Morning.AddMinutes(30) }));
            // The customer code filter matches part of a code, so 001 finds C001.
            Assert.Equal("t1", Found(new SearchImageProcessingHistoryParams { CustomerCode = "001" }));
            Assert.Equal("t2", Found(new SearchImageProcessingHistoryParams { TrackId = "t2" }));
            // t1 has confidence 0.9 and t2 has 0, so GOOD picks t1 and NOT_DETECTED picks t2.
            Assert.Equal("t1", Found(new SearchImageProcessingHistoryParams { DetectedResult = DETECTED_RESULT_ENUM.GOOD }));
            Assert.Equal("t2", Found(new SearchImageProcessingHistoryParams { DetectedResult = DETECTED_RESULT_ENUM.NOT_DETECTED }));
            Assert.Equal("t2", Found(new SearchImageProcessingHistoryParams { Cameras = new List<string> { "Cam 2" } }));
            // The name is given in mixed case and only partly with diacritics, yet it matches the
            // search form saved through ToSearchText.
            Assert.Equal("t1", Found(new SearchImageProcessingHistoryParams { CustomerName = "LE thị" }));
            Assert.Equal("t1", Found(new SearchImageProcessingHistoryParams { Areas = new List<string> { "Lobby" } }));
            Assert.Equal("t2", Found(new SearchImageProcessingHistoryParams { Behaviors = new List<int> { 2 } }));
            Assert.Equal("t2", Found(new SearchImageProcessingHistoryParams { IgnoreFaceUrl = new List<string> { "f1.jpg" } }));

            // No row falls in the earlier year's part of this window, yet the total must still be
            // exactly one.
            var acrossYears = new SearchImageProcessingHistoryParams { FromTime = Morning.AddMonths(-2), ToTime = Morning, CustomerName = "Lê" };
            var page = repository.Search(acrossYears);
            Assert.Equal(new[] { "t1" }, page.Items.Select(x => x.TrackId));
            Assert.Equal(1, page.TotalItems);

            RowIn(Morning.Year - 2, "old");
            RowIn(Morning.Year - 1, "last");
            var threeYears = new SearchImageProcessingHistoryParams { FromTime = new DateTime(Morning.Year - 2, 1, 1), ToTime = Morning };
            // Rows from three yearly files come back newest first, and TotalItems counts all of
            // them.
            Assert.Equal("t1,last,old", Found(threeYears));
            Assert.Equal(3, repository.Search(threeYears).TotalItems);
            Assert.Equal("last", Found(new SearchImageProcessingHistoryParams { FromTime = new DateTime(Morning.Year - 1, 1, 1), ToTime = new DateTime(Morning.Year - 1, 12, 31) }));
        }

        [Fact]
        public void LookupsAnswerFromSavedRows()
        {
            var first = Row("t1", "C001", Morning, 0.9f);
            Row("t2", "C002", Morning.AddHours(1), 0.9f);

            Assert.Equal("C002", repository.SearchByTrackId("t2").CustomerCode);
            // Given t1's time the expected index is 1, which fits newest-first order with the
            // later t2 at 0.
            Assert.Equal(1, repository.SearchIndexByFaceUrl(first.UpdatedTime));
            // C001 counts as arrived after a minute before Morning but not from Morning itself, so
            // a row at exactly the given time does not count.
            Assert.True(repository.IsArrivedToDay("C001", Morning.AddMinutes(-1)));
            Assert.False(repository.IsArrivedToDay("C001", Morning));
        }
    }
}
