/*
 * Up creates the CustomerInfoModel table, or adds its missing columns if the table already exists.
 * Down drops it. The connection passed in decides which file it lands in.
 */
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Interfaces;
using ObdeNix.ALPR.Repository.Models;
using SQLite;

namespace ObdeNix.ALPR.Repository.MigrationVersions
{
    public class MigrationVersion_05_25_12_2020 : IMigrationVersion
    {
        public void Up(ALPRDatabase db)
        {
            db.CreateTable<CustomerInfoModel>(CreateFlags.None);
        }

        public void Down(ALPRDatabase db)
        {
            db.DropTable<CustomerInfoModel>();
        }
    }
}
