/*
 * Presents one calendar day as a view over data shared by the parent TimeTrackerCalendarVM. Each
 * data property reads Parent.Data fresh and filters it by AccountDay against Day, so nothing is
 * cached and Parent must be set before any of them is read. Hour totals and Has flags are built
 * from those filtered sets. Sync state combines the Day flags with the schedule row's
 * SyncRequiredRes, and colour, header, message and link state are all derived from it. Confirm,
 * UnConfirm and MarkChanged hand the Day back to the parent, and the parent's refresh requests are
 * re-raised through this object.
 */
using System.Collections.Generic;
using System.Linq;
using Ifs.Uma.Controls.CalendarControl;
using TimeTracker.Data;
using TimeTracker.Localisation;
using Ifs.Uma.Utility;
using System;

namespace TimeTracker.Core
{
    /// <summary>
    /// A view model wrapper for a DayDetail, and other associated transactions
    /// </summary>
    public class DayVM : IDisposable
    {
        /// <summary>
        /// Accesses the parent collection
        /// </summary>
        public TimeTrackerCalendarVM Parent
        {
            get { return _parent; }
            set
            {
                // Unhooks from the old parent before replacing it. Without this, a parent that is
                // swapped out or cleared would still call HandleRefresh, and its event would keep
                // this object reachable.
                if (Parent != null)
                {
                    Parent.OnRequestRefresh -= HandleRefresh;
                }
                _parent = value;
                // Subscribes only when the new value is non-null, so setting null, as Dispose
                // does, leaves the object detached.
                if (Parent != null)
                {
                    Parent.OnRequestRefresh += HandleRefresh;
                }
            }
        }

        /// <summary>
        /// A public delegate field rather than an event. HandleRefresh invokes it with this DayVM
        /// as sender and passes on the parent's event args unchanged.
        /// </summary>
        public EventHandler OnRequestRefresh;

        /// <summary>
        /// Magic number representing Null too complicated to fit an Integer
        /// </summary>
        public const int NO_PROGRESS = int.MinValue;

        /// <summary>
        /// Represents the ugly logic to determine validity of a day
        /// </summary>
        public enum DisplayState
        {
            /// <summary>
            /// If we are outside this period and have no data, show as light lay Off
            /// </summary>
            Off,
            /// <summary>
            /// If we are outside this period but have data, show as light Red
            /// </summary>
            Red,
            /// <summary>
            /// If we are within this period but have no data, show as light Amber
            /// </summary>
            Amber,
            /// <summary>
            /// If we are within this period and have no data, show as light Green
            /// </summary>
            Green
        }

        /// <summary>
        /// The current day this view refers to
        /// </summary>
        public TimeTrackerDay Day { get; set; }

        /// <summary>
        /// String representing the default Organisation
        /// </summary>
        public string DefaultOrgCode { get { return CompanyOrg.First().OrgCode; } }

        /// <summary>
        /// Passed through without a day filter. DefaultOrgCode takes the First entry of this
        /// sequence, so it throws when the sequence is empty.
        /// </summary>
        public IEnumerable<CompanyOrgRow> CompanyOrg { get { return (Parent.Data.CompanyOrg); } }

        public EmployeeRow Employee { get { return (Parent.Data.Employee); } }

        /// <summary>
        /// Everything the logged in employee could do projects with
        /// </summary>
        public IEnumerable<ProjectActivityRow> ProjectActivities { get { return (Parent.Data.ProjectActivities); } }

        /// <summary>
        /// Keeps only wage codes whose WageClass equals that of this day's schedule row. All the
        /// wage code lookup methods below start from this list, so the codes on offer follow the
        /// day's class.
        /// </summary>
        public IEnumerable<WageCodeRow> WageCodes 
        { get { return (Parent.Data.WageCodes.Where(i => i.WageClass == EmpDailyScheduleInfo.WageClass)); } }

        /// <summary>
        /// Returns null rather than an empty sequence when the parent holds no project
        /// transactions, which is why ProjectHours tests for null before summing. A row matches
        /// when its AccountDay equals Day converted by the explicit cast.
        /// </summary>
        public IEnumerable<ProjectTransactionRow> ProjectTransactions
        {
            get
            {
                var x = Parent.Data.ProjectTransactions;
                if (x == null)
                {
                    return null;
                }
                return x.Where(i => i.AccountDay == (DateTime)Day);
            }
        }

