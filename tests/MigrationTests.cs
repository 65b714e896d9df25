/*
 * Checks that MigrationRepository.Update builds every database file with its tables and a single
 * migration row. It also checks that a second run adds nothing and that the record template file
 * is gone afterwards. A second test checks that each migration step's Up creates tables and its
 * Down drops them all.
 */
using System;
using System.IO;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Interfaces;
using ObdeNix.ALPR.Repository.MigrationVersions;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.ALPR.Repository.Repositories;
using Xunit;

namespace ObdeNix.ALPR.Repository.Tests
{
    public class MigrationTests : FreshDatabases
    {
        private static int TableCount(ALPRDatabase db, string table)
        {
            // The name goes through LIKE, so a pattern such as %Model counts every table ending in
            // Model, while an exact name gives 0 or 1.
            return db.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name LIKE ?", table);
        }

        [Fact]
        public void UpdateCreatesEachFileOnceAndCopiesTheRecordTemplate()
        {
            var year = DateTime.Now.Year;
            var expected = new[]
            {
                Tuple.Create("data-v2.db", "VisitCustomerModel"),
                Tuple.Create("cust-data-v1.db", "CustomerInfoModel"),
                Tuple.Create($"record-data-{year}.db", "TimeRecordModel"),
                Tuple.Create($"record-data-{year}.db", "EventRecordModel"),
                Tuple.Create($"record-data-{year}.db", "DayRecordModel"),
                Tuple.Create($"img-processing-{year}.db", "ImageProcessingHistoryModel")
            };
            var template = Path.Combine(Folder, "record-data-temp.db");
            // The template is a copy of this year's record file. After Update it must be gone, and
            // next year's record file must hold a TimeRecordModel table.
            File.Copy(Path.Combine(Folder, $"record-data-{year}.db"), template);

            // This is the second Update, after the one in the FreshDatabases constructor, so one
            // migration row per file shows the rerun added none.
            new MigrationRepository().Update();

            foreach (var pair in expected)
            {
                using (var db = new ALPRDatabase(Path.Combine(Folder, pair.Item1)))
                {
                    Assert.Equal(1, TableCount(db, pair.Item2));
                    Assert.Equal(1, db.Table<Migration>().Count());
                }
            }
            Assert.False(File.Exists(template));
            using (var next = new RecordDatabase(year + 1))
            {
                Assert.Equal(1, TableCount(next, "TimeRecordModel"));
            }
        }

        [Fact]
        public void EachMigrationStepUpCreatesAndDownDrops()
        {
            var steps = new IMigrationVersion[]
            {
                new MigrationVersion_02_18_11_2020(), new MigrationVersion_04_25_12_2020(),
                new MigrationVersion_05_25_12_2020(), new MigrationVersion_06_09_03_2021(),
                new MigrationVersion_07_19_08_2022()
            };

            foreach (var step in steps)
            {
                // Every step reuses the same file, so each Down must drop all Model tables or the
                // next step's checks would see leftovers.
                using (var db = new ALPRDatabase(Path.Combine(Folder, "steps.db")))
                {
                    step.Up(db);
                    Assert.True(TableCount(db, "%Model") > 0);
                    step.Down(db);
                    Assert.Equal(0, TableCount(db, "%Model"));
                }
            }
        }
    }
}
