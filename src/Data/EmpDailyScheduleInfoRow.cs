/*
 * Holds a schedule entry for a calendar date as a table row that implements IEditableData with a
 * sync state and transition row. Every column property pairs with a private field named in its
 * Column Storage string, and its setter calls SetProperty only when the new value differs from the
 * stored one. AccountDay is the only computed member and derives the day from CalDate. SyncState
 * and SyncRow are plain auto-properties outside that pattern.
 */
using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;
using System;

namespace TimeTracker.Data
{
    /// <summary>
    /// The unique index covers CalDate alone, not EmpNo or CompanyId, so the table holds at most
    /// one row per exact CalDate value; two rows on the same day with different times of day would
    /// both be allowed.
    /// </summary>
    [Table]
    [Index(Name = "ix_emp_daily_schedule_info", Columns = "CalDate", Unique = true)]
    public class EmpDailyScheduleInfoRow : RowBase, IEditableData
    {
        /// <summary>
        /// Drops the time part of CalDate: a CalDate of 17:45 on a day yields that same day at
        /// 00:00. It has no Column attribute and is computed on each read.
        /// </summary>
        public DateTime AccountDay
        {
            get { return CalDate.Date; }
        }


        #region Fields

        /// <summary>
        /// Backing fields for the columns below; each name must stay equal to the Storage string on
        /// its property's Column attribute.
        /// </summary>
        DateTime _calDate;
        string _companyId;
        string _daySchedCode;
        string _daySchedCodeDesc;
        string _dayType;
        string _dayTypeColor;
        string _dayTypeUsed;
        string _devCycleDayType;
        string _devDayType;
        string _empNo;
        /// <summary>
        /// The four normal in and out times, the validity range and WorkHours are nullable and may
        /// be null, unlike CalDate, which is a plain DateTime.
        /// </summary>
        DateTime? _inLunchNormal;
        DateTime? _inNormal;
        string _orgCode;
        DateTime? _outLunchNormal;
        DateTime? _outNormal;
        string _subDayType;
        string _syncRequiredRes;
        /// <summary>
        /// This nullable enum and the string _timrepTimeBaseDb are separate stored values, and
        /// nothing in this class keeps them in step.
        /// </summary>
        TimrepTimeBase? _timrepTimeBase;
        string _timrepTimeBaseDb;
        DateTime? _validFrom;
        DateTime? _validTo;
        string _wageClass;
        string _wageClassName;
        double? _workHours;
        
        #endregion Fields

        /// <summary>
        /// Leaves every field at its default: CalDate at DateTime.MinValue, and strings and
        /// nullables at null.
        /// </summary>
        public EmpDailyScheduleInfoRow()
        { }

        #region Properties

