/*
 * Holds one project activity as a table row. Each property keeps its value in the private field
 * named by its Column attribute's Storage. Each setter hands a new value to the inherited
 * SetProperty only when it differs from the stored one. The Index attribute declares ActivitySeq,
 * Company and ReportCostCode unique together, and Company and ReportCostCode are the columns
 * marked Mandatory. ActivityLinkPseudoId is a plain auto-property outside that column mapping.
 */
using Ifs.Uma.Data;
using System;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name="ix_project_activity", Columns="ActivitySeq, Company, ReportCostCode", Unique=true)]
    public class ProjectActivityRow : RowBase
    {
        /// <summary>
        /// Starts at Int32.MinValue until code assigns it. It has no Column attribute, so it is not
        /// among the mapped columns.
        /// </summary>
        public int ActivityLinkPseudoId { get; set; } = Int32.MinValue;

        private string _activityNo;

        /// <summary>
        /// Storage names the backing field rather than the property, and every column below uses
        /// the same pattern.
        /// </summary>
        [Column(Storage="_activityNo")]
        public  string ActivityNo
        {
            get { return _activityNo; }
            set 
            {
                // String inequality is ordinal and case-sensitive, so changing "a1" to "A1" still
                // reaches SetProperty, while assigning the same text again skips the call.
                if (_activityNo != value)
                    SetProperty(ref _activityNo, value);
            }
        }

        /// <summary>
        /// As a non-nullable long this is 0 on a new row, and that 0 then takes part in the unique
        /// ActivitySeq, Company, ReportCostCode key like any other value.
        /// </summary>
        private long _activitySeq;

        [Column(Storage="_activitySeq")]
        public  long ActivitySeq
        {
            get { return _activitySeq; }
            set 
            {
                if (_activitySeq != value)
                    SetProperty(ref _activitySeq, value);
            }
        }

        private string _company;

        /// <summary>
        /// Mandatory here and on ReportCostCode below; both are also in the unique index, so
        /// together with ActivitySeq they pick out one row.
        /// </summary>
        [Column(Storage="_company", Mandatory = true)]
        public  string Company
        {
            get { return _company; }
            set 
            {
                if (_company != value)
                    SetProperty(ref _company, value);
            }
        }

        private string _description;

        [Column(Storage="_description")]
        public  string Description
        {
            get { return _description; }
            set 
            {
                if (_description != value)
                    SetProperty(ref _description, value);
            }
        }


        private string _projectId;

        [Column(Storage="_projectId")]
        public  string ProjectId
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
		public  string ProjectName
        {
            get { return _projectName; }
            set 
            {
                if (_projectName != value)
                    SetProperty(ref _projectName, value);
            }
        }

        private string _reportCostCode;

        [Column(Storage="_reportCostCode", Mandatory = true)]
        public  string ReportCostCode
        {
            get { return _reportCostCode; }
            set 
            {
                if (_reportCostCode != value)
                    SetProperty(ref _reportCostCode, value);
            }
        }

        private string _reportCostName;

        [Column(Storage="_reportCostName")]
        public  string ReportCostName
        {
            get { return _reportCostName; }
            set 
            {
                if (_reportCostName != value)
                    SetProperty(ref _reportCostName, value);
            }
        }

        private string _shortName;

        [Column(Storage="_shortName")]
        public  string ShortName
        {
            get { return _shortName; }
            set 
            {
                if (_shortName != value)
                    SetProperty(ref _shortName, value);
            }
        }

        private string _subProjDesc;

        [Column(Storage="_subProjDesc")]
        public  string SubProjDesc
        {
            get { return _subProjDesc; }
            set 
            {
                if (_subProjDesc != value)
                    SetProperty(ref _subProjDesc, value);
            }
        }

        private string _subProjectId;

        [Column(Storage="_subProjectId")]
        public  string SubProjectId
        {
            get { return _subProjectId; }
            set 
            {
                if (_subProjectId != value)
                    SetProperty(ref _subProjectId, value);
            }
        }

    }
}
