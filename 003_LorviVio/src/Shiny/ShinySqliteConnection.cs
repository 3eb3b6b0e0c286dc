/*
 * Async SQLite connection for ShinyEvent rows. The platform constructor opens sample.db in the app
 * data folder, stores DateTime values as ticks, and creates the ShinyEvent table synchronously.
 * The other constructors only pass their arguments to the base class and create no table.
 */
using SQLite;
using System.IO;

namespace LorviVio.Shiny
{
    public class ShinySqliteConnection : SQLiteAsyncConnection
    {
        public ShinySqliteConnection(global::Shiny.IPlatform platform) : base(Path.Combine(platform.AppData.FullName, "sample.db"), true)
        {
            base.GetConnection().CreateTable<ShinyEvent>();
        }

        public ShinySqliteConnection(string databasePath, bool storeDateTimeAsTicks = true) : base(databasePath, storeDateTimeAsTicks)
        {
        }

        public ShinySqliteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true) : base(databasePath, openFlags, storeDateTimeAsTicks)
        {
        }

        public ShinySqliteConnection(SQLiteConnectionString connectionString) : base(connectionString)
        {
        }
    }
}
