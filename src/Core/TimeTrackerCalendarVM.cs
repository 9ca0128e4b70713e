/*
 * A calendar view model that keeps the time-tracker calendar in step with the employee's data and
 * its sync status. UpdateCalendar reloads the DataModel, recomputes each day's flags and raises
 * OnRequestRefresh so the view redraws. Data-changed and sync-failing events from the event
 * aggregator drive the same reload, and confirm or unconfirm requests queue one server call per
 * run of consecutive days before reloading. Selection changes, month changes, day actions and the
 * day-state refresh share one lock, so the base calendar's handling never interleaves with flag
 * updates. Initialize must run before RequestSync, because it resolves the sync service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.Data;
using Ifs.Uma.Framework;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Services.Sync;
using Ifs.Uma.Utility;
using Prism.Events;
using TimeTracker.Localisation;
using TimeTracker.Core.Interfaces;
using Ifs.Uma.Controls.CalendarControl;
using TimeTracker.Core.Helpers;
using TimeTracker.Data;

namespace TimeTracker.Core
{
    public class TimeTrackerCalendarVM : CalendarVM, IDisposable
    {
        /// <summary>
        /// Raised after each reload or sync-state update so the view can redraw.
        /// </summary>
        public EventHandler OnRequestRefresh;

        public EventHandler OnInitialized;

        public EventHandler OnRequestSyncScreen;

        private SyncService _syncService;

        private IDataHandler _dataHandler;

        private IEventAggregator _eventAggregator;

        private readonly object _dataChangeLock = new object();

        /// <summary>
        /// Set while HandleDayChanged is adjusting the selection, so nested day-change callbacks
        /// return early.
        /// </summary>
        private bool _handlingDayChange;

        public TimeTrackerCalendarVM(TimeTrackerCalendarDefinition calendar) : base(calendar) { }

        public new TimeTrackerCalendarDefinition Calendar => (TimeTrackerCalendarDefinition)base.Calendar;

        public DataModel Data { get; set; }

        public AppsDataContext DataContext { get; set; }

        public IDataHandler DataHandler
        {
            get
            {
                return this._dataHandler;
            }
            set
            {
                // Each assignment builds a fresh DataModel over the new handler, which replaces
                // all loaded data until the next Refresh.
                this._dataHandler = value;
                this.Data = new DataModel(value);
            }
        }

        public ISettings AppSettings { get; set; }

        public IEventAggregator EventAggregator
        {
            get
            {
                return _eventAggregator;
            }
            set
            {
                // Handlers are detached from the old aggregator before the swap, so events from it
                // stop reaching this instance; assigning null, as Dispose does, only detaches.
                this._eventAggregator?.GetEvent<DataChangedEvent>().Unsubscribe(this.OnDataChangedEvent);	//unsubscribe from old event aggregator

                this._eventAggregator?.GetEvent<SyncIsFailingEvent>().Unsubscribe(this.OnSyncIsFailingEvent);

                this._eventAggregator = value;

                // Data-changed handling is marshalled to the UI thread because it updates day
                // state and raises view refreshes.
                _eventAggregator?.GetEvent<DataChangedEvent>().Subscribe(this.OnDataChangedEvent, ThreadOption.UIThread); //subscribe to new event aggregator

                _eventAggregator?.GetEvent<SyncIsFailingEvent>().Subscribe(this.OnSyncIsFailingEvent);
            }
        }

        /// <summary>
        /// Lazily wraps each selected day in a new DayVM every time it is enumerated; each selected
        /// day is cast to TimeTrackerDay.
        /// </summary>
        public IEnumerable<DayVM> DaySummaries => GetDaysSummaryVm(this.SelectedDays.Select(i => (TimeTrackerDay)i));

        public SynchronizationState SyncState
        {
            get
            {
                // Checked in priority order: a sync failure outranks pending transactions, which
                // outrank pending results, so a failing day with queued work still reports
                // Errored.
                if (Data.HasSyncFailure)
                    return SynchronizationState.Errored;

                if (Data.HasPendingSyncTransactions)
                    return SynchronizationState.Pending;
                // show pending result if row require result as sync have made changes to TDR
                else if (Data.HasPendingResultSync)
                    return SynchronizationState.PendingResults;
                else
                    return SynchronizationState.OK;
            }
        }

        public UmaColor SyncStateColor => MapSyncColor(this.SyncState);

        public static UmaColor MapSyncColor(SynchronizationState state)
        {
            switch (state)
            {
                case SynchronizationState.Pending:
                    return Colors.IfsPurple;
                case SynchronizationState.PendingResults:
                 return Colors.IfsWarnOrange;
                case SynchronizationState.Errored:
                    return Colors.IfsRed;
            }
            // OK and any unlisted state map to transparent, which shows no indicator.
            return Colors.Transparent;
        }

        public static UmaColor MapSyncRequiredColor(bool syncRequired)
        {
            if (!syncRequired)
            {
                return Colors.Transparent;
            }
            return Colors.IfsWarnOrange;
        }

        public string SyncMessageHeader
        {
            get
            {
                switch (this.SyncState)
                {
                    case SynchronizationState.Pending:
                        return Resources.SyncPending;
                    case SynchronizationState.PendingResults:
                        return Resources.SyncPendingResults;
                    case SynchronizationState.Errored:
                        return Resources.SyncPopupHeader;
                }
                return string.Empty;
            }
        }

        public string SyncMessage
        {
            get
            {
                switch (this.SyncState)
                {
                    case SynchronizationState.Pending:
                        return Resources.SyncPendingExplanation;
                    case SynchronizationState.PendingResults:
                        return Resources.SyncPendingResultsExplanation;
                    case SynchronizationState.Errored:
                        // With no failed row, only the error message is shown, or an empty string
                        // if it is null; otherwise the account day in long date form, a blank
                        // line, then the message.
                        return this.Data.SyncFailedRow == null ? this.Data.FailedTransaction.ErrorMessage ?? "" :
                            $"{this.Data.SyncFailedRow.AccountDay:D}\r\n\r\n{this.Data.FailedTransaction.ErrorMessage}";
                }
                return string.Empty;
            }
        }

        public bool IsSyncMonitorLinkEnabled
        {
            get
            {
                switch (this.SyncState)
                {
                    case SynchronizationState.Pending:
                        return true;
                    case SynchronizationState.PendingResults:
                        return false;
                    case SynchronizationState.Errored:
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Wraps the single day in a one-element sequence and takes its only DayVM.
        /// </summary>
        public DayVM GetProjectHoursVm(TimeTrackerDay day) => this.GetDaysSummaryVm(new TimeTrackerDay[] { day }).First();

        public IEnumerable<DayVM> GetDaysSummaryVm(IEnumerable<TimeTrackerDay> days)
        {
            foreach (var day in days)
            {
                yield return new DayVM
                {
                    Day = day,
                    Parent = this,
                };
            }
        }

        public IEnumerable<T> DataOfTypeForDay<T>(DateTime day) where T : IEditableData
        {
            // Matches on exact AccountDay equality, so a day value with a time part matches no
            // rows.
            return this.Data.AllData.OfType<T>().Where(i => i.AccountDay == day);
        }

        public bool CanEditRecordType(Type recordType)
        {
            // Only the record type that currently holds the sync failure is locked; a null failure
            // type locks nothing, since static Equals compares nulls safely.
            return !Equals(recordType, Data.SyncFailedRecordType);
        }

        public bool CanEditRecord<T>(T tableRow) where T : RowBase, IEditableData
        {
            // A row is editable only when its type is not blocked by a sync failure and it is not
            // queued for deletion.
            return this.CanEditRecordType(tableRow.GetType()) && !this.IsPendingDelete(tableRow);
        }

        public void Dispose()
        {
            this.EventAggregator = null;
        }

        public void ConfirmSelectedDays()
        {
            this.ConfirmDays(this.Calendar.SelectedDays);
        }

        public void UnConfirmSelectedDays()
        {
            this.UnConfirmDays(this.Calendar.SelectedDays);
        }

        /// <summary>
        /// Confirms the days with one server call per unbroken run of days, in date order, then
        /// reloads the calendar so that the queued transition shows.
        /// </summary>
        public async Task ConfirmDays(IEnumerable<TimeTrackerDay> days)
        {
            // Runs come from GetDayRuns in date order, and each run's first and last dates bound
            // one call, so selecting the 3rd, 4th, 5th and 8th makes two calls: 3rd to 5th, then
            // 8th to 8th. Empty input makes no calls and only reloads.
            foreach (var run in GetDayRuns(days))
            {
                await this.DataHandler.ConfirmDays(this.Data.Employee.CompanyId, this.Data.Employee.EmpNo, run.First(), run.Last());
            }
            await this.UpdateCalendar();
        }

        /// <summary>
        /// Mirror of ConfirmDays that unconfirms the days.
        /// </summary>
        public async Task UnConfirmDays(IEnumerable<TimeTrackerDay> days)
        {
            foreach (var run in GetDayRuns(days))
            {
                await this.DataHandler.UnConfirmDays(this.Data.Employee.CompanyId, this.Data.Employee.EmpNo, run.First(), run.Last());
            }
            await this.UpdateCalendar();
        }

        private static IEnumerable<List<DateTime>> GetDayRuns(IEnumerable<TimeTrackerDay> days)
        {
            var run = new List<DateTime>();
            // Sorting first makes adjacency checks valid regardless of selection order.
            foreach (DateTime day in days.OrderBy(i => (DateTime)i))
            {
                // A gap other than exactly one day closes the current run; a duplicate date
                // differs by zero days, so it starts a run of its own.
                if (run.Count > 0 && (day - run.Last()).TotalDays != 1)
                {
                    yield return run;
                    run = new List<DateTime>();
                }
                run.Add(day);
            }
            if (run.Count > 0)
            {
                yield return run;
            }
        }

        public void Initialize()
        {
            // Blocks the caller until the first reload finishes, so the calendar holds data before
            // OnInitialized fires.
            Task.Run(async () =>
            {
                await UpdateCalendar();
            }).Wait();

            // RequestSync uses this service, so it needs Initialize to have run first.
            Resolver.TryResolve(out _syncService);

            this.OnInitialized?.Invoke(this, EventArgs.Empty);
        }

        public void RequestSync()
        {
            this._syncService.RequestSync();
        }

        public void RefreshDay(TimeTrackerDay day)
        {
            // SingleOrDefault throws if more than one diary row shares the day; when Data has no
            // diary collection, or no row matches, all four flags become false.
            TimePersDiaryRow matchingRow = this.Data.TimePersDiariesTransactions?.Where(i => i.AccountDay == day)
                .SingleOrDefault();

            day.IsTransferred = matchingRow != null && matchingRow.Transferred;
            day.IsAuthorized = matchingRow != null && matchingRow.Authorized;
            day.IsConfirmed = matchingRow != null && matchingRow.Confirmed;
            day.IsCompleted = matchingRow != null && matchingRow.Completed;
        }

        public IEnumerable<TimeTrackerDay> GetDaysInRange(DateTime from, DateTime to)
        {
            // Both bounds use only the date part and are inclusive, so from 10:00 on the 1st to
            // 08:00 on the 3rd covers the 1st to the 3rd.
            return this.Calendar.AllDays.Where(i => i >= from.Date && i <= to.Date).OrderBy(i => (DateTime)i);
        }

        public void RequestSyncScreen()
        {
            this.OnRequestSyncScreen?.Invoke(this, EventArgs.Empty);
        }

        protected override void HandleSelectedMonthChanged(CalendarMonth month)
        {
            // Serialised with RefreshDaysState so month navigation does not read day state while
            // it is being rewritten.
            lock (_dataChangeLock)
            {
                base.HandleSelectedMonthChanged(month);
            }
        }

        protected override void HandleDayActionRequest(CalendarDay day)
        {
            lock (_dataChangeLock)
            {
                base.HandleDayActionRequest(day);
            }
        }

        protected override void HandleDayChanged(CalendarDay day)
        {
            // _handlingDayChange flag is used to break the infinite loop.
            if (_handlingDayChange)
            {
                return;
            }
            _handlingDayChange = true;
            lock (_dataChangeLock)
            {
                // Base handling runs first so that Selected already reflects this change before
                // the selection is adjusted.
                base.HandleDayChanged(day);

                if (this.Calendar.IsMultiSelectDayAction)
                {
                    this.HandleMultiSelect(day);
                }
                else
                {
                    this.HandleSingleSelect(day);
                }
                _handlingDayChange = false;
            }
        }

        private void HandleSingleSelect(CalendarDay day)
        {
            if (!day.Selected)
            {
                // Unselecting the selected day in single-select mode clears the selection
                // entirely.
                base.SelectDay(null);
            }
        }

        private void HandleMultiSelect(CalendarDay day)
        {
            if (day.Selected)
            {
                this.CompleteDateRangeSelection(day);
            }
            else
            {
                this.DeSelectDateRange(day);
            }
        }

        private void CompleteDateRangeSelection(CalendarDay day)
        {
            // When IsIncompleteRange reports a gap, every calendar day from the earliest to the
            // latest selected day is selected, so picking the 5th and then the 9th selects the 5th
            // through the 9th.
            if (this.SelectedDays.IsIncompleteRange())
            {
                var first = this.SelectedDays.Min();
                var last = this.SelectedDays.Max();

                base.SelectDays(this.Calendar.AllDays.Where(i => i >= first && i <= last).Select(i => (DateTime)i));
            }
        }

        private void DeSelectDateRange(CalendarDay day)
        {
            if (this.SelectedDays.IsIncompleteRange())
            {
                var first = this.SelectedDays.Min();
                var last = this.SelectedDays.Max();

                var allBetween = this.Calendar.AllDays.Where(i => i >= first && i <= last);

                // The first unselected day inside the range becomes the cut point; First throws if
                // none exists. Deselecting the 7th from the 5th to 9th keeps only the 5th and 6th.
                var split = allBetween.First(i => !i.Selected);

                base.SelectDays(allBetween.Where(i => i < split).Select(i => (DateTime)i));
            }
        }

        private async void OnDataChangedEvent(DataChangedEventArgs args)
        {
            // Only a sync that changed diary result rows clears the result-pending flags; any
            // other change just reloads.
            if (args.Cause == "Sync" && args.ChangeSet.HasChanges<TimePersDiaryResultRow>())
            {
                IEnumerable<EmpDailyScheduleInfoRow> pendingRes = this.DataContext.EmpDailyScheduleInfos
                    .Where(i => i.SyncRequiredRes == "TRUE");
                foreach (EmpDailyScheduleInfoRow resRow in pendingRes)
                {
                    // Each row is attached before its flag changes so the context tracks the edit,
                    // and each change is submitted on its own.
                    DataContext.EmpDailyScheduleInfos.Attach(resRow);
                    resRow.SyncRequiredRes = "FALSE";
                    DataContext.SubmitChanges(false);
                }
                //Not able to do refresh in Event aggregator, so doing from view 
                this.OnRequestRefresh?.Invoke(this, EventArgs.Empty);
            }
            // Runs on every data change, after the flag reset, so the reload sees the cleared
            // flags.
            await this.UpdateCalendar();
        }

        private async void OnSyncIsFailingEvent()
        {
            // Reloads only sync data rather than the full model, then re-derives day flags from
            // it.
            await this.Data.RefreshSyncData();
            this.RefreshDaysState();
            this.OnRequestRefresh?.Invoke(this, EventArgs.Empty);
        }

        public async Task UpdateCalendar()
        {
            await Data.Refresh();
            this.RefreshDaysState();
            // Falls back to "<unknown>" when no employee data has been loaded.
            TimeTracker.Core.Data.ApplicationData.Instance.LoggedInUserName = this.Data.HasData ? this.Data.Employee.InternalDisplayName : "<unknown>";
            this.OnRequestRefresh?.Invoke(this, EventArgs.Empty);
        }

        public bool IsPendingDelete(RowBase row)
        {
            // Matches deleted rows by ObjId; a row with no ObjId (not yet on the server) only by its
            // own type and RowId. A null row is never pending delete.
            return row != null && this.Data.DeletedRows.HasAny(i => row.ObjId != null ? i.ObjId == row.ObjId : i.RowId == row.RowId && i.GetType() == row.GetType());
        }

        private void RefreshDaysState()
        {
            lock (_dataChangeLock)
            {
                // Order matters: per-day status flags first, then clearing all dirty and error
                // marks, then re-marking from current pending and failure data, so stale marks
                // from an earlier load never survive.
                foreach (TimeTrackerDay day in this.Calendar.AllDays)
                {
                    this.RefreshDay(day);
                }

                foreach (TimeTrackerDay matchingDay in this.Calendar.AllDays.Where(i => i.IsDirty))
                {
                    matchingDay.SetDirty(false);
                    matchingDay.HasNotifiableErrors = false;
                }

                foreach (DateTime pendingDay in this.Data.DaysWithPendingTransactions)
                {
                    TimeTrackerDay matchingDay = this.Calendar.AllDays.SingleOrDefault(i => (DateTime)i == pendingDay);
                    matchingDay?.SetDirty(true);
                }

                // A null failure day becomes default(DateTime), which matches a calendar day only
                // if the calendar holds that date.
                TimeTrackerDay failureDay = this.Calendar.AllDays.SingleOrDefault(i => (DateTime)i == this.Data.DayWithSyncFailure.GetValueOrDefault());
                if (failureDay != null)
                {
                    failureDay.HasNotifiableErrors = true;
                    // The failing day is flagged for notification and also marked dirty even if it
                    // has no pending transaction.
                    failureDay.SetDirty(true);
                }
            }
        }
    }
}