        /// <summary>
        /// Single overall header containing all normal/absence time
        /// </summary>
        public TimePersDiaryRow TimePersDiariesTransaction
        {
            get
            {
                var x = Parent.Data.TimePersDiariesTransactions;
                if (x == null)
                {
                    return null;
                }
                // SingleOrDefault allows at most one header per day. No match gives null, and two
                // rows with the same AccountDay throw.
                return x.Where(i => i.AccountDay == (DateTime)Day).SingleOrDefault();
            }
        }

        /// <summary>
        /// Multiple related transactions that are collected into a single group header
        /// </summary>
        public IEnumerable<TimePersDiaryResultRow> TimePersDiariesTransactionResults
        {
            get
            {
                var x = Parent.Data.TimePersDiariesTransactionResults;
                if (x == null)
                {
                    return null;
                }
                return x.Where(i => i.AccountDay == (DateTime)Day);
            }
        }

        /// <summary>
        /// Everything except Absence, including Increment and any groups that PresResults leaves
        /// out. RecordedHours sums this set, and together with AbsenceResults it covers every
        /// result row of the day exactly once.
        /// </summary>
        public IEnumerable<TimePersDiaryResultRow> PresenceResults
        {
            get
            {
                return (TimePersDiariesTransactionResults.Where(i => i.WageGrp != WageGroup.Absence));
            }
        }

        /// <summary>
        /// The narrower presence filter used by PresHours, with three ways for a row to qualify.
        /// First, its group is Normal, Overtime, BalanceAccrual, BalanceWithdrawal or ExtraTime and
        /// its type is Calculated, Generated or Manually. Second, a Normal row also passes with any
        /// type except Balance. Third, the type is Additional and the group is Normal, Overtime,
        /// BalanceAccrual or ExtraTime. In every case WageHours must be above zero, so null or zero
        /// hours drop out. For example, a Normal Balance row of 2 hours is excluded, while an
        /// Overtime Additional row of 1.5 hours is included.
        /// </summary>
        public IEnumerable<TimePersDiaryResultRow> PresResults
        {
            get
            {
                return (TimePersDiariesTransactionResults.Where(i => 

                    // General work time types that count towards presence time
                    (((i.WageGrp == WageGroup.Normal || i.WageGrp == WageGroup.Overtime || i.WageGrp == WageGroup.BalanceAccrual ||
                      i.WageGrp == WageGroup.BalanceWithdrawal || i.WageGrp == WageGroup.ExtraTime) && 
                        (i.TransactionType == TimePersResultType.Calculated || i.TransactionType == TimePersResultType.Generated ||
                         i.TransactionType == TimePersResultType.Manually ||
                     (i.WageGrp == WageGroup.Normal && i.TransactionType != TimePersResultType.Balance))) ||

                     // Special types of additional time that count towards presence time
                     i.TransactionType == TimePersResultType.Additional && (
                         i.WageGrp == WageGroup.Normal || i.WageGrp == WageGroup.Overtime || 
                         i.WageGrp == WageGroup.BalanceAccrual || i.WageGrp == WageGroup.ExtraTime
                    )) &&

                    // All of the entries but exclude items with zero hours
                    i.WageHours > 0d));
            }
        }

        public IEnumerable<TimePersDiaryResultRow> AbsenceResults
        {
            get
            {
                return (TimePersDiariesTransactionResults.Where(i => i.WageGrp == WageGroup.Absence));
            }
        }

        public IEnumerable<WorkOrderCodingRow> WorkOrderCodings
        {
            get
            {
                var x = Parent.Data.WorkOrderCodings;
                if (x == null)
                {
                    return null;
                }
                // Compares date parts only, so a coding stamped at any time of the day counts for
                // it.
                return x.Where(i => i.TransactionDate.Value.Date == Day.Date);
            }
        }

        /// <summary>
        /// All the definition about a start and end and lines in-between
        /// </summary>
        public EmpDailyScheduleInfoRow EmpDailyScheduleInfo
        {
            get
            {
                var x = Parent.Data.EmpDailyScheduleInfo;
                if (x == null)
                {
                    return null;
                }
                // If several schedule rows share the AccountDay, the first in the parent's order
                // wins, whereas the diary header must be unique.
                return x.Where(i => i.AccountDay == (DateTime)Day).FirstOrDefault();
            }
        }

