/*
 * Maps one organisation unit of a company to a table row, keyed by the company id and org code
 * pair. Each column sits behind a property whose setter compares the new value with its backing
 * field and calls the inherited SetProperty only on a change, passing the property name as a
 * string. The two key columns are marked Mandatory; the structure details and validity dates may
 * stay null. TimrepTransactionRow carries the same CompanyId and OrgCode pair.
 */
using System;
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_company_org", Columns = "CompanyId, OrgCode", Unique = true)]
    public class CompanyOrgRow : RowBase
    {
        private string _companyId;
        private string _orgCode;
        private string _orgName;
        private string _structureId;
        private string _structureName;
        private string _structureType;
        /// <summary>
        /// Both validity dates are nullable, so either end may be open; nothing here requires
        /// ValidFrom to come before ValidTo.
        /// </summary>
        private DateTime? _validFrom;
        private DateTime? _validTo;

        /// <summary>
        /// Leaves all fields null, including both mandatory key columns, until assigned.
        /// </summary>
        public CompanyOrgRow()
        {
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

        [Column(Storage = "_orgCode", Mandatory = true)]
        public string OrgCode
        {
            get { return _orgCode; }
            set
            {
                if (_orgCode != value)
                {
                    // Changing OrgCode on a stored row changes its key in the unique index.
                    SetProperty(ref _orgCode, value, "OrgCode");
                }
            }
        }

        [Column(Storage = "_orgName")]
        public string OrgName
        {
            get { return _orgName; }
            set
            {
                if (_orgName != value)
                {
                    SetProperty(ref _orgName, value, "OrgName");
                }
            }
        }

        [Column(Storage = "_structureId")]
        public string StructureId
        {
            get { return _structureId; }
            set
            {
                if (_structureId != value)
                {
                    SetProperty(ref _structureId, value, "StructureId");
                }
            }
        }

        [Column(Storage = "_structureName")]
        public string StructureName
        {
            get { return _structureName; }
            set
            {
                if (_structureName != value)
                {
                    SetProperty(ref _structureName, value, "StructureName");
                }
            }
        }

        [Column(Storage = "_structureType")]
        public string StructureType
        {
            get { return _structureType; }
            set
            {
                if (_structureType != value)
                {
                    SetProperty(ref _structureType, value, "StructureType");
                }
            }
        }

        [Column(Storage = "_validFrom")]
        public DateTime? ValidFrom
        {
            get { return _validFrom; }
            set
            {
                // Lifted comparison: null against null skips SetProperty; setting a date where
                // none was, or clearing one, goes through.
                if (_validFrom != value)
                {
                    SetProperty(ref _validFrom, value, "ValidFrom");
                }
            }
        }

        [Column(Storage = "_validTo")]
        public DateTime? ValidTo
        {
            get { return _validTo; }
            set
            {
                // DateTime equality ignores Kind, so the same ticks with a different Kind count as
                // unchanged.
                if (_validTo != value)
                {
                    SetProperty(ref _validTo, value, "ValidTo");
                }
            }
        }

    }
}
