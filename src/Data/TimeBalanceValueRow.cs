/*
 * Stores one employee time-balance value for an account date as a table row. The row is declared
 * unique over AccountDate, BalanceId, CompanyId, EmpNo and WageClass, with the four string key
 * parts marked Mandatory. Column properties write their backing field through the inherited
 * SetProperty only when the value changes, and AccountDay gives the date part of AccountDate.
 * SyncState and SyncRow sit outside the columns for synchronisation under IEditableData.
 */
using System;

using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;

using TimeTracker.Core;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_time_balance_value", Columns = "AccountDate, BalanceId, CompanyId, EmpNo, WageClass", Unique = true)]
    public class TimeBalanceValueRow : RowBase, IEditableData
    {
		/// <summary>
		/// AccountDate is non-nullable here, so no fallback is needed; a value at 23:59 still maps
		/// to that same day at 00:00.
		/// </summary>
		public DateTime AccountDay => AccountDate.Date;

		/// <summary>
		/// Not nullable and never given a value by this class, so a new row holds DateTime.MinValue
		/// until assigned.
		/// </summary>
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

        private double? _balanceAvail;

        [Column(Storage = "_balanceAvail")]
        public double? BalanceAvail
        {
            get { return _balanceAvail; }
            set 
            {
                if (_balanceAvail != value)
                    SetProperty(ref _balanceAvail, value);
            }
        }

        private string _balanceDescription;

        [Column(Storage = "_balanceDescription")]
        public string BalanceDescription
        {
            get { return _balanceDescription; }
            set 
            {
                if (_balanceDescription != value)
                    SetProperty(ref _balanceDescription, value);
            }
        }

        private string _balanceId;

        [Column(Storage = "_balanceId", Mandatory = true)]
        public string BalanceId
        {
            get { return _balanceId; }
            set 
            {
                if (_balanceId != value)
                    SetProperty(ref _balanceId, value);
            }
        }

        private string _balanceType;

        [Column(Storage = "_balanceType")]
        public string BalanceType
        {
            get { return _balanceType; }
            set 
            {
                if (_balanceType != value)
                    SetProperty(ref _balanceType, value);
            }
        }

        /// <summary>
        /// BalanceAvail above and BalanceValue here are nullable doubles, so a missing figure stays
        /// null rather than becoming 0.
        /// </summary>
        private double? _balanceValue;

        [Column(Storage = "_balanceValue")]
        public double? BalanceValue
        {
            get { return _balanceValue; }
            set 
            {
                if (_balanceValue != value)
                    SetProperty(ref _balanceValue, value);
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

        /// <summary>
        /// Mandatory and the last part of the unique key, whereas in TimePersDiaryResultRow
        /// WageClass is optional and outside the key.
        /// </summary>
        private string _wageClass;

        [Column(Storage = "_wageClass", Mandatory = true)]
        public string WageClass
        {
            get { return _wageClass; }
            set 
            {
                if (_wageClass != value)
                    SetProperty(ref _wageClass, value);
            }
        }

        //
        // Syncronization
        //
        public SynchronizationState SyncState { get; set; }

        /// <summary>
        /// Not mapped as a column and never assigned here, like SyncState above.
        /// </summary>
        public TransitionRow SyncRow { get; set; }
	}
}