        /// <summary>
        /// Storage names the backing field _calDate, and the last SetProperty argument repeats the
        /// property name; both strings must follow any rename.
        /// </summary>
        [Column(Storage = "_calDate")]
        public DateTime CalDate
        {
            get { return _calDate; }
            // The check before SetProperty means assigning the current value does nothing; for
            // strings the comparison is by contents, so assigning an equal but separate string is
            // also skipped.
            set { if (_calDate != value) { SetProperty<DateTime>(ref _calDate, value, "CalDate"); } }
        }
        [Column(Storage = "_companyId")]
        public string CompanyId
        {
            get { return _companyId; }
            set { if (_companyId != value) { SetProperty<string>(ref _companyId, value, "CompanyId"); } }
        }
        [Column(Storage = "_daySchedCode")]
        public string DaySchedCode
        {
            get { return _daySchedCode; }
            set { if (_daySchedCode != value) { SetProperty<string>(ref _daySchedCode, value, "DaySchedCode"); } }
        }
        [Column(Storage = "_daySchedCodeDesc")]
        public string DaySchedCodeDesc
        {
            get { return _daySchedCodeDesc; }
            set { if (_daySchedCodeDesc != value) { SetProperty<string>(ref _daySchedCodeDesc, value, "DaySchedCodeDesc"); } }
        }
        [Column(Storage = "_dayType")]
        public string DayType
        {
            get { return _dayType; }
            set { if (_dayType != value) { SetProperty<string>(ref _dayType, value, "DayType"); } }
        }
        [Column(Storage = "_dayTypeColor")]
        public string DayTypeColor
        {
            get { return _dayTypeColor; }
            set { if (_dayTypeColor != value) { SetProperty<string>(ref _dayTypeColor, value, "DayTypeColor"); } }
        }
        [Column(Storage = "_dayTypeUsed")]
        public string DayTypeUsed
        {
            get { return _dayTypeUsed; }
            set { if (_dayTypeUsed != value) { SetProperty<string>(ref _dayTypeUsed, value, "DayTypeUsed"); } }
        }
        [Column(Storage = "_devCycleDayType")]
        public string DevCycleDayType
        {
            get { return _devCycleDayType; }
            set { if (_devCycleDayType != value) { SetProperty<string>(ref _devCycleDayType, value, "DevCycleDayType"); } }
        }
        [Column(Storage = "_devDayType")]
        public string DevDayType
        {
            get { return _devDayType; }
            set { if (_devDayType != value) { SetProperty<string>(ref _devDayType, value, "DevDayType"); } }
        }
        [Column(Storage = "_empNo")]
        public string EmpNo
        {
            get { return _empNo; }
            set { if (_empNo != value) { SetProperty<string>(ref _empNo, value, "EmpNo"); } }
        }
        [Column(Storage = "_inLunchNormal")]
        public DateTime? InLunchNormal
        {
            get { return _inLunchNormal; }
            // Lifted comparison on DateTime?: null against null counts as equal and skips
            // SetProperty, while null to a value or a value to null calls it.
            set { if (_inLunchNormal != value) { SetProperty<DateTime?>(ref _inLunchNormal, value, "InLunchNormal"); } }
        }
        [Column(Storage = "_inNormal")]
        public DateTime? InNormal
        {
            get { return _inNormal; }
            set { if (_inNormal != value) { SetProperty<DateTime?>(ref _inNormal, value, "InNormal"); } }
        }
        [Column(Storage = "_orgCode")]
        public string OrgCode
        {
            get { return _orgCode; }
            set { if (_orgCode != value) { SetProperty<string>(ref _orgCode, value, "OrgCode"); } }
        }
        [Column(Storage = "_outLunchNormal")]
        public DateTime? OutLunchNormal
        {
            get { return _outLunchNormal; }
            set { if (_outLunchNormal != value) { SetProperty<DateTime?>(ref _outLunchNormal, value, "OutLunchNormal"); } }
        }
        [Column(Storage = "_outNormal")]
        public DateTime? OutNormal
        {
            get { return _outNormal; }
            set { if (_outNormal != value) { SetProperty<DateTime?>(ref _outNormal, value, "OutNormal"); } }
        }
        [Column(Storage = "_subDayType")]
        public string SubDayType
        {
            get { return _subDayType; }
            set { if (_subDayType != value) { SetProperty<string>(ref _subDayType, value, "SubDayType"); } }
        }
        [Column(Storage = "_syncRequiredRes")]
        public string SyncRequiredRes
        {
            get { return _syncRequiredRes; }
            set { if (_syncRequiredRes != value) { SetProperty<string>(ref _syncRequiredRes, value, "SyncRequiredRes"); } }
        }
        [Column(Storage = "_timrepTimeBase")]
        public TimrepTimeBase? TimrepTimeBase
        {
            get { return _timrepTimeBase; }
            // The nullable enum compares by underlying value, with null handled as for the date
            // fields.
            set { if (_timrepTimeBase != value) { SetProperty<TimrepTimeBase?>(ref _timrepTimeBase, value, "TimrepTimeBase"); } }
        }
        [Column(Storage = "_timrepTimeBaseDb")]
        public string TimrepTimeBaseDb
        {
            get { return _timrepTimeBaseDb; }
            set { if (_timrepTimeBaseDb != value) { SetProperty<string>(ref _timrepTimeBaseDb, value, "TimrepTimeBaseDb"); } }
        }
        [Column(Storage = "_validFrom")]
        public DateTime? ValidFrom
        {
            get { return _validFrom; }
            set { if (_validFrom != value) { SetProperty<DateTime?>(ref _validFrom, value, "ValidFrom"); } }
        }
        [Column(Storage = "_validTo")]
        public DateTime? ValidTo
        {
            get { return _validTo; }
            set { if (_validTo != value) { SetProperty<DateTime?>(ref _validTo, value, "ValidTo"); } }
        }
        [Column(Storage = "_wageClass")]
        public string WageClass
        {
            get { return _wageClass; }
            set { if (_wageClass != value) { SetProperty<string>(ref _wageClass, value, "WageClass"); } }
        }
        [Column(Storage = "_wageClassName")]
        public string WageClassName
        {
            get { return _wageClassName; }
            set { if (_wageClassName != value) { SetProperty<string>(ref _wageClassName, value, "WageClassName"); } }
        }
        [Column(Storage = "_workHours")]
        public double? WorkHours
        {
            get { return _workHours; }
            // double? compares exactly, so 7.5 replacing 7.5 is skipped, but any difference,
            // however small, goes through SetProperty.
            set { if (_workHours != value) { SetProperty<double?>(ref _workHours, value, "WorkHours"); } }
        }
        #endregion Properties

        #region IEditableData Members

        /// <summary>
        /// Set directly, without the change check or SetProperty used by the columns above, and
        /// with no Column attribute.
        /// </summary>
        public Core.SynchronizationState SyncState { get; set; }
        public TransitionRow SyncRow { get; set; }

        #endregion IEditableData Members
    }
}
