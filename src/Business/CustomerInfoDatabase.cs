/*
 * Opens cust-data-v1.db in the base directory, storing DateTime as ticks through
 * ALPRDatabase(string).
 */
using System;
using System.IO;

using SQLite;

namespace ObdeNix.ALPR.Repository.Business
{
    public class CustomerInfoDatabase : ALPRDatabase
    {
        public CustomerInfoDatabase() : 
            base(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cust-data-v1.db"))
        {
        }
    }
}
