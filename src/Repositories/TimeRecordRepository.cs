/*
 * Stores and queries camera recording time spans as TimeRecordModel rows in RecordDatabase,
 * opening the database for a row's TimeStart or for a given year in each call. SaveTimeRecord
 * merges a new span into an existing row for the same camera and record path when that row ends at
 * or after one second before the new start, and otherwise inserts it. The readers return spans
 * that overlap a range or the days that have recordings, and DeleteTimeRecord removes spans by
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Models;

namespace ObdeNix.ALPR.Repository.Repositories
{
    public class TimeRecordRepository
    {
        public bool InsertTimeRecord(TimeRecordModel timeRecord)
        {
            using (RecordDatabase db = new RecordDatabase(timeRecord.TimeStart))
            {
                var result = db.Insert(timeRecord);

                return result != -1;
            }
        }

        public bool InsertTimeRecords(List<TimeRecordModel> timeRecords, int year)
        {
            using (RecordDatabase db = new RecordDatabase(year))
            {
                // All rows go to the database for year, whatever their own TimeStart.
                var result = db.InsertAll(timeRecords);

                return result != -1;
            }
        }

        public bool SaveTimeRecord(TimeRecordModel timeRecord)
        {
            using (RecordDatabase db = new RecordDatabase(timeRecord.TimeStart))
            {
                // Example: an existing row for the same camera and path ending at 10:00:00 and a
                // new TimeStart of 10:00:01 give beginTime 10:00:00, which matches, so that row's
                // TimeEnd is extended. A TimeStart of 10:00:02 inserts a new row instead.
                var beginTime = timeRecord.TimeStart.AddSeconds(-1); 

                var existingRecord = db.Table<TimeRecordModel>()
                    .Where(x => x.CameraId == timeRecord.CameraId && x.RecordPath == timeRecord.RecordPath && x.TimeEnd >= beginTime)
                    .FirstOrDefault();

                if (existingRecord != null)
                {
                    System.Console.WriteLine("SaveTimeRecord update time record {0} - time end = {1}", timeRecord.CameraId, timeRecord.TimeEnd);
                    existingRecord.TimeEnd = timeRecord.TimeEnd;
                    return db.Update(existingRecord) != -1;
                }
                else
                {
                    System.Console.WriteLine("SaveTimeRecord insert time record {0} - time end = {1}", timeRecord.CameraId, timeRecord.TimeEnd);
                    return db.Insert(timeRecord) != -1;
                }
            }
        }

        public List<TimeRecordModel> GetTimeRecords(int camId, DateTime timeStart, DateTime timeEnd)
        {
            using (RecordDatabase db = new RecordDatabase(timeStart))
            {
                // Overlap is inclusive at both ends, and only camId's rows in timeStart's database
                // are read.
                return db.Table<TimeRecordModel>().Where(x => x.CameraId == camId && x.TimeStart <= timeEnd && x.TimeEnd >= timeStart).ToList();
            }
        }

        public List<TimeRecordModel> GetTimeRecordsBetweenTime(DateTime timeStart, DateTime timeEnd)
        {
            using (RecordDatabase db = new RecordDatabase(timeStart))
            {
                return db.Table<TimeRecordModel>().Where(x => x.TimeStart <= timeEnd && x.TimeEnd >= timeStart).ToList();
            }
        }

        public List<DateTime> GetDayRecords(List<int> cameraIds, int selectedYear)
        {
            using (RecordDatabase db = new RecordDatabase(selectedYear))
            {
                // Returns each distinct calendar day on which a recording of any listed camera
                // started, taken from that year's database.
                return db.Table<TimeRecordModel>()
                    .Where(x => cameraIds.Contains(x.CameraId))
                    .Select(x => x.TimeStart.Date)
                    .Distinct()
                    .ToList();
            }
        }

        public bool DeleteTimeRecord(string recordPath, int deletedYear)
        {
            using (RecordDatabase db = new RecordDatabase(deletedYear))
            {
                var result = db.Table<TimeRecordModel>().Delete(x => x.RecordPath == recordPath);
                // True only when at least one row with exactly that path was removed.
                return result > 0;
            }
        }
    }
}