        /// <summary>
        /// Same lookup as EmpDailyScheduleInfo but keyed by DateTime.Today instead of Day, so every
        /// DayVM returns the same row whatever day it shows.
        /// </summary>
        public EmpDailyScheduleInfoRow EmpDailyScheduleInfoToday
        {
            get
            {
                var x = Parent.Data.EmpDailyScheduleInfo;
                if (x == null)
                {
                    return null;
                }
                return x.Where(i => i.AccountDay == DateTime.Today).FirstOrDefault();
            }
        }

        public IEnumerable<HolidayRequestRow> HolidayRequests { get { return (Parent.Data.HolidayRequests); } }

        public IEnumerable<TimeBalanceValueRow> TimeBalanceValues
        { get { var x = Parent.Data.TimeBalanceValues; if (x == null) { return (null); } return (x.Where(i => i.AccountDay == (DateTime)Day)); } }

        /// <summary>
        /// All the recorded clockings that make up a summary group
        /// </summary>
        public IEnumerable<TimePersDiaryClockingRow> TimePersDiaryClockingRows
        {
            get
            {
                var x = Parent.Data.TimePersDiaryClockingRows;
                if (x == null)
                {
                    return null;
                }
                // Sorted by InTime, so OpenDiaryClocking picks the earliest open interval and
                // callers see clockings in time order.
                return x.Where(i => i.AccountDay == (DateTime)Day).OrderBy(i => i.InTime);
            }
        }

        public TimePersDiaryClockingRow OpenDiaryClocking
        {
            get
            {
                var x = TimePersDiaryClockingRows;
                if (x == null)
                {
                    return null;
                }
                // A clocking with no OutDate counts as open; a null result from the day list also
                // gives null here.
                return x.Where(i => i.OutDate == null).FirstOrDefault();
            }
        }

        public TimeRegNotesRow TimeRegNotesRow
        {
            get
            {
                var x = Parent.Data.TimeRegNotesRows;
                if (x == null)
                {
                    return null;
                }
                return x.Where(i => i.AccountDay == (DateTime)Day).FirstOrDefault();
            }
        }

        public IEnumerable<TimrepTransactionRow> TimrepTransactions
        {
            get
            {
                // Same day filter as the other lists, but ordered by RegStamp.
                return 
                    Parent.Data.TimrepTransactions
                    .Where(i => i.AccountDay == (DateTime)Day)
                    .OrderBy(i => i.RegStamp);
            }
        }

        /// <summary>
        /// This and the following lists are returned exactly as the parent holds them, not narrowed
        /// to this day.
        /// </summary>
        public IEnumerable<WorkOrderTaskRow> WorkOrderTaskRows
        {
            get
            {
                return (Parent.Data.WorkOrderTaskRows);
            }
        }

        public IEnumerable<ResourceGroupRow> ResourceGroupRows
        {
            get
            {
                return (Parent.Data.ResourceGroupRows);
            }
        }

        public IEnumerable<WorkOrderRow> WorkOrderRows
        {
            get
            {
                return (Parent.Data.WorkOrderRows);
            }
        }

        public IEnumerable<SalesPartRow> SalesPartRows
        {
            get
            {
                return (Parent.Data.SalesPartRows);
            }
        }

        public IEnumerable<WorkOrderPlanningRow> WorkOrderPlanningRows
        {
            get
            {
                return (Parent.Data.WorkOrderPlanningRows);
            }
        }

        public IEnumerable<WorkOrderTimeTypeRow> WorkOrderTimeTypeRows
        {
            get
            {
                return (Parent.Data.WorkOrderTimeTypeRows);
            }
        }

        public IEnumerable<AbsenceLimitRow> AbsenceLimits
        {
            get
            {
                return (Parent.Data.AbsenceLimits);
            }
        }

        public IEnumerable<AbsenceTypeRow> AbsenceTypes
        {
            get
            {
                return (Parent.Data.AbsenceTypes);
            }
        }

        /// <summary>
        /// A missing schedule row and a null WorkHours both give 0.
        /// </summary>
        public double DailyScheduleHours
        {
            get
            {
                if (EmpDailyScheduleInfo != null)
                    return EmpDailyScheduleInfo.WorkHours ?? 0;
                else
                    return 0;
            }
        }

        public double RecordedHours
        {
            get
            {
                // Sums WageHours, counting null as 0. For example, Normal 7.5 plus Overtime 1 plus
                // Increment 0.5 gives 9.
                if (HasPresenceHours)
                    return PresenceResults.Sum(i => i.WageHours ?? 0);
                else
                    return 0;
            }
        }

