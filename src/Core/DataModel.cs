/*
 * Loads time-tracking rows through an IDataHandler into typed collections and one combined AllData
 * list, then overlays each row's synchronisation state from the failed and pending transitions.
 * Refresh reads the transitions first, sets the failure and pending flags, and reloads rows unless
 * a failure exists while data is already loaded. It then rebuilds AllData, applies value fixes and
 * marks the rows. RefreshSyncData only re-reads transitions and re-marks the cached rows. Rows are
 * matched to transitions by RowId plus a row type resolved from the transition's server table
 * name, and DeletedRows keeps removed rows so a failure on one can still be shown.
 */
using Ifs.Uma.Controls.CalendarControl;
using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Database;
using Ifs.Uma.Framework;
using Ifs.Uma.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;

namespace TimeTracker.Core
{
    public class DataModel
    {
        /// <summary>
        /// Resolved once in Initialize and used by GetTableType, so the constructor must set it
        /// before any sync marking runs.
        /// </summary>
        private IMetaModel _metaModel;

        /// <summary>
        /// Guards the flag, rebuild and marking steps so Refresh and RefreshSyncData cannot change
        /// AllData and the markers at the same time; the awaited loads run outside it, since a lock
        /// body cannot await.
        /// </summary>
        private object _lockObject = new object();

        public DataModel(IDataHandler dataHandler)
        {
            DataHandler = dataHandler;
            Initialize();
        }

        private IDataHandler DataHandler { get; set; }
 
        /// <summary>
        /// The failed transition read by GetSyncData, or null when nothing has failed.
        /// </summary>
        internal TransitionRow FailedTransaction { get; set; }

        internal IEnumerable<TransitionRow> PendingTransactions { get; set; }

        /// <summary>
        /// Filled through AddDeletedRow and emptied by UpdateSyncData once nothing is failed or
        /// pending.
        /// </summary>
        internal List<RowBase> DeletedRows { get; set; } = new List<RowBase>();

        public bool HasData
        {
            get
            {
                // True only after GetAllData has loaded an employee row.
                return Employee != null;
            }
        }

        /// <summary>
        /// Assigned only by MakeAllData, which replaces the whole list on each rebuild.
        /// </summary>
        public List<RowBase> AllData { get; private set; }

        internal bool HasSyncFailure { get; private set; }

        internal bool HasPendingSyncTransactions { get; private set; }

        internal bool HasOrphanSyncFailure
        {
            get
            {
                if (!HasSyncFailure)
                    return false;

                // True when a failure is recorded but no row in AllData carries Errored, for
                // example when the failed row sits in DeletedRows or its table name resolves to no
                // row type.
                return AllData.OfType<IEditableData>().Any(i => i.SyncState == SynchronizationState.Errored) == false;
            }
        }

        public bool HasOrphanPendingTransactions
        {
            get
            {
                if (!HasPendingSyncTransactions)
                    return false;

                // Same test as HasOrphanSyncFailure, applied to pending transitions and Pending
                // rows.
                return AllData.OfType<IEditableData>().Any(i => i.SyncState == SynchronizationState.Pending) == false;
            }
        }

        internal bool HasPendingResultSync
        {
            get
            {
                // Compares against the exact upper-case string "TRUE", so "true" does not count.
                return EmpDailyScheduleInfo.HasAny(i => i.SyncRequiredRes == "TRUE");
            }
        }

        public DateTime? DayWithSyncFailure
        {
            get
            {
                if (!HasSyncFailure)
                    return null;

                // MarkSyncErrorTransactions marks at most one row, searching DeletedRows only when
                // AllData had no match, so each SingleOrDefault finds at most one row; the day
                // comes from AllData first, otherwise from DeletedRows.
                return AllData.OfType<IEditableData>().SingleOrDefault(i => i.SyncState == SynchronizationState.Errored)?.AccountDay
                       ?? DeletedRows.OfType<IEditableData>().SingleOrDefault(i => i.SyncState == SynchronizationState.Errored)?.AccountDay;
            }
        }

        public IEnumerable<DateTime> DaysWithPendingTransactions
        {
            get
            {
                // Each pending day is returned once, in ascending order.
                return AllData.OfType<IEditableData>().Where(i => i.SyncState == SynchronizationState.Pending).Select(i => i.AccountDay).Distinct().OrderBy(i => i);
            }
        }

        public IEnumerable<ProjectActivityRow> ProjectActivities { get; private set; }

        public IEnumerable<ProjectTransactionRow> ProjectTransactions { get; private set; }

        public IEnumerable<TimePersDiaryRow> TimePersDiariesTransactions { get; private set; }

