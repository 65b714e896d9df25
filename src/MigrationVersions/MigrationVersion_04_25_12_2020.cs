/*
 * Up creates the VisitCustomerModel table without dropping anything first, so in sqlite-net an
 * existing table keeps its rows and only gains missing columns. Down drops it.
 */
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Interfaces;
using ObdeNix.ALPR.Repository.Models;
using SQLite;

namespace ObdeNix.ALPR.Repository.MigrationVersions
{
    public class MigrationVersion_04_25_12_2020 : IMigrationVersion
    {
        public void Up(ALPRDatabase db)
        {
            db.CreateTable<VisitCustomerModel>(CreateFlags.None);
        }

        public void Down(ALPRDatabase db)
        {
            db.DropTable<VisitCustomerModel>();
        }
    }
}
