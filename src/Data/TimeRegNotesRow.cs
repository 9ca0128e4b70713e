/*
 * Maps one day's note for an employee to a table row, keyed uniquely by account date, company and
 * employee. Besides the stored columns it exposes a date-only view of the account date and two
 * plain synchronisation properties that bypass SetProperty.
 */
using System;
using Ifs.Uma.Data;
using TimeTracker.Core;
using Ifs.Uma.Data.Transitions;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_time_reg_notes", Columns = "AccountDate, CompanyId, EmpNo", Unique = true)]
    public class TimeRegNotesRow : RowBase, IEditableData
    {
        private DateTime _accountDate;
        private string _companyId;
        private string _empNo;
        private string _noteText;

        /// <summary>
        /// No Column attribute; it strips the time, so an AccountDate at 14:30 on a day yields
        /// midnight of that same day.
        /// </summary>
        public DateTime AccountDay
        {
            get
            {
                return AccountDate.Date;
            }
        }

        /// <summary>
        /// Auto-properties with no Column attribute that do not go through SetProperty, so
        /// assigning them makes no call into the base class.
        /// </summary>
        public SynchronizationState SyncState { get; set; }
        public TransitionRow SyncRow { get; set; }

        public TimeRegNotesRow()
        {
        }

        [Column(Storage = "_accountDate")]
        public DateTime AccountDate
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

        [Column(Storage = "_noteText")]
        public string NoteText
        {
            get { return _noteText; }
            set
            {
                // Ordinal string comparison; assigning identical text makes no call.
                if (_noteText != value)
                {
                    SetProperty(ref _noteText, value, "NoteText");
                }
            }
        }


    }
}
