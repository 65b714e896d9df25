/*
 * Up drops any table named VisitCustomer by raw SQL, then creates the table mapped from
 * VisitCustomerModel with CreateFlags.None. Down drops only that mapped table.
 */
using ObdeNix.ALPR.Repository.Interfaces;
using ObdeNix.ALPR.Repository.Models;
using SQLite;

namespace ObdeNix.ALPR.Repository.MigrationVersions
{
    public class MigrationVersion_02_18_11_2020 : IMigrationVersion
    {
        public void Up(Business.ALPRDatabase db)
        {
            db.Execute("DROP TABLE IF EXISTS VisitCustomer");
            db.CreateTable<VisitCustomerModel>(CreateFlags.None);
        }

        public void Down(Business.ALPRDatabase db)
        {
            db.DropTable<VisitCustomerModel>();
        }
    }
}