        public double PresHours
        {
            get
            {
                // BalanceWithdrawal hours are subtracted rather than added. For example, Normal 8,
                // Overtime 1 and a withdrawal of 2 give 8 + 1 - 2 = 7.
                if (HasPresHours)
                    return PresResults.Sum(i => i.WageGrp != WageGroup.BalanceWithdrawal ? i.WageHours ?? 0 : - (i.WageHours ?? 0));
                else
                    return 0;
            }
        }

        public double AbsenceHours
        {
            get
            {
                if (HasAbsenceHours)
                    return AbsenceResults.Sum(i => i.WageHours ?? 0);
                else
                    return 0;
            }
        }

        public double ProjectHours
        {
            get
            {
                // Sums InternalQuantity, counting null quantities as 0.
                if (ProjectTransactions != null)
                    return ProjectTransactions.Sum(i => i.InternalQuantity ?? 0);
                else
                    return 0;
            }
        }

        public double WorkOrderHours
        {
            get
            {
                // Sums Quantity, counting null as 0, over codings dated on this day.
                if (WorkOrderCodings != null)
                    return (WorkOrderCodings.Where(i => i.TransactionDate.Value.Date == Day.Date).Sum(i => i.Quantity ?? 0));
                else
                    return (0);
            }
        }

        public double PCTotalHours
        {
            get
            {
                // Project and work order hours only. For example, with 8.5 recorded, 2 project, 1
                // work order and 0 absence hours, this gives 3 while TotalHours gives 11.5.
                return (ProjectHours + WorkOrderHours);
            }
        }

        public double TotalHours
        {
            get
            {
                return RecordedHours + ProjectHours + WorkOrderHours + AbsenceHours;
            }
        }

        public TimrepTimeBase TimeReportBase
        {
            get
            {
                // Without both InNormal and OutNormal on the schedule row, the day falls back to
                // ManualClockings. With them, a null TimrepTimeBase becomes the enum's zero value
                // through GetValueOrDefault.
                if (!HasScheduleData)
                    return (TimrepTimeBase.ManualClockings);
                else
                    return (EmpDailyScheduleInfo.TimrepTimeBase.GetValueOrDefault());
            }
        }

        public bool HasDiaryHeader { get { return (TimePersDiariesTransaction != null); } }

        public bool HasDiaryTransactions { get { return (TimePersDiariesTransactionResults.HasAny()); } }

        public bool HasPresenceHours { get { return (PresenceResults.HasAny()); } }

        public bool HasPresHours { get { return (PresResults.HasAny()); } }

        public bool HasAbsenceHours { get { return (AbsenceResults.HasAny()); } }

        public bool HasProjectHours { get { return (ProjectTransactions.HasAny()); } }

        public bool HasWorkOrderHours { get { return (WorkOrderCodings.HasAny()); } }

        public bool HasScheduleData
        {
            get
            {
                if (EmpDailyScheduleInfo != null)
                    return (EmpDailyScheduleInfo.InNormal != null && EmpDailyScheduleInfo.OutNormal != null);
                return (false);
            }
        }

        public bool HasNote { get { return (TimeRegNotesRow != null); } }

        public bool HasClockingRows { get { return (TimePersDiaryClockingRows.HasAny()); } }

        public bool HasOpenDiaryClocking { get { return (OpenDiaryClocking != null); } }

        public bool HasTransactions
        {
            get
            {
                return
                    HasDiaryTransactions ||
                    HasProjectHours ||
                    HasWorkOrderHours ;
            }
        }

        public bool HasTimeBalanceValues { get { return (TimeBalanceValues.HasAny()); } }

        public bool HasPendingResultSync
        {
            get
            {
                // Only the exact uppercase text TRUE counts. Calling Equals on the literal means a
                // null SyncRequiredRes simply gives false.
                return EmpDailyScheduleInfo != null && "TRUE".Equals(EmpDailyScheduleInfo.SyncRequiredRes);
            }
        }

        public bool IsManualResultsBased { get { return (TimeReportBase == TimrepTimeBase.ManualResults); } }

        /// <summary>
        /// Any base other than ManualResults, ManualClockings included, counts as clockings based.
        /// </summary>
        public bool IsClockingsBased { get { return (!IsManualResultsBased); } }

