/*
 * Records one clock-in and optional clock-out for an employee on an account date as a table row.
 * It is declared unique over AccountDate, CompanyId, EmpNo, InStamp and ProcStatus. InStamp is
 * required by its type, while OutStamp, OutDate and OutTime are nullable, so a row can hold only
 * its in side. Setters hand changed values to the inherited SetProperty. Equals compares the same
 * five key parts but uses the day of AccountDate instead of its full value, and SyncState and
 * SyncRow carry synchronisation data outside the columns.
 */
using System;

using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;

using TimeTracker.Core;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_time_pers_diary_clocking", Columns = "AccountDate, CompanyId, EmpNo, InStamp, ProcStatus", Unique = true)]
    public class TimePersDiaryClockingRow : RowBase, IEquatable<TimePersDiaryClockingRow>, IEditableData
	{
		/// <summary>
		/// Used by Equals below, which makes equality ignore the time of day in AccountDate.
		/// </summary>
		public DateTime AccountDay => AccountDate.Date;

		private DateTime _accountDate;

        [Column(Storage = "_accountDate")]
        public DateTime AccountDate
        {
            get { return _accountDate; }
            set 
            {
                if (_accountDate != value)
                    SetProperty(ref _accountDate, value);
            }
        }

        private string _companyId;

        [Column(Storage = "_companyId", Mandatory = true)]
        public string CompanyId
        {
            get { return _companyId; }
            set 
            {
                if (_companyId != value)
                    SetProperty(ref _companyId, value);
            }
        }

        private string _empNo;

        [Column(Storage = "_empNo", Mandatory = true)]
        public string EmpNo
        {
            get { return _empNo; }
            set 
            {
                if (_empNo != value)
                    SetProperty(ref _empNo, value);
            }
        }

        private DateTime? _inDate;

        [Column(Storage = "_inDate")]
        public DateTime? InDate
        {
            get { return _inDate; }
            set 
            {
                if (_inDate != value)
                    SetProperty(ref _inDate, value);
            }
        }

        /// <summary>
        /// Nullable enum: the != check between null and a value reaches SetProperty, while null
        /// against null does not.
        /// </summary>
        private TimePersClass? _inPersClass;

        [Column(Storage = "_inPersClass")]
        public TimePersClass? InPersClass
        {
            get { return _inPersClass; }
            set 
            {
                if (_inPersClass != value)
                    SetProperty(ref _inPersClass, value);
            }
        }

        /// <summary>
        /// Non-nullable and part of the unique key, so every row has an in stamp; unassigned it is
        /// DateTime.MinValue.
        /// </summary>
        private DateTime _inStamp;

        [Column(Storage = "_inStamp")]
        public DateTime InStamp
        {
            get { return _inStamp; }
            set 
            {
                if (_inStamp != value)
                    SetProperty(ref _inStamp, value);
            }
        }

        private DateTime? _inTime;

        [Column(Storage = "_inTime")]
        public DateTime? InTime
        {
            get { return _inTime; }
            set 
            {
                if (_inTime != value)
                    SetProperty(ref _inTime, value);
            }
        }

        private string _orgCode;

        [Column(Storage = "_orgCode")]
        public string OrgCode
        {
            get { return _orgCode; }
            set 
            {
                if (_orgCode != value)
                    SetProperty(ref _orgCode, value);
            }
        }

        private DateTime? _outDate;

        [Column(Storage = "_outDate")]
        public DateTime? OutDate
        {
            get { return _outDate; }
            set 
            {
                if (_outDate != value)
                    SetProperty(ref _outDate, value);
            }
        }

        private TimePersClass? _outPersClass;

        [Column(Storage = "_outPersClass")]
        public TimePersClass? OutPersClass
        {
            get { return _outPersClass; }
            set 
            {
                if (_outPersClass != value)
                    SetProperty(ref _outPersClass, value);
            }
        }

        /// <summary>
        /// Nullable, unlike InStamp, so a row can hold no out stamp at all.
        /// </summary>
        private DateTime? _outStamp;

        [Column(Storage = "_outStamp")]
        public DateTime? OutStamp
        {
            get { return _outStamp; }
            set 
            {
                if (_outStamp != value)
                    SetProperty(ref _outStamp, value);
            }
        }

        private DateTime? _outTime;

        [Column(Storage = "_outTime")]
        public DateTime? OutTime
        {
            get { return _outTime; }
            set 
            {
                if (_outTime != value)
                    SetProperty(ref _outTime, value);
            }
        }

        /// <summary>
        /// Non-nullable enum in the unique key, so a new row holds the enum's default value here
        /// until it is set.
        /// </summary>
        private TimeProcStatus _procStatus;

        [Column(Storage = "_procStatus")]
        public TimeProcStatus ProcStatus
        {
            get { return _procStatus; }
            set 
            {
                if (_procStatus != value)
                    SetProperty(ref _procStatus, value);
            }
        }

        private string _wageCode;

        [Column(Storage = "_wageCode")]
        public string WageCode
        {
            get { return _wageCode; }
            set 
            {
                if (_wageCode != value)
                    SetProperty(ref _wageCode, value);
            }
        }

		/// <summary>
		/// Returns false for null, then checks each key part in turn and stops at the first
		/// mismatch. Strings use ordinal, case-sensitive ==, and two null CompanyIds count as
		/// equal. Example: two rows whose AccountDate is 08:00 and 17:00 on the same day, with
		/// equal company, employee, InStamp and ProcStatus, are equal here.
		/// </summary>
		public bool Equals(TimePersDiaryClockingRow other)
		{
			return other != null 
				&& this.AccountDay == other.AccountDay 
				&& this.CompanyId == other.CompanyId 
				&& this.EmpNo == other.EmpNo 
				&& this.InStamp == other.InStamp 
				&& this.ProcStatus == other.ProcStatus ;
		}

		//
		// Syncronization
		//
		public SynchronizationState SyncState { get; set; }

        /// <summary>
        /// Like SyncState, never assigned here and not a mapped column.
        /// </summary>
        public TransitionRow SyncRow { get; set; }
	}
}