        public IEnumerable<TimePersDiaryResultRow> TimePersDiariesTransactionResults { get; private set; }

        public IEnumerable<WorkOrderCodingRow> WorkOrderCodings { get; private set; }

        public IEnumerable<CompanyOrgRow> CompanyOrg { get; private set; }

        public IEnumerable<EmpDailyScheduleInfoRow> EmpDailyScheduleInfo { get; private set; }

        public EmployeeRow Employee { get; private set; }

        public IEnumerable<HolidayRequestRow> HolidayRequests { get; private set; }

        public IEnumerable<TimeBalanceValueRow> TimeBalanceValues { get; private set; }

        public IEnumerable<TimePersDiaryClockingRow> TimePersDiaryClockingRows { get; private set; }

        public IEnumerable<TimeRegNotesRow> TimeRegNotesRows { get; private set; }

        public IEnumerable<WageCodeRow> WageCodes { get; private set; }

        public IEnumerable<TimrepTransactionRow> TimrepTransactions { get; private set; }

        public IEnumerable<WorkOrderTaskRow> WorkOrderTaskRows { get; private set; }

        public IEnumerable<ResourceGroupRow> ResourceGroupRows { get; private set; }
 
        public IEnumerable<SalesPartRow> SalesPartRows { get; private set; }
 
        public IEnumerable<WorkOrderRow> WorkOrderRows { get; private set; }
 
        public IEnumerable<WorkOrderPlanningRow> WorkOrderPlanningRows { get; private set; }
 
        public IEnumerable<WorkOrderTimeTypeRow> WorkOrderTimeTypeRows { get; private set; }
 
        public IEnumerable<AbsenceLimitRow> AbsenceLimits { get; private set; }
 
        public IEnumerable<AbsenceTypeRow> AbsenceTypes { get; private set; }

        internal bool IsSyncFailedRecordType<T>(T tableRow) where T : IEditableData
        {
            if (FailedTransaction == null)
                return false;

            // GetTableType returns null for the diary confirm and unconfirm transitions, so no row
            // matches those.
            return tableRow.GetType() == GetTableType(FailedTransaction.TableName);
        }

        internal Type SyncFailedRecordType
        {
            get
            {
                return FailedTransaction != null ? GetTableType(FailedTransaction.TableName) : null;
            }
        }

        internal IEditableData SyncFailedRow
        {
            get
            {
                // Unlike DayWithSyncFailure, searches AllData only and takes the first Errored
                // row.
                return AllData.OfType<IEditableData>().FirstOrDefault(i => i.SyncState == SynchronizationState.Errored);
            }
        }

        public T GetTransitionRecord<T>(TransitionData transition) where T : RowBase, IEditableData
        {
            // Matches on RowId only, among rows of type T.
            return AllData.OfType<T>().FirstOrDefault(i => i.RowId == transition.TransitionRow.ModifiedRowId);
        }

        public void RemoveFromAllData<T>(T row) where T : RowBase
        {
            // Only AllData changes; the typed collections still hold the row, and the next
            // MakeAllData builds AllData again from them.
            AllData.Remove(row);
        }

        public void AddDeletedRow(RowBase row)
        {
            DeletedRows.Add(row);
        }

        public async Task Refresh()
        {
            // Transitions are read first because HasSyncFailure, set just below, decides whether
            // rows are reloaded.
            await GetSyncData();

            lock (_lockObject)
            {
                DetermineSyncState();
            }

            // There is no point in re-fetching if we are awaiting clearing transactions, since the sync
            // engine will not be updating any time Datamodel rows.

            if (!AllData.HasAny())
            {
                // Nothing has been loaded yet, so rows are fetched even when a failure exists.
                await GetAllData();
            }
            else if (!HasSyncFailure)
            {
                // With a failure and data already loaded, neither branch runs, and the cached
                // collections are rebuilt and re-marked as they are.
                await GetAllData();
            }

            lock (_lockObject)
            {
                // AllData must be rebuilt before UpdateSyncData, which marks rows found in it;
                // ApplyDataFixes edits the row objects held by the typed collections.
                MakeAllData();

                ApplyDataFixes();

                UpdateSyncData();
            }
        }

        public async Task RefreshSyncData()
        {
            await GetSyncData();

            lock (_lockObject)
            {
                DetermineSyncState();

                UpdateSyncData();
            }
        }

        public void DetermineSyncState()
        {
            HasSyncFailure = FailedTransaction != null;
            // Relies on GetSyncData having assigned PendingTransactions.
            HasPendingSyncTransactions = PendingTransactions.HasAny();
        }

