/*
 * Brings the application's SQLite files up to date through Update, which runs its steps in a fixed
 * order. Record database files for future years are created from a template before the ALPR,
 * customer, record and image processing databases are migrated. Each migration step ensures a
 * Migration table exists, walks every DB_MIGRATION_VERSION value, skips those already recorded in
 * that database, runs Up for the single version mapped to it and records it. A failure runs Down
 * and rethrows, so no later step runs.
 */
using System;
using System.IO;
using ObdeNix.ALPR.Repository.Base;
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Interfaces;
using ObdeNix.ALPR.Repository.Models;

namespace ObdeNix.ALPR.Repository.Repositories
{
    public class MigrationRepository
    {
        public void Update()
        {
            // The order matters: the record files are copied before any migration, and an
            // exception from one database's migration ends Update before the databases after it.
            CopyDll();
            CopyRecordDbFile();
            UpdateALPRDb();
            UpdateCustDb();
            UpdateRecordDb();
            UpdateImageProcessingDb();
        }


        private void CopyRecordDbFile()
        {
            // record-data-2040.db serves as the marker that the copy is done, so once it exists
            // nothing is copied again. Without record-data-temp.db there is nothing to copy
            // either.
            var baseFolder = AppDomain.CurrentDomain.BaseDirectory;
            var destinationFilePath = Path.Combine(baseFolder, "record-data-2040.db");

            if (File.Exists(destinationFilePath))
            {
                return;
            }

            var sourceFilePath = Path.Combine(baseFolder, "record-data-temp.db");

            if (!File.Exists(sourceFilePath))
            {
                return;
            }

            // Copies the template to one file per year, from the year after the current one
            // through 2040, replacing any file already there; for current year Y that is 2040 − Y
            // files. An error on one year is ignored and the loop moves on. If the current year is
            // past 2040, no file is written, but the template is still deleted.
            for (var year = DateTime.Now.Year + 1; year <= 2040; year++)
            {
                try
                {
                    var destFile = Path.Combine(baseFolder, $"record-data-{year}.db");
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }

                    File.Copy(sourceFilePath, destFile);
                }
                catch
                {
                }
            }

            try
            {
                // The template is removed after the loop even if some copies failed, and a failed
                // delete is ignored.
                File.Delete(sourceFilePath);
            }
            catch
            {
            }

        }

        private void UpdateALPRDb()
        {
            using (var db = new ALPRDatabase())
            {
                // Creates the Migration table when it is missing, so the version lookups below
                // also work on a fresh database.
                db.CreateTable<Migration>();

                // Enum.GetValues returns the values in ascending numeric order, so versions are
                // applied lowest value first. Versions with no migration for this database are
                // skipped without being recorded.
                foreach (DB_MIGRATION_VERSION version in Enum.GetValues(typeof(DB_MIGRATION_VERSION)))
                {
                    if (!IsVersionUpdated(version, db))
                    {
                        IMigrationVersion migrationVersion = null;

                        if (version == DB_MIGRATION_VERSION.VERSION_04_25_12_2020)
                        {
                            migrationVersion = new MigrationVersions.MigrationVersion_04_25_12_2020();
                        }

                        if (migrationVersion != null)
                        {
                            try
                            {
                                migrationVersion.Up(db);
                                // The version is recorded only after Up succeeds, so a failed
                                // version is tried again on the next Update.
                                AddVersionUpdated(version, db);
                            }
                            catch (Exception ex)
                            {
                                // On failure, Down runs against the same database, then the
                                // exception is thrown again, which ends Update and leaves later
                                // databases unmigrated.
                                migrationVersion.Down(db);
                                throw ex;
                            }
                        }

                    }
                }
            }
        }

        private void UpdateCustDb()
        {
            using (var db = new CustomerInfoDatabase())
            {
                // Follows the same pattern as UpdateALPRDb with its own Migration table in this
                // database, so version records are kept per database.
                db.CreateTable<Migration>();

                foreach (DB_MIGRATION_VERSION version in Enum.GetValues(typeof(DB_MIGRATION_VERSION)))
                {
                    if (!IsVersionUpdated(version, db))
                    {
                        IMigrationVersion migrationVersion = null;

                        if (version == DB_MIGRATION_VERSION.VERSION_04_25_12_2020)
                        {
                            migrationVersion = new MigrationVersions.MigrationVersion_05_25_12_2020();
                        }

                        if (migrationVersion != null)
                        {
                            try
                            {
                                migrationVersion.Up(db);
                                AddVersionUpdated(version, db);
                            }
                            catch (Exception ex)
                            {
                                migrationVersion.Down(db);
                                throw ex;
                            }
                        }

                    }
                }
            }
        }

        private void UpdateRecordDb()
        {
            using (var db = new RecordDatabase())
            {
                // Migrates only the database opened by RecordDatabase's parameterless constructor.
                db.CreateTable<Migration>();

                foreach (DB_MIGRATION_VERSION version in Enum.GetValues(typeof(DB_MIGRATION_VERSION)))
                {
                    if (!IsVersionUpdated(version, db))
                    {
                        IMigrationVersion migrationVersion = null;

                        if (version == DB_MIGRATION_VERSION.VERSION_06_09_03_2021)
                        {
                            migrationVersion = new MigrationVersions.MigrationVersion_06_09_03_2021();
                        }

                        if (migrationVersion != null)
                        {
                            try
                            {
                                migrationVersion.Up(db);
                                AddVersionUpdated(version, db);
                            }
                            catch (Exception ex)
                            {
                                migrationVersion.Down(db);
                                throw ex;
                            }
                        }
                    }
                }
            }
        }

        private void UpdateImageProcessingDb()
        {
            using (var db = new ImageProcessingDatabase())
            {
                db.CreateTable<Migration>();

                foreach (DB_MIGRATION_VERSION version in Enum.GetValues(typeof(DB_MIGRATION_VERSION)))
                {
                    if (!IsVersionUpdated(version, db))
                    {
                        IMigrationVersion migrationVersion = null;

                        if (version == DB_MIGRATION_VERSION.VERSION_07_19_08_2022)
                        {
                            migrationVersion = new MigrationVersions.MigrationVersion_07_19_08_2022();
                        }

                        if (migrationVersion != null)
                        {
                            try
                            {
                                migrationVersion.Up(db);
                                AddVersionUpdated(version, db);
                            }
                            catch (Exception ex)
                            {
                                migrationVersion.Down(db);
                                throw ex;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// All four database classes are passed in here as ALPRDatabase. A version counts as done
        /// when a Migration row holding its numeric value exists.
        /// </summary>
        private bool IsVersionUpdated(DB_MIGRATION_VERSION version, ALPRDatabase db)
        {
            return db.Find<Migration>(x => x.VersionId == (int)version) != null;
        }

        private Migration GetMigrationInfo(DB_MIGRATION_VERSION version, ALPRDatabase db)
        {
            return db.Find<Migration>(x => x.VersionId == (int)version);
        }

        private void AddVersionUpdated(DB_MIGRATION_VERSION version, ALPRDatabase db)
        {
            // Stores the version's numeric value with the local time it was applied.
            var migration = new Migration();
            migration.VersionId = (int)version;
            migration.CreationTime = DateTime.Now;
            db.Insert(migration);
        }

        private void CopyDll()
        {
        }
    }
}
