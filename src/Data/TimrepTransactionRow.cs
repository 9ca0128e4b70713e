/*
 * Maps one time-reporting transaction to a table row whose only unique key is its creation
 * timestamp. Every column sits behind a property that calls the inherited SetProperty only when
 * the value changes, passing the property name as a string. No column is marked Mandatory, so
 * company, employee and org code may all be null. AccountDay turns the nullable account date into
 * a plain date, and SyncState and SyncRow hold synchronisation data outside the column mapping.
 */
using System;
using System.Collections.Generic;
using Ifs.Uma.Data;
using TimeTracker.Core;
using Ifs.Uma.Data.Transitions;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_timrep_transaction", Columns = "TransCreated", Unique = true)]
    public class TimrepTransactionRow : RowBase, IEditableData
    {
        private DateTime? _accountDate;
        private string _companyId;
        private string _empNo;
        private string _orgCode;
        private DateTime? _regDate;
        private DateTime? _regStamp;
        private DateTime? _regTime;
        private TimrepTransactionType? _timrepTransactionType;
        /// <summary>
        /// The only non-nullable date; it reads DateTime.MinValue until set, so two rows never
        /// given a value share that key.
        /// </summary>
        private DateTime _transCreated;
        private string _wageClass;
        private string _wageCode;

        /// <summary>
        /// No Column attribute. A null AccountDate gives default(DateTime), so AccountDay becomes
        /// midnight of 1 January of year 1; a date at 09:15 gives midnight of that day.
        /// </summary>
        public DateTime AccountDay
        {
            get
            {
                return AccountDate.GetValueOrDefault().Date;
            }
        }

        /// <summary>
        /// Auto-properties with no Column attribute that do not go through SetProperty, so setting
        /// them makes no call into the base class.
        /// </summary>
        public SynchronizationState SyncState { get; set; }
        public TransitionRow SyncRow { get; set; }

        public TimrepTransactionRow()
        {
        }

        [Column(Storage = "_accountDate")]
        public DateTime? AccountDate
        {
            get { return _accountDate; }
            set
            {
                if (_accountDate != value)
                {
                    SetProperty(ref _accountDate, value, "AccountDate");
                }
            }
        }

        /// <summary>
        /// Unlike the other rows, CompanyId and EmpNo are not marked Mandatory here and may be left
        /// null.
        /// </summary>
        [Column(Storage = "_companyId")]
        public string CompanyId
        {
            get { return _companyId; }
            set
            {
                if (_companyId != value)
                {
                    SetProperty(ref _companyId, value, "CompanyId");
                }
            }
        }

        [Column(Storage = "_empNo")]
        public string EmpNo
        {
            get { return _empNo; }
            set
            {
                if (_empNo != value)
                {
                    SetProperty(ref _empNo, value, "EmpNo");
                }
            }
        }

        [Column(Storage = "_orgCode")]
        public string OrgCode
        {
            get { return _orgCode; }
            set
            {
                if (_orgCode != value)
                {
                    SetProperty(ref _orgCode, value, "OrgCode");
                }
            }
        }

        [Column(Storage = "_regDate")]
        public DateTime? RegDate
        {
            get { return _regDate; }
            set
            {
                if (_regDate != value)
                {
                    SetProperty(ref _regDate, value, "RegDate");
                }
            }
        }

        [Column(Storage = "_regStamp")]
        public DateTime? RegStamp
        {
            get { return _regStamp; }
            set
            {
                if (_regStamp != value)
                {
                    SetProperty(ref _regStamp, value, "RegStamp");
                }
            }
        }

        [Column(Storage = "_regTime")]
        public DateTime? RegTime
        {
            get { return _regTime; }
            set
            {
                if (_regTime != value)
                {
                    SetProperty(ref _regTime, value, "RegTime");
                }
            }
        }

        /// <summary>
        /// The enum column is nullable, so a transaction can have no type, distinct from every
        /// TimrepTransactionType member.
        /// </summary>
        [Column(Storage = "_timrepTransactionType")]
        public TimrepTransactionType? TimrepTransactionType
        {
            get { return _timrepTransactionType; }
            set
            {
                // Enum values compare by underlying number; null to null skips SetProperty, and
                // any other change goes through.
                if (_timrepTransactionType != value)
                {
                    SetProperty(ref _timrepTransactionType, value, "TimrepTransactionType");
                }
            }
        }

        [Column(Storage = "_transCreated")]
        public DateTime TransCreated
        {
            get { return _transCreated; }
            set
            {
                // Changing TransCreated on a stored row changes its unique key, so it must not
                // match another row's timestamp.
                if (_transCreated != value)
                {
                    SetProperty(ref _transCreated, value, "TransCreated");
                }
            }
        }

        [Column(Storage = "_wageClass")]
        public string WageClass
        {
            get { return _wageClass; }
            set
            {
                if (_wageClass != value)
                {
                    SetProperty(ref _wageClass, value, "WageClass");
                }
            }
        }

        [Column(Storage = "_wageCode")]
        public string WageCode
        {
            get { return _wageCode; }
            set
            {
                // Ordinal string comparison, as in the other string setters; identical text makes
                // no call.
                if (_wageCode != value)
                {
                    SetProperty(ref _wageCode, value, "WageCode");
                }
            }
        }

    }
}
