/*
 * Keeps one employee's diary header for an account date as a table row, declared unique over
 * AccountDate, CompanyId and EmpNo. Its status columns are stored as strings. The Transferred,
 * Authorized, Confirmed and Completed properties turn those strings into bools by two different
 * rules. Setters forward changed values to the inherited SetProperty, and SyncState and SyncRow
 * carry synchronisation data outside the columns.
 */
using System;

using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;

using TimeTracker.Core;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_time_pers_diary", Columns = "AccountDate, CompanyId, EmpNo", Unique = true)]
    public class TimePersDiaryRow : RowBase, IEditableData
	{
		public DateTime AccountDay => AccountDate.Date;

		/// <summary>
		/// True for any value other than exactly "0", null included: "1" gives true, "0" false,
		/// null true. Authorized and Confirmed below use the same rule.
		/// </summary>
		public bool Transferred
		{
			get
			{
				return IsTransferred != "0";
			}
		}

		public bool Authorized
		{
			get
			{
				return IsAuthorized != "0";
			}
		}
		
		public bool Confirmed
		{
			get
			{
				return IsConfirmed != "0";
			}
		}
		
		/// <summary>
		/// Unlike the three flags above, this is true only for exactly "TRUE". The test is
		/// case-sensitive, so "true" or "1" give false, and null gives false too.
		/// </summary>
		public bool Completed
		{
			get
			{
				return IsCompleted == "TRUE";
			}
		}
		
		private DateTime _accountDate;

		[Column(Storage = "_accountDate")]
        public DateTime AccountDate
        {
            get { return _accountDate; }
            set 
            {
                if (_accountDate != value)
                {
                    SetProperty(ref _accountDate, value);
                }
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
                {
                    SetProperty(ref _companyId, value);
                }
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
                {
                    SetProperty(ref _empNo, value);
                }
            }
        }

        /// <summary>
        /// Raw string behind Authorized; the bool view depends only on whether it equals "0".
        /// </summary>
        private string _isAuthorized;

        [Column(Storage = "_isAuthorized")]
        public string IsAuthorized
        {
            get { return _isAuthorized; }
            set 
            {
                if (_isAuthorized != value)
                {
                    SetProperty(ref _isAuthorized, value);
                }
            }
        }

        /// <summary>
        /// Raw string behind Completed. Writing "1" here, which the other flags read as true, still
        /// reads as not completed.
        /// </summary>
        private string _isCompleted;

        [Column(Storage = "_isCompleted")]
        public string IsCompleted
        {
            get { return _isCompleted; }
            set 
            {
                if (_isCompleted != value)
                {
                    SetProperty(ref _isCompleted, value);
                }
            }
        }

        private string _isConfirmed;

        [Column(Storage = "_isConfirmed")]
        public string IsConfirmed
        {
            get { return _isConfirmed; }
            set 
            {
                if (_isConfirmed != value)
                {
                    SetProperty(ref _isConfirmed, value);
                }
            }
        }

        private string _isTransferred;

        [Column(Storage = "_isTransferred")]
        public string IsTransferred
        {
            get { return _isTransferred; }
            set 
            {
                if (_isTransferred != value)
                {
                    SetProperty(ref _isTransferred, value);
                }
            }
        }

        /// <summary>
        /// Nullable enum: null against null skips SetProperty, and any change involving a value
        /// goes through.
        /// </summary>
        private TimeRegStatus? _regStatus;

        [Column(Storage = "_regStatus")]
        public TimeRegStatus? RegStatus
        {
            get { return _regStatus; }
            set 
            {
                if (_regStatus != value)
                {
                    SetProperty(ref _regStatus, value);
                }
            }
        }

        /// <summary>
        /// An unset value stays null rather than 0.
        /// </summary>
        private double? _scheduledHours;

        [Column(Storage = "_scheduledHours")]
        public double? ScheduledHours
        {
            get { return _scheduledHours; }
            set 
            {
                if (_scheduledHours != value)
                {
                    SetProperty(ref _scheduledHours, value);
                }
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
                {
                    SetProperty(ref _wageClass, value);
                }
            }
        }

		//
		// Syncronization
		//
		public SynchronizationState SyncState { get; set; }

        /// <summary>
        /// Not a mapped column and never assigned in this class, like SyncState.
        /// </summary>
        public TransitionRow SyncRow { get; set; }
	}
}
