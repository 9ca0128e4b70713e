/*
 * Maps one project transaction onto a table row. Its Index attribute declares
 * ProjectTransactionSeq alone unique, and no column is marked Mandatory. Each column property
 * stores into the private field named by Storage and calls the inherited SetProperty only when the
 * assigned value differs. AccountDay derives the calendar day of the nullable AccountDate. As an
 * IEditableData, the row also carries a SyncState and a SyncRow for synchronisation; these sit
 * outside the column mapping, as does ActivityLinkPseudoId.
 */
using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;

using System;

using TimeTracker.Core;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_project_transaction", Columns = "ProjectTransactionSeq", Unique = true)]
    public class ProjectTransactionRow : RowBase, IEditableData
    {
        /// <summary>
        /// Initialised to Int32.MinValue and never set in this class. It has no Column attribute,
        /// so it is not part of the mapped row.
        /// </summary>
        public int ActivityLinkPseudoId { get; set; } = Int32.MinValue;

		/// <summary>
		/// Strips the time of day from AccountDate. A null AccountDate falls back to
		/// default(DateTime), so AccountDay is then DateTime.MinValue rather than null. Example: an
		/// AccountDate at 14:30 gives the same day at 00:00.
		/// </summary>
		public DateTime AccountDay => AccountDate.GetValueOrDefault().Date;

		private DateTime? _accountDate;
        
        [Column(Storage = "_accountDate")]
        public DateTime? AccountDate
        {
            get { return _accountDate; }
            set 
            {
                // The nullable comparison is lifted: null against null counts as equal and skips
                // SetProperty, while null against a date, either way round, goes through.
                if (_accountDate != value)
                    SetProperty(ref _accountDate, value);
            }
        }

        private string _activityDesc;
       
        [Column(Storage = "_activityDesc")]
        public string ActivityDesc
        {
            get { return _activityDesc; }
            set 
            {
                if (_activityDesc != value)
                    SetProperty(ref _activityDesc, value);
            }
        }

        private string _activityShortName;

        [Column(Storage = "_activityShortName")]
        public string ActivityShortName
        {
            get { return _activityShortName; }
            set 
            {
                if (_activityShortName != value)
                    SetProperty(ref _activityShortName, value);
            }
        }

        private string _companyId;
       
        /// <summary>
        /// Named CompanyId here but Company in ProjectActivityRow, which matters when values are
        /// copied between the two classes.
        /// </summary>
        [Column(Storage = "_companyId")]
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

        [Column(Storage = "_empNo")]
        public string EmpNo
        {
            get { return _empNo; }
            set 
            {
                if (_empNo != value)
                    SetProperty(ref _empNo, value);
            }
        }

        private string _internalComments;
       
        [Column(Storage = "_internalComments")]
        public string InternalComments
        {
            get { return _internalComments; }
            set 
            {
                if (_internalComments != value)
                    SetProperty(ref _internalComments, value);
            }
        }

        private double? _internalQuantity;

        [Column(Storage = "_internalQuantity")]
        public double? InternalQuantity
        {
            get { return _internalQuantity; }
            set 
            {
                // For double? the check uses floating-point inequality. Assigning NaN when NaN is
                // already stored still calls SetProperty, because NaN never equals itself;
                // assigning 2.5 over 2.5 is skipped.
                if (_internalQuantity != value)
                    SetProperty(ref _internalQuantity, value);
            }
        }

        private string _invoiceComments;
       
        [Column(Storage = "_invoiceComments")]
        public string InvoiceComments
        {
            get { return _invoiceComments; }
            set 
            {
                if (_invoiceComments != value)
                    SetProperty(ref _invoiceComments, value);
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

        private string _projectId;
       
        [Column(Storage = "_projectId")]
        public string ProjectId
        {
            get { return _projectId; }
            set 
            {
                if (_projectId != value)
                    SetProperty(ref _projectId, value);
            }
        }

        private string _projectName;
       
        [Column(Storage = "_projectName")]
        public string ProjectName
        {
            get { return _projectName; }
            set 
            {
                if (_projectName != value)
                    SetProperty(ref _projectName, value);
            }
        }

        /// <summary>
        /// Sole column of the unique index; as a non-nullable long it holds 0 until assigned.
        /// </summary>
        private long _projectTransactionSeq;
       
        [Column(Storage = "_projectTransactionSeq")]
        public long ProjectTransactionSeq
        {
            get { return _projectTransactionSeq; }
            set 
            {
                if (_projectTransactionSeq != value)
                    SetProperty(ref _projectTransactionSeq, value);
            }
        }

        private string _reportCodeDesc;
        
        [Column(Storage = "_reportCodeDesc")]
        public string ReportCodeDesc
        {
            get { return _reportCodeDesc; }
            set 
            {
                if (_reportCodeDesc != value)
                    SetProperty(ref _reportCodeDesc, value);
            }
        }

        /// <summary>
        /// Unlike ReportCostCode in ProjectActivityRow, this column is not marked Mandatory, so a
        /// transaction may carry it as null.
        /// </summary>
        private string _reportCostCode;
       
        [Column(Storage = "_reportCostCode")]
        public string ReportCostCode
        {
            get { return _reportCostCode; }
            set 
            {
                if (_reportCostCode != value)
                    SetProperty(ref _reportCostCode, value);
            }
        }

        private string _subProjectDesc;
       
        [Column(Storage = "_subProjectDesc")]
        public string SubProjectDesc
        {
            get { return _subProjectDesc; }
            set 
            {
                if (_subProjectDesc != value)
                    SetProperty(ref _subProjectDesc, value);
            }
        }

        private string _subProjectId;
       
        [Column(Storage = "_subProjectId")]
        public string SubProjectId
        {
            get { return _subProjectId; }
            set 
            {
                if (_subProjectId != value)
                    SetProperty(ref _subProjectId, value);
            }
        }

        //
        // Syncronization
        //
        public SynchronizationState SyncState { get; set; }

        /// <summary>
        /// Like SyncState above, a plain auto-property with no Column attribute, so neither is
        /// stored through the column mapping. This class never assigns either; both are set from
        /// outside.
        /// </summary>
        public TransitionRow SyncRow { get; set; }
    }
}
