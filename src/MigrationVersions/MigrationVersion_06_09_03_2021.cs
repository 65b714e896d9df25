/*
 * Up creates the TimeRecordModel, EventRecordModel and DayRecordModel tables, adding missing
 * columns to any that already exist. Down drops all three. The models declare no keys across
 * tables, so the order carries no dependency.
 */
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Interfaces;
using ObdeNix.ALPR.Repository.Models;
using SQLite;

namespace ObdeNix.ALPR.Repository.MigrationVersions
{
    public class MigrationVersion_06_09_03_2021 : IMigrationVersion
    {
        public void Up(ALPRDatabase db)
        {
            db.CreateTable<TimeRecordModel>(CreateFlags.None);
            db.CreateTable<EventRecordModel>(CreateFlags.None);
            db.CreateTable<DayRecordModel>(CreateFlags.None);
        }

        public void Down(ALPRDatabase db)
        {
            db.DropTable<TimeRecordModel>();
            db.DropTable<EventRecordModel>();
            db.DropTable<DayRecordModel>();
        }
    }
}
