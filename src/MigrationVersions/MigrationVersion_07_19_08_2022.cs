/*
 * Up discards any table named ImageProcessingHistory by raw SQL, then creates the table mapped
 * from ImageProcessingHistoryModel with default flags. Down drops the mapped table. Down is
 * declared before Up, which has no effect.
 */
using ObdeNix.ALPR.Repository.Business;
using ObdeNix.ALPR.Repository.Interfaces;
using ObdeNix.ALPR.Repository.Models;

namespace ObdeNix.ALPR.Repository.MigrationVersions
{
    public class MigrationVersion_07_19_08_2022 : IMigrationVersion
    {
        public void Down(ALPRDatabase db)
        {
            db.DropTable<ImageProcessingHistoryModel>();
        }

        public void Up(ALPRDatabase db)
        {
            db.Execute("DROP TABLE IF EXISTS ImageProcessingHistory");
            db.CreateTable<ImageProcessingHistoryModel>();
        }
    }
}
