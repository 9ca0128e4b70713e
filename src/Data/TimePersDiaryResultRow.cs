/*
 * Holds one wage result line for an employee and account date as a table row. The row is declared
 * unique over AccountDate, CompanyId, EmpNo, OrgCode, TransactionType, WageCode and WageGrp.
 * CompanyId, EmpNo, OrgCode and WageCode are marked Mandatory, while WageClass, WageHours and
 * WageName are extra data outside the key. Setters call the inherited SetProperty only on a
 * changed value, AccountDay strips the time from AccountDate, and SyncState and SyncRow hold
 * synchronisation data.
 */
using System;

using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;

using TimeTracker.Core;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_time_pers_diary_result", Columns = "AccountDate, CompanyId, EmpNo, OrgCode, TransactionType, WageCode, WageGrp", Unique = true)]
    public class TimePersDiaryResultRow : RowBase, IEditableData
    {
		/// <summary>
		/// Date part only, whereas the unique key lists AccountDate itself.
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

        private string _orgCode;

        /// <summary>
        /// Mandatory here and part of the key, while OrgCode in TimePersDiaryClockingRow is
        /// optional and outside its key.
        /// </summary>
        [Column(Storage = "_orgCode", Mandatory = true)]
        public string OrgCode
        {
            get { return _orgCode; }
            set 
            {
                if (_orgCode != value)
                    SetProperty(ref _orgCode, value);
            }
        }

        /// <summary>
        /// The enum key parts TransactionType and WageGrp are non-nullable, so a new row already
        /// holds each enum's default value in the key.
        /// </summary>
        private TimePersResultType _transactionType;

        [Column(Storage = "_transactionType")]
        public TimePersResultType TransactionType
        {
            get { return _transactionType; }
            set 
            {
                if (_transactionType != value)
                    SetProperty(ref _transactionType, value);
            }
        }

        private string _wageClass;

        [Column(Storage = "_wageClass")]
        public string WageClass
        {
            get { return _wageClass; }
            set 
            {
                if (_wageClass != value)
                    SetProperty(ref _wageClass, value);
            }
        }

        private string _wageCode;

        [Column(Storage = "_wageCode", Mandatory = true)]
        public string WageCode
        {
            get { return _wageCode; }
            set 
            {
                if (_wageCode != value)
                    SetProperty(ref _wageCode, value);
            }
        }

        private WageGroup _wageGrp;

        [Column(Storage = "_wageGrp")]
        public WageGroup WageGrp
        {
            get { return _wageGrp; }
            set 
            {
                if (_wageGrp != value)
                    SetProperty(ref _wageGrp, value);
            }
        }

        /// <summary>
        /// Nullable, so a line without hours keeps null. Setting NaN over NaN still calls
        /// SetProperty, since NaN != NaN.
        /// </summary>
        private double? _wageHours;

        [Column(Storage = "_wageHours")]
        public double? WageHours
        {
            get { return _wageHours; }
            set 
            {
                if (_wageHours != value)
                    SetProperty(ref _wageHours, value);
            }
        }

        private string _wageName;

        [Column(Storage = "_wageName")]
        public string WageName
        {
            get { return _wageName; }
            // Same change check as the other setters, so assigning the stored name again does
            // nothing.
            set
            {
                if (_wageName != value)
                    SetProperty(ref _wageName, value);
            }
        }

        //
        // Syncronization
        //
        public SynchronizationState SyncState { get; set; }

        /// <summary>
        /// Not a mapped column; this class never assigns it or SyncState.
        /// </summary>
        public TransitionRow SyncRow { get; set; }
	}
}
