/*
 * One schema step: Up applies it to a connection and Down reverses it.
 */
using ObdeNix.ALPR.Repository.Business;

namespace ObdeNix.ALPR.Repository.Interfaces
{
    public interface IMigrationVersion
    {
        void Up(ALPRDatabase db);

        void Down(ALPRDatabase db);
    }
}
