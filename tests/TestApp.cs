using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Framework;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.UI.Services;
using Ifs.Uma.Utility;
using Prism.Events;
using TimeTracker.Core;
using TimeTracker.Core.Data;
using TimeTracker.Core.Forms;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Parameters;
using TimeTracker.Core.Services;
using TimeTracker.Data;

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
            _events?.GetEvent<DataChangedEvent>().Unsubscribe(OnDataChanged);
            _events?.GetEvent<SyncIsFailingEvent>().Unsubscribe(OnSyncIsFailing);
            _started = _finished = 0;
            Calendar.OnRequestRefresh += (s, e) => Interlocked.Increment(ref _finished);
            _events = Resolve<IEventAggregator>();
            _events.GetEvent<DataChangedEvent>().Subscribe(OnDataChanged);
            _events.GetEvent<SyncIsFailingEvent>().Subscribe(OnSyncIsFailing);
        }

        // The calendar refreshes itself after each data change (twice after a sync that changed
        // results) and when sync begins failing, off the caller's thread as there is no UI thread
        // here; these count those refreshes, started and finished (OnRequestRefresh).
        private IEventAggregator _events;
        private int _started, _finished;

        private void OnDataChanged(DataChangedEventArgs e) =>
            Interlocked.Add(ref _started, e.Cause == "Sync" && e.ChangeSet.HasChanges<TimePersDiaryResultRow>() ? 2 : 1);

        private void OnSyncIsFailing() => Interlocked.Increment(ref _started);

        public T Resolve<T>() => App.CurrentSession.Resolve<T>();

        public DialogService Dialogs => (DialogService)Resolve<IDialogService>();

        public LookupService Lookups => (LookupService)Resolve<ILookupService>();

        public TimeTrackerDay Day(DateTime date) => Calendar.Calendar.AllDays.Single(i => i.Date == date);

        public TimeTrackerDay Day(int november) => Day(FormHelpers.Nov(november));

        public DayVM DayVm(DateTime date) => Calendar.GetProjectHoursVm(Day(date));

        public DayVM DayVm(int november) => DayVm(FormHelpers.Nov(november));

        /// <summary>Waits for the calendar's own refreshes to end, then refreshes it once more, as the host redraws.</summary>
        public async Task Refresh()
        {
            for (var i = 0; i < 500 && Volatile.Read(ref _finished) < Volatile.Read(ref _started); i++) await Task.Delay(10);
            Interlocked.Increment(ref _started);
            await Calendar.UpdateCalendar();
        }

        /// <summary>Opens the project-hours form on a day, for a new row or the given one.</summary>
        public async Task<ProjectHoursFormData> ProjectHours(DayVM day, ProjectTransactionRow line = null, TransitionData transition = null)
        {
            var form = Resolve<ProjectHoursFormData>();
            await form.LoadAsync(new ProjectHoursParameters(day) { ProjectHoursLine = line, Transition = transition });
            return form;
        }

        /// <summary>Adds project hours on an activity, picked by its short name, saves them and refreshes the calendar.</summary>
        public async Task<bool> AddProjectHours(int november, string activity, double hours)
        {
            var form = await ProjectHours(DayVm(november));
            Lookups.QueuePick<ProjectActivitySummary>(i => i.ProjectActivity.ShortName == activity);
            form.Tap("ProjectActivityLookup");
            form.Field("ProjectResult.InternalQuantity").Value = hours;
            var saved = await form.SaveChangesAsync();
            await Refresh();
            return saved;
        }

        /// <summary>The last pending transition of a table, marked failed with the server's message when one is given.</summary>
        public async Task<TransitionData> Transition(string table, string error = null)
        {
            var row = (await Resolve<IDataHandler>().GetPendingTransactionsAsync()).Last(i => i.TableName == table);
            if (error != null)
            {
                var ctx = Db.CreateDataContext();
                ctx.TransitionRows.Attach(row);
                row.SyncState = TransitionSyncState.Failed;
                row.ErrorMessage = error;
                ctx.SubmitChanges(false);
            }
            return new TransitionData(Db, row);
        }

        public void Dispose()
        {
            Calendar?.Dispose();
        }
    }
}
