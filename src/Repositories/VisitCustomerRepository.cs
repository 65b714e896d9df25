/*
 * Reads and writes VisitCustomerModel rows in data-v2.db through sqlite-net. Each public method
 * opens its own ALPRDatabase and disposes it before returning, so no connection or transaction
 * spans two calls. Plate lookups pass the input through StringHelper.GetSearchLicensePlate and
 * compare it with LicensePlateSearch. The write methods report failure only when sqlite-net
 * returns -1.
 */
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.Common.Base;
using ObdeNix.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObdeNix.ALPR.Repository.Repositories
{
    public class VisitCustomerRepository
    {
        /// <summary>
        /// Returns one page plus the filtered total. A null searchParams skips filtering, and a
        /// limit of 0 or less returns every matching row.
        /// </summary>
        public PaginationData<VisitCustomerModel> Search(SearchVisitCustHistoryParams searchParams = null, int offset = 0, int limit = 100)
        {
            using (var database = new ALPRDatabase())
            {
                // Query
                var query = database.Table<VisitCustomerModel>();

                // Filtering
                if (searchParams != null)
                {
                    query = FilterData(query, searchParams);
                }

                query = query.OrderByDescending(x => x.UpdateTimeTicks);

                // Counted after filtering but before paging, so TotalItems is the full match count
                // rather than the page size.
                var count = query.Count();

                // Paginating
                if (limit > 0)
                {
                    if (offset < 0) offset = 0;
                    // sqlite-net keeps Take and Skip as separate LIMIT and OFFSET values, so the
                    // call order does not matter: offset 200 with limit 50 yields matches 201 to
                    // 250.
                    query = query.Take(limit).Skip(offset);
                }

                var list = query.ToList();

                // Returns
                return new PaginationData<VisitCustomerModel>(list, count);
            }
        }

        /// <summary>
        /// Each condition adds another Where, so every supplied criterion must hold at once. The
        /// plate and name are normalized in place, so the caller's searchParams object comes back
        /// changed.
        /// </summary>
        private SQLite.TableQuery<VisitCustomerModel> FilterData(
            SQLite.TableQuery<VisitCustomerModel> query,
            SearchVisitCustHistoryParams searchParams)
        {
            // A side counts only when its Has flag is set. The From and To checks are separate and
            // may pass on different sides: From 10:00 and To 12:00 both pass for a visit in at
            // 08:00 and out at 13:00.
            if (searchParams.FromTime != null)
            {
                query = query.Where(x => (x.HasIn && x.InTime >= searchParams.FromTime) ||
                    (x.HasOut && x.OutTime >= searchParams.FromTime));
            }

            if (searchParams.ToTime != null)
            {
                query = query.Where(x => (x.HasIn && x.InTime <= searchParams.ToTime) ||
                    (x.HasOut && x.OutTime <= searchParams.ToTime));
            }

            // LicensePlate
            if (!string.IsNullOrWhiteSpace(searchParams.LicensePlate))
            {
                // The normalized value overwrites the caller's plate and is then matched as a
                // substring of either plate column.
                searchParams.LicensePlate = StringHelper.GetSearchLicensePlate(searchParams.LicensePlate);

                query = query.Where(x => x.LicensePlateSearch.Contains(searchParams.LicensePlate) || 
                    x.LicensePlate.Contains(searchParams.LicensePlate));
            }
            
            // IN keeps visits with an entry; any value other than IN and ALL keeps visits with an
            // exit.
            if (searchParams.Direction != DIRECTION_ENUM.ALL)
            {
                if (searchParams.Direction == DIRECTION_ENUM.IN)
                {
                    query = query.Where(x => x.HasIn);
                }
                else
                {
                    query = query.Where(x => x.HasOut);
                }
            }
            
            // DETECTED_OK keeps rows with a plate. Any other value except ALL selects unread
            // plates, either by the flag or, when a percentage is set, by confidence.
            if (searchParams.DetectedResult != DETECTED_RESULT_ENUM.ALL)
            {
                if (searchParams.DetectedResult == DETECTED_RESULT_ENUM.DETECTED_OK)
                {
                    query = query.Where(x => !x.NotFoundPlate);
                }
                else
                {
                    if (searchParams.NotFoundPlateConfPercent == 0)
                    {
                        query = query.Where(x => x.NotFoundPlate);
                    } else
                    {
                        // Converts a whole percent to a fraction: 60 gives 0.6, and a visit
                        // matches when either present side's confidence is at or below 0.6,
                        // whatever its NotFoundPlate flag says.
                        var minConf = searchParams.NotFoundPlateConfPercent / 100f;

                        query = query.Where(x => (x.HasIn && x.InConfidence <= minConf) ||
                            (x.HasOut && x.OutConfidence <= minConf));
                    }
                }
            }
            
            // filter by camera name
            if (searchParams.Cameras != null && searchParams.Cameras.Count > 0)
            {
                // sqlite-net turns List.Contains into an SQL IN test. A visit matches when the
                // camera name of either present side is listed.
                query = query.Where(x => (x.HasIn && searchParams.Cameras.Contains(x.InCameraName))
                    || (x.HasOut && searchParams.Cameras.Contains(x.OutCameraName)));
            }

            // filter by customer types
            if (searchParams.CustomerTypes != null && searchParams.CustomerTypes.Count > 0)
            {
                // The column stores the enum as an int, so the list is converted before the IN
                // comparison.
                var types = new List<int>();

                foreach(var item in searchParams.CustomerTypes)
                {
                    types.Add((int)item);
                }

                query = query.Where(x => types.Contains(x.CustomerType));
            }

            if (!string.IsNullOrEmpty(searchParams.CustomerName))
            {
                // Unlike the plate check, a whitespace-only name is not skipped here: it is still
                // normalized and used. The match is a substring test on CustomerNameSearch only.
                searchParams.CustomerName = StringHelper.ToSearchText(searchParams.CustomerName, true);

                query = query.Where(x => x.CustomerNameSearch.Contains(searchParams.CustomerName));
            }

            return query;
        }

        /// <summary>
        /// Finds the newest open visit for the plate (highest Id, entered but not exited). If it
        /// entered on an earlier local date, null is returned and older open visits are not
        /// examined: an entry at 23:50 yesterday gives null today.
        /// </summary>
        public VisitCustomerModel GetVisitCustNotOutYet(string licensePlate)
        {
            using (var database = new ALPRDatabase())
            {
                licensePlate = StringHelper.GetSearchLicensePlate(licensePlate);

                var result = database.Table<VisitCustomerModel>().Where(x => x.LicensePlateSearch == licensePlate &&
                    x.HasIn == true && x.HasOut == false)
                    .OrderByDescending(x => x.Id)
                    .FirstOrDefault();

                // check in time with now
                if (result != null && result.InTime.Date != DateTime.Now.Date)
                {
                    return null;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns every plate-read visit of this plate with an entry or exit at or after time,
        /// newest first. Rows flagged NotFoundPlate are left out.
        /// </summary>
        public List<VisitCustomerModel> GetVisitCustsByTime(string licensePlate, DateTime time)
        {
            using (var database = new ALPRDatabase())
            {
                licensePlate = StringHelper.GetSearchLicensePlate(licensePlate);

                return database.Table<VisitCustomerModel>()
                    .Where(x => x.NotFoundPlate == false && x.LicensePlateSearch == licensePlate &&
                        ((x.HasOut == true && x.OutTime >= time) ||
                        (x.HasIn == true && x.InTime >= time)))
                    .OrderByDescending(x => x.Id)
                    .ToList();

            }
        }

        /// <summary>
        /// Uses the same time test as GetVisitCustsByTime but skips the NotFoundPlate check and the
        /// ordering. With several matches, the query does not fix which one comes back.
        /// </summary>
        public VisitCustomerModel GetVisitCustByTime(string licensePlate, DateTime time)
        {
            using (var database = new ALPRDatabase())
            {
                licensePlate = StringHelper.GetSearchLicensePlate(licensePlate);

                return database.Table<VisitCustomerModel>()
                    .FirstOrDefault(x => x.LicensePlateSearch == licensePlate &&
                    ((x.HasIn && x.InTime >= time) || (x.HasOut && x.OutTime >= time)));
            }
        }

        /// <summary>
        /// If several rows share the transaction id, the one with the highest Id wins; returns null
        /// when none match.
        /// </summary>
        public VisitCustomerModel GetVisitCustByTransactionId(string transactionId)
        {
            using (var database = new ALPRDatabase())
            {
                return database.Table<VisitCustomerModel>()
                    .Where(x => x.TransactionId == transactionId)
                    .OrderByDescending(x => x.Id)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// An Id of 0 means a new row: it is inserted, and sqlite-net writes the generated key back
        /// into Id. Any other Id goes to Update, which changes nothing if no row has that key and
        /// still returns true, since only -1 counts as failure.
        /// </summary>
        public bool Save(VisitCustomerModel visitCust)
        {
            using (var database = new ALPRDatabase())
            {
                if (visitCust.Id == 0)
                {
                    var res = database.Insert(visitCust);

                    if (res == -1) return false;
                }
                else
                {
                    var res = database.Update(visitCust);

                    if (res == -1) return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Deletes every row with this transaction id; finding none still returns true.
        /// </summary>
        public bool DeleteByTransactionId(string transactionId)
        {
            using (var database = new ALPRDatabase())
            {
                var result = database.Table<VisitCustomerModel>()
                    .Delete(x => x.TransactionId == transactionId);

                return result != -1;
            }
        }

        /// <summary>
        /// Updates by primary key only; an Id of 0 or an unknown Id changes nothing and inserts
        /// nothing.
        /// </summary>
        public bool UpdateVisitCustomer(VisitCustomerModel visitCust)
        {
            using (var database = new ALPRDatabase())
            {
                var result = database.Update(visitCust);

                if (result == -1) return false;

                return true;
            }
        }

        /// <summary>
        /// Loads the first row with the transaction id, without ordering, then sets the record file
        /// on the chosen side. If no row is found it returns true.
        /// </summary>
        public bool UpdateVisitCustomerRecordFileName(string recordFileName, string transactionId, bool inDirection)
        {
            using (var database = new ALPRDatabase())
            {
                var visitCust = database.Table<VisitCustomerModel>()
                    .Where(x => x.TransactionId == transactionId)
                    .FirstOrDefault();

                if (visitCust != null)
                {
                    // A side that has not happened is reset to null in place of its empty-string
                    // default. The chosen side is set afterwards, even if its Has flag is false.
                    if (!visitCust.HasIn)
                    {
                        visitCust.InRecordFileName = null;
                    }

                    if (!visitCust.HasOut)
                    {
                        visitCust.OutRecordFileName = null;
                    }

                    if (inDirection) visitCust.InRecordFileName = recordFileName;
                    else visitCust.OutRecordFileName = recordFileName;

                    var result = database.Update(visitCust);

                    if (result == -1) return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Overwrites the name, search name, phone and type on the first matching row, leaving
        /// CustomerId unchanged. If no row is found it returns true.
        /// </summary>
        public bool UpdateCustomerInfoByTransactionId(string transactionId, string customerName, string customerTel, int customerType)
        {
            using (var database = new ALPRDatabase())
            {
                var visitCust = database.Table<VisitCustomerModel>()
                    .Where(x => x.TransactionId == transactionId)
                    .FirstOrDefault();

                if (visitCust != null)
                {
                    visitCust.CustomerName = customerName;
                    // Kept in step with the name so that FilterData's CustomerName filter finds
                    // the new value.
                    visitCust.CustomerNameSearch = StringHelper.ToSearchText(customerName, true);
                    visitCust.CustomerTel = customerTel;
                    visitCust.CustomerType = customerType;


                    var result = database.Update(visitCust);

                    if (result == -1) return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Deletes by primary key; an unknown id deletes nothing and still returns true.
        /// </summary>
        public bool DeleteById(int id)
        {
            using (var database = new ALPRDatabase())
            {
                var result = database.Delete<VisitCustomerModel>(id);

                return result != -1;
            }
        }
    }
}