        public IEnumerable<WageGroup> PermittedWageGroups
        {
            get
            {
                // Days based on manual results offer this fixed list of six wage groups; every
                // other day allows every WageGroup value.
                if (IsManualResultsBased)
                    return (new[]
                            {
                                WageGroup.Normal,
                                WageGroup.Overtime,
                                WageGroup.Absence,
                                WageGroup.Increment,
                                WageGroup.BalanceAccrual,
                                WageGroup.BalanceWithdrawal
                            });
                else
                    return (Enum.GetValues(typeof(WageGroup)).Cast<WageGroup>());
            }
        }

        /// <summary>
        /// CanConfirm and CanUnConfirm are exact opposites, so ReverseConfirmation always takes one
        /// of its two branches.
        /// </summary>
        public bool CanConfirm { get { return (!Day.IsConfirmed); } }

        public bool CanUnConfirm { get { return (Day.IsConfirmed); } }

        public bool CanCloseClockingInterval
        {
            get
            {
                // True when any of the day's clockings has no OutTime. CanAddLunchInterval reuses
                // the same test.
                return (TimePersDiaryClockingRows.HasAny(i => i.OutTime == null));
            }
        }

        public bool CanAddLunchInterval
        {
            get
            {
                return (CanCloseClockingInterval);
            }
        }

        public string TimeRegStatusDescription
        {
            get
            {
                // With no diary header, or with a RegStatus not listed below, the result is an
                // empty string; otherwise the status maps to its localised text.
                if (!HasDiaryHeader)
                {
                    return (string.Empty);
                }
                switch (TimePersDiariesTransaction.RegStatus)
                {
                    case TimeRegStatus.Blocked:
                        return (Resources.DayStatusBlocked);
                    case TimeRegStatus.Calculated:
                        return (Resources.DayStatusCalculated);
                    case TimeRegStatus.Closed:
                        return (Resources.DayStatusClosed);
                    case TimeRegStatus.Manually:
                        return (Resources.DayStatusManually);
                    case TimeRegStatus.Open:
                        return (Resources.DayStatusOpen);
                    case TimeRegStatus.Temporary:
                        return (Resources.DayStatusTemporary);
                    case TimeRegStatus.Default:
                        return (Resources.DayStatusDefault);
                }

                return (string.Empty);
            }
        }

        public void ReverseConfirmation()
        {
            if (CanConfirm)
                Confirm();
            else
                UnConfirm();
        }

        public void Confirm()
        {
            // Confirm and UnConfirm wrap the single Day in an array because the parent's methods
            // take a set of days.
            Parent.ConfirmDays(new TimeTrackerDay[] { Day });
        }

        public void UnConfirm()
        {
            Parent.UnConfirmDays(new TimeTrackerDay[] { Day });
        }

        public void MarkChanged()
        {
            // The dirty flag is set before asking the parent to refresh, so the refreshed day
            // already reports SyncState Pending, unless errors take precedence.
            Day.IsDirty = true;
            Parent.RefreshDay(Day);
        }

        /// <summary>
        /// Factory method to create a new view model for a target day of interest
        /// </summary>
        /// <param name="day">The specific day of a month that makes up an actual date</param>
        /// <returns>A new or reusable instance</returns>
        public DayVM NewForDay(CalendarDay day)
        {
            // Builds a new instance on every call, sharing this one's parent. Setting Parent in
            // the initializer subscribes the new instance to the parent's refresh event, so each
            // instance should be disposed when dropped.
            return (new DayVM { Day = (TimeTrackerDay)day, Parent = Parent });
        }

        public IEnumerable<WageCodeRow> GetAllWageCodesInCategories(IEnumerable<WageGroup> categories)
        {
            // Sorts by WageCode, then keeps codes whose DefWageGrp passes IsIn for the given
            // groups. A null DefWageGrp is tested as the enum's zero value.
            return (WageCodes.OrderBy(i => i.WageCode).Where(i => i.DefWageGrp.GetValueOrDefault().IsIn(categories)));
        }

        public IEnumerable<WageCodeRow> GetPermittedWageCodes(IEnumerable<WageGroup> categories)
        {
            // On manual results days, only codes whose AllowManualResults is the string 1 are
            // kept.
            if (IsManualResultsBased)
                return (GetAllWageCodesInCategories(categories).Where(i => i.AllowManualResults == "1"));
            else
                return (GetAllWageCodesInCategories(categories));
        }

        /// <summary>
        /// A class of wage codes valid for a particular group
        /// </summary>
        /// <param name="wageGroup">The wage group to filter by</param>
        /// <returns>All valid entries</returns>
        public IEnumerable<WageCodeRow> GetClockingWageCodes(WageGroup? wageGroup)
        {
            // A null group returns every wage code of the day's class, sorted by code. Otherwise
            // only that group's codes are returned.
            if (wageGroup == null)
                return WageCodes.OrderBy(i => i.WageCode);
            return GetAllWageCodesInCategories(new[] { wageGroup.Value });
        }

