using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.Framework;
using Ifs.Uma.UI.Services;
using Ifs.Uma.Utility;
using Prism.Events;
using TimeTracker.Core;
using TimeTracker.Core.Data;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TimeTracker.Tests
{
    /// <summary>
    /// Starts TimeTrackerApp in try-me mode on a temporary database, as the example does, and
    /// wires the calendar as the host does.
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "tt-tests", Guid.NewGuid().ToString("N"));
        public AppDatabaseController Db { get; private set; }
        public TimeTrackerApp App { get; private set; }
        public TimeTrackerCalendarVM Calendar { get; private set; }

        /// <summary>The host's creation of the app, before any start.</summary>
        public static TestApp Create()
        {
            var t = new TestApp();
            Directory.CreateDirectory(t.Folder);
            var logger = new ConsoleLogger();
            var settings = new Settings();
            t.Db = new AppDatabaseController(logger, settings, null);
            t.Db.Open(Path.Combine(t.Folder, "TimeTracker.db"));
            t.App = new TimeTrackerApp(new UnityContainer(), t.Db, logger, settings);
            return t;
        }

        public static async Task<TestApp> StartAsync(bool wireCalendar = true)
        {
            var t = Create();
            await t.App.StartTryMeAsync();
            if (wireCalendar) t.WireCalendar();
            return t;
        }

        public void WireCalendar()
        {
            Calendar?.Dispose();
            Calendar = new TimeTrackerCalendarVM(new TimeTrackerCalendarDefinition(AppParameterExtensions.CalendarStartDate,
                AppParameterExtensions.CalendarEndDate, AppParameterExtensions.CalendarStartDayOfWeek));
            Calendar.DataHandler = Resolve<IDataHandler>();
            Calendar.EventAggregator = Resolve<IEventAggregator>();
            Calendar.DataContext = Db.CreateDataContext();
            Calendar.Initialize();
        }

        public T Resolve<T>() => App.CurrentSession.Resolve<T>();

        public DialogService Dialogs => (DialogService)Resolve<IDialogService>();

        public LookupService Lookups => (LookupService)Resolve<ILookupService>();

        public TimeTrackerDay Day(int november) => Calendar.Calendar.AllDays.Single(i => i.Date == new DateTime(2018, 11, november));

        public DayVM DayVm(int november) => Calendar.GetProjectHoursVm(Day(november));

        /// <summary>
        /// Lets the calendar's own reloads, started by data-changed events, finish first, then
        /// reloads it, so that the test reads settled state.
        /// </summary>
        public async Task Refresh()
        {
            await Task.Delay(100);
            await Calendar.UpdateCalendar();
        }

        public void Dispose()
        {
            Calendar?.Dispose();
        }
    }
}