        /// <summary>
        /// This operation updates the sync data in the lists of known objects. Because we are chaching
        /// the lists, rather than reloading them from the database, we must do this all the time, even
        /// where no changes are taking place to the SyncState data in the database.
        /// </summary>
        public void UpdateSyncData()
        {
            // Ensure we are in the default SyncData state to start off with
            UnsetSyncMarkers();

            // Locate the specific record type, identified in the transaction, and mark that record as
            // having a synchronisation error state.
            MarkSyncErrorTransactions();

            // For pending records provide an entry where we can.
            MarkSyncPendingTransactions();

            // Once nothing is failed or pending, the deleted rows are no longer needed.
            if (!HasSyncFailure && !HasPendingSyncTransactions)
            {
                // Emptied only when both flags are clear, so a deleted row that failed stays
                // available to DayWithSyncFailure.
                DeletedRows.Clear();
            }
        }

        /// <summary>
        /// Create the default sync state, which is to say no sync activity at all.
        /// </summary>
        private void UnsetSyncMarkers()
        {
            UnsetSyncMarkersInDataset(AllData);
            UnsetSyncMarkersInDataset(DeletedRows);
        }

        /// <summary>
        /// Lookup for a specific dataset all rows with a sync state, and clear those values. 
        /// </summary>
        private void UnsetSyncMarkersInDataset(IEnumerable<RowBase> dataSet)
        {
            // Every row not already OK goes back to OK with no transition attached, so marks from
            // an earlier pass do not linger.
            var markedRows = dataSet.OfType<IEditableData>().Where(i => i.SyncState != SynchronizationState.OK);
            foreach (var item in markedRows)
            {
                item.SyncState = SynchronizationState.OK;
                item.SyncRow = null;
            }
        }

        /// <summary>
        /// Locate the specific record type, identified in the transaction, and mark that record as
        /// having a synchronisation error state.
        /// </summary>
        private void MarkSyncErrorTransactions()
        {
            if (!HasSyncFailure)
                return;

            // DeletedRows is searched only when no row in AllData matched the failed transition.
            if (!MarkSyncErrorDataSet(AllData))
            {
                // This deleted record caused the error, its too late to revert
                // put it in the list of deleted records
                MarkSyncErrorDataSet(DeletedRows);
            }
        }

        private bool MarkSyncErrorDataSet(IEnumerable<RowBase> dataSet)
        {
            // A row matches when both RowId and resolved row type agree; Cast throws if the
            // matched row does not implement IEditableData.
            var errorData = dataSet.Where(i => i.RowId == FailedTransaction.ModifiedRowId && i.GetType() == GetTableType(FailedTransaction.TableName))
                                   .Cast<IEditableData>()
                                   .SingleOrDefault();

            if (errorData != null)
            {
                errorData.SyncState = SynchronizationState.Errored;
                errorData.SyncRow = FailedTransaction;

                return true;
            }

            return false;
        }

        /// <summary>
        /// For pending records provide an entry where we can.
        /// </summary>
        private void MarkSyncPendingTransactions()
        {
            // For pending records provide an entry where we can.
            if (HasPendingSyncTransactions)
            {
                foreach (var pending in PendingTransactions)
                {
                    // Only AllData is searched, so a pending transition for a deleted row leaves
                    // no marker.
                    var editData = AllData.Where(i => i.RowId == pending.ModifiedRowId && i.GetType() == GetTableType(pending.TableName))
                                          .Cast<IEditableData>()
                                          .SingleOrDefault();

                    if (editData != null)
                    {
                        editData.SyncState = SynchronizationState.Pending;
                        editData.SyncRow = pending;
                    }
                }
            }
        }

        private async Task GetSyncData()
        {
            // Both values are replaced on every call, including when the handler reports nothing.
            FailedTransaction = await DataHandler.GetFailedTransactionAsync();
            PendingTransactions = await DataHandler.GetPendingTransactionsAsync();
        }

