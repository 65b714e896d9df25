using System;
using System.IO;
using ObdeNix.ALPR.Repository.Repositories;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObdeNix.ALPR.Repository.Tests
{
    /// <summary>
    /// Each test starts with no database files in the program's folder, then prepares them as a
    /// host does.
    /// </summary>
    public abstract class FreshDatabases
    {
        protected static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        protected FreshDatabases()
        {
            foreach (var file in Directory.GetFiles(Folder, "*.db"))
            {
                File.Delete(file);
            }

            new MigrationRepository().Update();
        }
    }
}
