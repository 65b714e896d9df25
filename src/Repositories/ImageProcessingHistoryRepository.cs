/*
 * Queries and writes image processing history rows through sqlite-net, opening and disposing an
 * ImageProcessingDatabase in every call, picked by a time or year when one is given. The public
 * Search narrows a TableQuery with FilterData, sorts it newest first by UpdateTimeTicks and
 * returns one page with the full match count. When FromTime and ToTime fall in different years, it
 * instead loads each year through the private Search, then merges and pages the rows in memory.
 * The other methods are point lookups, counts, inserts or updates chosen by Id, batch updates and
 * deletion by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Models;
using ObdeNix.Common.Base;
using ObdeNix.Common.Helpers;
using SQLite;

namespace ObdeNix.ALPR.Repository.Repositories
{
    public class ImageProcessingHistoryRepository
    {
        /// <summary>
        /// Search image processing history
        /// </summary>
        /// <param name="searchParams"></param>
        /// <param name="offset"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public PaginationData<ImageProcessingHistoryModel> Search(SearchImageProcessingHistoryParams searchParams = null, int offset = 0, int limit = 100)
        {
            // Both branches set total to the full match count and result to one page of it, so
            // PaginationData can report paging over all matches.
            int total = 0;
            List<ImageProcessingHistoryModel> result = new List<ImageProcessingHistoryModel>();

            // A range that crosses a year boundary is read from every yearly database from the
            // first year through the last and merged in memory.
            if (searchParams != null && searchParams.FromTime != null && searchParams.ToTime != null && searchParams.FromTime.Value.Year != searchParams.ToTime.Value.Year)
            {
                var allResults = new List<ImageProcessingHistoryModel>();
                // Example: FromTime in December and ToTime in the following January read two
                // databases, each with the full filter applied, so both ends of the range still
                // hold. If FromTime falls in a later year than ToTime, the loop never runs and the
                // result is empty with a total of 0.
                for (var year = searchParams.FromTime.Value.Year; year <= searchParams.ToTime.Value.Year; year++)
                {
                    allResults.AddRange(Search(searchParams, year));
                }

                // The count is taken before paging, so it covers every year in full.
                total = allResults.Count;

                // The merged list is sorted newest first again, then paged in memory after the
                // full rows of every year are loaded.
                result = allResults.OrderByDescending(x => x.UpdateTimeTicks).Skip(offset).Take(limit).ToList();
            }
            else
            {
                // A range within one year reads that year's database; without an end time, this
                // year's.
                using (ImageProcessingDatabase db = new ImageProcessingDatabase(searchParams?.ToTime ?? DateTime.Now))
                {
                    var query = db.Table<ImageProcessingHistoryModel>();

                    if (searchParams != null)
                    {
                        query = FilterData(query, searchParams);
                    }

                    query = query.OrderByDescending(x => x.UpdateTimeTicks);

                    // Count runs on the filtered query before Take and Skip are added, so it
                    // counts all pages.
                    total = query.Count();

                    // A limit of 0 or less skips paging and returns every match; otherwise a
                    // negative offset is clamped to 0 first.
                    if (limit > 0)
                    {
                        if (offset < 0)
                        {
                            offset = 0;
                        }
                        // sqlite-net turns Take and Skip into LIMIT and OFFSET whatever their
                        // order, so this gives the same page as the cross-year branch.
                        query = query.Take(limit).Skip(offset);
                    }

                    result = query.ToList();
                }
            }

            return new PaginationData<ImageProcessingHistoryModel>(result, total);
        }

        /// <summary>
        /// Search data
        /// </summary>
        /// <param name="searchParams"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        private List<ImageProcessingHistoryModel> Search(SearchImageProcessingHistoryParams searchParams, int year)
        {
            // Reads every matching row of one year's database, with no paging, for the cross-year
            // merge. Any exception, for example while opening or querying that year's database,
            // makes that year contribute no rows instead of failing the whole search.
            try
            {
                using (ImageProcessingDatabase db = new ImageProcessingDatabase(year))
                {
                    var query = db.Table<ImageProcessingHistoryModel>();

                    if (searchParams != null)
                    {
                        query = FilterData(query, searchParams);
                    }

                    query = query.OrderByDescending(x => x.UpdateTimeTicks);
                    return query.ToList();
                }
            }
            catch
            {
                return new List<ImageProcessingHistoryModel>();
            }
        }

        public int SearchIndexByFaceUrl(DateTime updatedTime)
        {
            // Counts rows in the database for updatedTime's year whose UpdatedTime is strictly
            // later; rows with an equal time, and rows in other years' databases, are not counted.
            using (ImageProcessingDatabase db = new ImageProcessingDatabase(updatedTime.Year))
            {
                return db.Table<ImageProcessingHistoryModel>().Where(x => x.UpdatedTime > updatedTime).Count();
            }
        }

        public ImageProcessingHistoryModel SearchByTrackId(string trackId)
        {
            // Uses the database from the parameterless constructor rather than one picked by time,
            // and returns the first row with exactly this TrackId, or null.
            using (ImageProcessingDatabase db = new ImageProcessingDatabase())
            {
                return db.Table<ImageProcessingHistoryModel>().FirstOrDefault(x => x.TrackId == trackId);
            }
        }

        public bool IsArrivedToDay(string customerCode, DateTime minDateTime)
        {
            // True once any row in minDateTime's database has exactly this CustomerCode and a
            // RecognitionTime strictly after minDateTime.
            using (ImageProcessingDatabase db = new ImageProcessingDatabase(minDateTime))
            {
                return db.Table<ImageProcessingHistoryModel>().FirstOrDefault(x => x.CustomerCode == customerCode && x.RecognitionTime > minDateTime) != null;
            }
        }
        /// <summary>
        /// Filter data
        /// </summary>
        /// <param name="query"></param>
        /// <param name="searchParams"></param>
        /// <returns></returns>
        private TableQuery<ImageProcessingHistoryModel> FilterData(TableQuery<ImageProcessingHistoryModel> query, SearchImageProcessingHistoryParams searchParams)
        {
            // Each criterion that is set adds another Where, so all of them must hold together;
            // null, blank or empty criteria add nothing. FromTime and ToTime both include their
            // end points.
            if (searchParams.FromTime != null)
            {
                query = query.Where(x => x.RecognitionTime >= searchParams.FromTime);
            }

            if (searchParams.ToTime != null)
            {
                query = query.Where(x => x.RecognitionTime <= searchParams.ToTime);
            }

            if (!string.IsNullOrWhiteSpace(searchParams.CustomerCode))
            {
                // CustomerCode matches anywhere inside the stored code, whereas TrackId below must
                // match exactly.
                query = query.Where(x => x.CustomerCode.Contains(searchParams.CustomerCode));
            }

            if (!string.IsNullOrWhiteSpace(searchParams.TrackId))
            {
                query = query.Where(x => x.TrackId == searchParams.TrackId);
            }

            // GOOD keeps rows with Confidence of at least 0.75, ALL keeps every row, and any other
            // value keeps only rows whose Confidence is exactly 0. So a row at 0.5 appears only
            // under ALL.
            if (searchParams.DetectedResult == DETECTED_RESULT_ENUM.GOOD)
            {
                query = query.Where(x => x.Confidence >= 0.75f);
            }
            else if (searchParams.DetectedResult != DETECTED_RESULT_ENUM.ALL)
            {
                query = query.Where(x => x.Confidence == 0);
            }

            if (searchParams.Cameras != null && searchParams.Cameras.Count > 0)
            {
                // Cameras, Areas and Behaviors each act as a membership test: a row must match one
                // entry of every list that is set.
                query = query.Where(x => searchParams.Cameras.Contains(x.CameraName));
            }

            if (!string.IsNullOrEmpty(searchParams.CustomerName))
            {
                // This changes the caller's searchParams. The cross-year path calls FilterData
                // once a year, so later calls normalise text that is already normalised.
                searchParams.CustomerName = StringHelper.ToSearchText(searchParams.CustomerName, true);
                query = query.Where(x => x.CustomerNameSearch.Contains(searchParams.CustomerName));
            }

            if (searchParams.Areas != null && searchParams.Areas.Count > 0)
            {
                query = query.Where(x => searchParams.Areas.Contains(x.AreaName));
            }

            if (searchParams.Behaviors != null && searchParams.Behaviors.Count > 0)
            {
                query = query.Where(x => searchParams.Behaviors.Contains(x.BehaviorType));
            }

            if (searchParams.IgnoreFaceUrl != null && searchParams.IgnoreFaceUrl.Count > 0)
            {
                // IgnoreFaceUrl works the other way round: rows whose FaceImg is in the list are
                // dropped.
                query = query.Where(x => !searchParams.IgnoreFaceUrl.Contains(x.FaceImg));
            }

            return query;

        }
        /// <summary>
        /// Save image processing history
        /// </summary>
        /// <param name="imageProcessingHistoryModel"></param>
        /// <returns></returns>
        public bool Save(ImageProcessingHistoryModel imageProcessingHistoryModel)
        {
            using (ImageProcessingDatabase db = new ImageProcessingDatabase())
            {
                // An Id of 0 marks a row not yet stored, so it is inserted; any other Id updates
                // the row with that key. Both cases write to the database from the parameterless
                // constructor, whatever the row's time.
                if (imageProcessingHistoryModel.Id == 0)
                {
                    var result = db.Insert(imageProcessingHistoryModel);
                    if (result == -1)
                    {
                        return false;
                    }
                }
                else
                {
                    var result = db.Update(imageProcessingHistoryModel);
                    if (result == -1)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public bool UpdateMany(List<ImageProcessingHistoryModel> items)
        {
            using (ImageProcessingDatabase db = new ImageProcessingDatabase())
            {
                // Each item is updated on its own and the Update results are not checked; true is
                // returned once the loop ends.
                foreach (var item in items)
                {
                    db.Update(item);
                }
                return true;
            }
        }

        public bool UpdateRecordFileByTrackId(string trackId, string recordFile)
        {
            using (ImageProcessingDatabase db = new ImageProcessingDatabase())
            {
                // Every row sharing trackId gets recordFile as its RecordVideoPath and is saved
                // with its own Update.
                var items = db.Table<ImageProcessingHistoryModel>().Where(x => x.TrackId == trackId);

                if (items != null)
                {
                    foreach (var item in items)
                    {
                        item.RecordVideoPath = recordFile;
                        db.Update(item);
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Delete image processing history
        /// </summary>
        /// <param name="id"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool DeleteById(int id, DateTime date)
        {
            // The row is removed by primary key from the database opened for date, so date must
            // pick the database that holds it. The result is false only when Delete returns -1.
            using (ImageProcessingDatabase db = new ImageProcessingDatabase(date))
            {
                var result = db.Delete<ImageProcessingHistoryModel>(id);
                return result != -1;
            }
        }
    }
}