        private async Task GetAllData()
        {
            // Each collection is replaced by its own sequential await; if a call throws,
            // collections assigned before it already hold the new data.
            ProjectActivities = await DataHandler.GetProjectActivityAsync();
            ProjectTransactions = await DataHandler.GetProjectTransactionsAsync();
            TimePersDiariesTransactions = await DataHandler.GetTimePersDiariesAsync();
            TimePersDiariesTransactionResults = await DataHandler.GetTimePersDiaryResultsAsync();
            WorkOrderCodings = await DataHandler.GetWorkOrderCodingsAsync();
            CompanyOrg = await DataHandler.GetCompanyOrgsAsync();
            EmpDailyScheduleInfo = await DataHandler.GetEmployeeDailyScheduleInfoAsync();
            Employee = await DataHandler.GetEmployeeAsync();
            HolidayRequests = await DataHandler.GetHolidayRequestsAsync();
            TimeBalanceValues = await DataHandler.GetTimeBalanceValuesAsync();
            TimePersDiaryClockingRows = await DataHandler.GetTimePersDiaryClockingsAsync();
            WageCodes = await DataHandler.GetWageCodesAsync();
            TimeRegNotesRows = await DataHandler.GetTimeRegNotesRowAsync();
            TimrepTransactions = await DataHandler.GetTimrepTransactionsAsync();
            WorkOrderTaskRows = await DataHandler.GetWorkOrderTaskRowsAsync();
            ResourceGroupRows = await DataHandler.GetResourceGroupRowsAsync();
            WorkOrderPlanningRows = await DataHandler.GetWorkOrderPlanningRowsAsync();
            WorkOrderTimeTypeRows = await DataHandler.GetWorkOrderTimeTypeRowsAsync();
            SalesPartRows = await DataHandler.GetSalesPartNoRowsAsync();
            WorkOrderRows = await DataHandler.GetWorkOrderRowsAsync();
            AbsenceLimits = await DataHandler.GetAbsenceLimitsAsync();
            AbsenceTypes = await DataHandler.GetAbsenceTypesAsync();
        }

        private void MakeAllData()
        {
            var allData = new List<RowBase>();

            // AbsenceLimits and AbsenceTypes are loaded but not added here, so they never receive
            // sync markers.
            allData.AddRange(ProjectActivities);
            allData.AddRange(ProjectTransactions);
            allData.AddRange(TimePersDiariesTransactions);
            allData.AddRange(TimePersDiariesTransactionResults);
            allData.AddRange(WorkOrderCodings);
            allData.AddRange(CompanyOrg);
            allData.AddRange(EmpDailyScheduleInfo);
            // Employee is added as a single row rather than a range.
            allData.Add(Employee);
            allData.AddRange(HolidayRequests);
            allData.AddRange(TimeBalanceValues);
            allData.AddRange(WageCodes);
            allData.AddRange(TimeRegNotesRows);
            allData.AddRange(TimrepTransactions);
            allData.AddRange(ResourceGroupRows);
            allData.AddRange(WorkOrderPlanningRows);
            allData.AddRange(WorkOrderTimeTypeRows);
            allData.AddRange(WorkOrderTaskRows);
            allData.AddRange(SalesPartRows);
            allData.AddRange(WorkOrderRows);

            allData.AddRange(TimePersDiaryClockingRows);

            AllData = allData;
        }

        private void ApplyDataFixes()
        {
            // Set the normalised time base attribute
            foreach (var daySchedule in EmpDailyScheduleInfo)
            {
                // A null stored value maps to ManualClockings; otherwise the stored number is
                // shifted down by one, so "2" becomes 1 and parses to the enum value 1, and a
                // non-numeric value throws.
                daySchedule.TimrepTimeBase = daySchedule.TimrepTimeBaseDb == null
                        ? TimrepTimeBase.ManualClockings
                        : (TimrepTimeBase)Enum.Parse(typeof(TimrepTimeBase), (int.Parse(daySchedule.TimrepTimeBaseDb) - 1).ToString());
            }

            // Activities are numbered 0, 1, 2 in enumeration order, and they are numbered again on
            // every Refresh.
            var key = 0;
            foreach (var item in ProjectActivities)
            {
                item.ActivityLinkPseudoId = key++;
            }

            foreach (var item in ProjectTransactions)
            {
                // A transaction takes the id of the first activity matching project, sub-project,
                // description and report cost code; one with no match keeps its previous value.
                var matchingActivity = ProjectActivities.FirstOrDefault(i => i.ProjectId == item.ProjectId
                                                              && i.SubProjectId == item.SubProjectId
                                                              && i.Description == item.ActivityDesc
                                                              && i.ReportCostCode == item.ReportCostCode);
                if (matchingActivity != null)
                {
                    item.ActivityLinkPseudoId = matchingActivity.ActivityLinkPseudoId;
                }
            }
        }

        private Type GetTableType(string name)
        {
            // These two transition names have no row table, so they resolve to no type.
            if (name == "ConfirmDiaryDay" || name == "UnConfirmDiaryDay")
            {
                return null;
            }

            return _metaModel.GetTableFromServerName(name).RowType;
        }

        private void Initialize()
        {
            // Requires an IDataContextProvider to be registered with Resolver before a DataModel
            // is constructed.
            _metaModel = Resolver.Resolve<IDataContextProvider>().GetMetaModel();
        }
    }
}