        public IEnumerable<WageCodeRow> GetTerminalAbsenceWageCodes()
        {
            // Absence codes that also have a WageTerminalCode.
            return (GetAllWageCodesInCategories(new[] { WageGroup.Absence }).Where(i => i.WageTerminalCode != null));
        }

        public TimeProcStatus GetProcStatusForWageCode(string wageCode)
        {
            // Looks up the code within the day's wage class and maps its ProcStatus letter to a
            // TimeProcStatus. Any letter not listed falls through to IncrementsIncluded.
            switch (WageCodes.Where(i => i.WageCode == wageCode && i.WageClass == EmpDailyScheduleInfo.WageClass).FirstOrDefault().ProcStatus)
            {
                case "B": return (TimeProcStatus.EmergencyService);
                case "I": return (TimeProcStatus.GrossTime);
                case "U": return (TimeProcStatus.IncrementsExcluded);
            }
            return (TimeProcStatus.IncrementsIncluded);
        }

        public SynchronizationState SyncState
        {
            get
            {
                // The checks run in priority order: errors beat unsynced local changes, which beat
                // pending result sync. A day that is both dirty and errored therefore reports
                // Errored.
                if (Day.HasNotifiableErrors)
                    return SynchronizationState.Errored;
                if (Day.IsDirty)
                    return SynchronizationState.Pending;
                if (HasPendingResultSync)
                    return SynchronizationState.PendingResults;
                return SynchronizationState.OK;
            }
        }

        public UmaColor SyncStateColor
        {
            get
            {
                // An OK day gets Transparent, so only days with something to report are tinted.
                switch (SyncState)
                {
                    case SynchronizationState.Pending:
                        return Colors.IfsLightPurple;
                    case SynchronizationState.PendingResults:
                        return Colors.IfsWarnOrange;
                    case SynchronizationState.Errored:
                        return Colors.IfsRed;
                    default:
                        return Colors.Transparent;
                }
            }
        }

        public string SyncMessageHeader
        {
            get
            {
                switch (SyncState)
                {
                    case SynchronizationState.Pending:
                        return Resources.SyncPending;
                    case SynchronizationState.PendingResults:
                        return Resources.SyncPendingResults;
                    case SynchronizationState.Errored:
                        return Resources.SyncPopupHeader;
                    default:
                        return string.Empty;
                }
            }
        }

        public string SyncMessage
        {
            get
            {
                switch (SyncState)
                {
                    case SynchronizationState.Pending:
                        return Resources.SyncPendingExplanation;
                    case SynchronizationState.PendingResults:
                        return Resources.SyncPendingResultsExplanation;
                    case SynchronizationState.Errored:
                        // When no SyncFailedRow is set, the message is the failed transaction's
                        // text alone, with null becoming an empty string. Otherwise it is that
                        // row's AccountDay in the long date format ({0:D}), a blank line, and the
                        // text.
                        return Parent.Data.SyncFailedRow == null
                                ? Parent.Data.FailedTransaction.ErrorMessage ?? ""
                                : string.Format("{0:D}\r\n\r\n{1}", Parent.Data.SyncFailedRow.AccountDay, Parent.Data.FailedTransaction.ErrorMessage);
                    default:
                        return string.Empty;
                }
            }
        }

        public bool IsSyncMonitorLinkEnabled
        {
            get
            {
                // The sync monitor link is offered for Pending and Errored days, but not for
                // PendingResults or OK.
                switch (SyncState)
                {
                    case SynchronizationState.Pending:
                        return true;
                    case SynchronizationState.PendingResults:
                        return false;
                    case SynchronizationState.Errored:
                        return true;
                    default:
                        return false;
                }
            }
        }

        private void HandleRefresh(object sender, EventArgs e)
        {
            // With no listener attached, the parent's refresh request is dropped silently.
            if (OnRequestRefresh != null)
            {
                OnRequestRefresh(this, e);
            }
        }

        private TimeTrackerCalendarVM _parent;

        public void Dispose()
        {
            // Setting Parent to null goes through the setter, which detaches HandleRefresh from
            // the old parent's event. After this, the data properties must not be read, since each
            // one dereferences Parent.
            Parent = null;
        }
    }
}
