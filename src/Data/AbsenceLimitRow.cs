/*
 * Maps one absence limit record to a database table through the Table, Index and Column
 * attributes, with a private backing field per column and a public property over each. Every
 * setter compares the incoming value with its field and calls the inherited SetProperty only when
 * they differ, passing the field by reference, the new value and the property's own name as a
 * string. The six-column unique index makes start date, limit type, absence type, company,
 * employee and sequence number together the row's identity. The row carries the same AbsenceTypeId
 * and CompanyId pair that forms the unique key of AbsenceTypeRow.
 */
using System;
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_absence_limit", Columns = "AbsDateFrom, AbsLimitType, AbsenceTypeId, CompanyId, EmpNo, SeqNo", Unique = true)]
    public class AbsenceLimitRow : RowBase
    {
        /// <summary>
        /// Each Storage value in a Column attribute names one of these fields as a string, so
        /// renaming a field without editing that string leaves the attribute naming a field that no
        /// longer exists.
        /// </summary>
        private DateTime _absDateFrom;
        private DateTime? _absDateTo;
        private string _absLimitType;
        private string _absTypeName;
        private string _absenceTypeId;
        private string _companyId;
        private string _empNo;
        /// <summary>
        /// The day and hour figures are nullable doubles, so null stands for no value and stays
        /// distinct from 0.
        /// </summary>
        private double? _limitDaysUnused;
        private double? _limitDaysUsed;
        private double? _limitDaysUsedToday;
        private double? _limitHoursUnused;
        private double? _limitHoursUsed;
        private double? _limitHoursUsedToday;
        private double? _propLimitDays;
        private double? _propLimitHours;
        private long _seqNo;

        /// <summary>
        /// Leaves every field at its default: null for the strings and nullable columns,
        /// DateTime.MinValue for AbsDateFrom and 0 for SeqNo. The columns marked Mandatory
        /// therefore stay null until assigned.
        /// </summary>
        public AbsenceLimitRow()
        {
        }

        [Column(Storage = "_absDateFrom")]
        public DateTime AbsDateFrom
        {
            get { return _absDateFrom; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so a value with the same
                // ticks but a different Kind counts as equal and skips SetProperty.
                if (_absDateFrom != value)
                {
                    // The name is a string literal, so renaming the property does not update it;
                    // SetProperty would then receive a name that no longer matches.
                    SetProperty(ref _absDateFrom, value, "AbsDateFrom");
                }
            }
        }

        [Column(Storage = "_absDateTo")]
        public DateTime? AbsDateTo
        {
            get { return _absDateTo; }
            set
            {
                // Lifted comparison on DateTime?: null against null counts as equal and skips
                // SetProperty, while null against a date, or a date against null, differs and goes
                // through.
                if (_absDateTo != value)
                {
                    SetProperty(ref _absDateTo, value, "AbsDateTo");
                }
            }
        }

        [Column(Storage = "_absLimitType", Mandatory = true)]
        public string AbsLimitType
        {
            get { return _absLimitType; }
            set
            {
                // String inequality compares contents ordinally, so assigning an equal but
                // separate string instance does nothing, while a change of letter case alone does
                // reach SetProperty.
                if (_absLimitType != value)
                {
                    SetProperty(ref _absLimitType, value, "AbsLimitType");
                }
            }
        }

        [Column(Storage = "_absTypeName")]
        public string AbsTypeName
        {
            get { return _absTypeName; }
            set
            {
                if (_absTypeName != value)
                {
                    SetProperty(ref _absTypeName, value, "AbsTypeName");
                }
            }
        }

        [Column(Storage = "_absenceTypeId", Mandatory = true)]
        public string AbsenceTypeId
        {
            get { return _absenceTypeId; }
            set
            {
                if (_absenceTypeId != value)
                {
                    SetProperty(ref _absenceTypeId, value, "AbsenceTypeId");
                }
            }
        }

        [Column(Storage = "_companyId", Mandatory = true)]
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

        [Column(Storage = "_empNo", Mandatory = true)]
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

        [Column(Storage = "_limitDaysUnused")]
        public double? LimitDaysUnused
        {
            get { return _limitDaysUnused; }
            set
            {
                // For double?, null equals null, but NaN never equals NaN, so assigning NaN over a
                // stored NaN calls SetProperty each time.
                if (_limitDaysUnused != value)
                {
                    SetProperty(ref _limitDaysUnused, value, "LimitDaysUnused");
                }
            }
        }

        [Column(Storage = "_limitDaysUsed")]
        public double? LimitDaysUsed
        {
            get { return _limitDaysUsed; }
            set
            {
                if (_limitDaysUsed != value)
                {
                    SetProperty(ref _limitDaysUsed, value, "LimitDaysUsed");
                }
            }
        }

        [Column(Storage = "_limitDaysUsedToday")]
        public double? LimitDaysUsedToday
        {
            get { return _limitDaysUsedToday; }
            set
            {
                if (_limitDaysUsedToday != value)
                {
                    SetProperty(ref _limitDaysUsedToday, value, "LimitDaysUsedToday");
                }
            }
        }

        [Column(Storage = "_limitHoursUnused")]
        public double? LimitHoursUnused
        {
            get { return _limitHoursUnused; }
            set
            {
                if (_limitHoursUnused != value)
                {
                    // Same pattern for every hour figure: assigning 7.5 over 7.5 returns without a
                    // call, while 7.5 over null goes through.
                    SetProperty(ref _limitHoursUnused, value, "LimitHoursUnused");
                }
            }
        }

        [Column(Storage = "_limitHoursUsed")]
        public double? LimitHoursUsed
        {
            get { return _limitHoursUsed; }
            set
            {
                if (_limitHoursUsed != value)
                {
                    SetProperty(ref _limitHoursUsed, value, "LimitHoursUsed");
                }
            }
        }

        [Column(Storage = "_limitHoursUsedToday")]
        public double? LimitHoursUsedToday
        {
            get { return _limitHoursUsedToday; }
            set
            {
                if (_limitHoursUsedToday != value)
                {
                    SetProperty(ref _limitHoursUsedToday, value, "LimitHoursUsedToday");
                }
            }
        }

        [Column(Storage = "_propLimitDays")]
        public double? PropLimitDays
        {
            get { return _propLimitDays; }
            set
            {
                if (_propLimitDays != value)
                {
                    SetProperty(ref _propLimitDays, value, "PropLimitDays");
                }
            }
        }

        [Column(Storage = "_propLimitHours")]
        public double? PropLimitHours
        {
            get { return _propLimitHours; }
            set
            {
                if (_propLimitHours != value)
                {
                    SetProperty(ref _propLimitHours, value, "PropLimitHours");
                }
            }
        }

        [Column(Storage = "_seqNo")]
        public long SeqNo
        {
            get { return _seqNo; }
            set
            {
                // Plain comparison on the long; assigning the same sequence number again leaves
                // the row untouched.
                if (_seqNo != value)
                {
                    SetProperty(ref _seqNo, value, "SeqNo");
                }
            }
        }
    }
}
