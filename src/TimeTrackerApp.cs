using System.IO;
using System.Threading.Tasks;
using Ifs.Uma.Utility;
using TimeTracker.Core;
using TimeTracker.Core.Services;

namespace TimeTracker
{
    /// <summary>
    /// The concrete app that the host creates and starts.
    /// </summary>
    public class TimeTrackerApp : TimeTrackerAppBase
    {
        private readonly AppDatabaseController _db;

        public TimeTrackerApp(IUnityContainer container, AppDatabaseController db, ILogger logger, ISettings appSettings)
            : base(container, db, logger, appSettings)
        {
            _db = db;
        }

        /// <summary>
        /// Copies the local database file into the "Export" folder beside it.
        /// </summary>
        public override Task ExportDatabase()
        {
            return Task.Run(() =>
            {
                var folder = Path.Combine(Path.GetDirectoryName(_db.FilePath), "Export");
                Directory.CreateDirectory(folder);
                File.Copy(_db.FilePath, Path.Combine(folder, Path.GetFileName(_db.FilePath)), true);
            });
        }
    }
}
