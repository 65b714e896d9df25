/*
 * Checks the time-record and event-record repositories. It uses the current year's record file
 * and, for the bulk insert, next year's file. Span builds a record that lasts the given number of
 * seconds from its start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.MigrationVersions;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.ALPR.Repository.Repositories;
using Xunit;

namespace ObdeNix.ALPR.Repository.Tests
{
    public class RecordTests : FreshDatabases
    {
        private static readonly int Year = DateTime.Now.Year;
        private static readonly DateTime Start = new DateTime(Year, 1, 15, 10, 0, 0);

        private static TimeRecordModel Span(int camId, string path, DateTime start, int seconds)
        {
            return new TimeRecordModel { CameraId = camId, RecordPath = path, TimeStart = start, TimeEnd = start.AddSeconds(seconds) };
        }

        [Fact]
        public void TimeRecordsAreSavedMergedReadAndDeleted()
        {
            var repository = new TimeRecordRepository();
            Assert.True(repository.SaveTimeRecord(Span(1, "a.mp4", Start, 60)));
            // This span starts half a second after the first one ends. Reading camera 1 then gives
            // one a.mp4 span ending at Start plus 120.5 seconds, so SaveTimeRecord is expected to
            // join the two, while InsertTimeRecord adds rows as given.
            Assert.True(repository.SaveTimeRecord(Span(1, "a.mp4", Start.AddSeconds(60.5), 60)));
            Assert.True(repository.InsertTimeRecord(Span(1, "old.mp4", Start.AddHours(-1), 600)));
            Assert.True(repository.InsertTimeRecord(Span(2, "b.mp4", Start, 60)));

            // old.mp4 ends fifty minutes before Start, outside the range, and camera 2 is left
            // out, so only the joined a.mp4 span remains.
            var spans = repository.GetTimeRecords(1, Start.AddSeconds(30), Start.AddMinutes(5));
            Assert.Equal(new[] { "a.mp4" }, spans.Select(x => x.RecordPath));
            Assert.Equal(Start.AddSeconds(120.5), spans[0].TimeEnd);
            // Across all cameras two spans fall in the range: the joined one and camera 2's.
            Assert.Equal(2, repository.GetTimeRecordsBetweenTime(Start, Start.AddMinutes(5)).Count);
            Assert.Equal(new[] { Start.Date }, repository.GetDayRecords(new List<int> { 1, 2 }, Year));
            Assert.True(repository.DeleteTimeRecord("a.mp4", Year));
            // Once the rows with that path are gone, deleting them again is expected to report
            // false.
            Assert.False(repository.DeleteTimeRecord("a.mp4", Year));

            using (var db = new RecordDatabase(Year + 1))
            {
                // Next year's file needs its tables before InsertTimeRecords can write to the year
                // it is given.
                new MigrationVersion_06_09_03_2021().Up(db);
            }
            var nextYear = Start.AddYears(1);
            Assert.True(repository.InsertTimeRecords(new List<TimeRecordModel> { Span(3, "c.mp4", nextYear, 60), Span(3, "d.mp4", nextYear, 60) }, Year + 1));
            Assert.Equal(2, repository.GetTimeRecords(3, nextYear, nextYear.AddMinutes(1)).Count);
        }

        [Fact]
        public void EventRecordsOverlappingTheRangeAreFound()
        {
            var repository = new EventRecordRepository();
            var now = DateTime.Now;
            Assert.True(repository.SaveEventRecord(new EventRecordModel { CameraId = 1, TimeStart = now.AddMinutes(-10), TimeEnd = now.AddMinutes(10) }));
            Assert.True(repository.SaveEventRecord(new EventRecordModel { CameraId = 2, TimeStart = now.AddMinutes(-10), TimeEnd = now.AddMinutes(10) }));
            Assert.True(repository.SaveEventRecord(new EventRecordModel { CameraId = 1, TimeStart = now.AddHours(2), TimeEnd = now.AddHours(3) }));

            var found = repository.GetEventRecords(1, now, now.AddHours(1));

            // Only the first camera 1 event overlaps the hour: it starts before the range but ends
            // inside it. The later event starts after the range ends.
            Assert.Equal(new[] { now.AddMinutes(-10) }, found.Select(x => x.TimeStart));
        }
    }
}
