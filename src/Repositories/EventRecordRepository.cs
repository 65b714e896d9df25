/*
 * Writes and reads event records in RecordDatabase, with one connection per call. GetEventRecords
 * returns a camera's events that overlap the given range, reading only the database opened for
 * timeStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Models;

namespace ObdeNix.ALPR.Repository.Repositories
{
    public class EventRecordRepository
    {
        public  bool SaveEventRecord(EventRecordModel eventRecord)
        {
            using (RecordDatabase db = new RecordDatabase())
            {
                var result = db.Insert(eventRecord);

                return result != -1;
            }
        }

        public List<EventRecordModel> GetEventRecords(int camId, DateTime timeStart, DateTime timeEnd)
        {
            using (RecordDatabase db = new RecordDatabase(timeStart))
            {
                // Overlap is inclusive at both ends: an event that ends exactly at timeStart still
                // matches.
                return db.Table<EventRecordModel>().Where(x => x.CameraId == camId && x.TimeStart <= timeEnd && x.TimeEnd >= timeStart).ToList();
            }
        }
    }
}
