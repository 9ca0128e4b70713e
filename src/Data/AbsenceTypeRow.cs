/*
 * Maps one absence type's settings to a table row, keyed by the absence type id and company id
 * pair that AbsenceLimitRow also carries. Most columns are strings, three are nullable enums and
 * one is a nullable number, each behind a property whose setter checks for a change before handing
 * the field, the new value and the property name to the inherited SetProperty. Only AbsenceTypeId
 * and CompanyId are marked Mandatory; every other column may stay null. The class holds no logic
 * beyond this, and applies no check to the values its properties take.
 */
using System;
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    [Table]
    [Index(Name = "ix_absence_type", Columns = "AbsenceTypeId, CompanyId", Unique = true)]
    public class AbsenceTypeRow : RowBase
    {
        /// <summary>
        /// Most settings are plain strings, so the type system puts no limit on the text they hold,
        /// and this class checks none of it.
        /// </summary>
        private string _absOnRequestApproval;
        /// <summary>
        /// These three enum columns are nullable, so a row can hold no calculation period, duration
        /// unit or allocation order at all, distinct from every member of AbsenceCalcPeriodType,
        /// AbsenceDurationType and LimitOrderType.
        /// </summary>
        private AbsenceCalcPeriodType? _absenceCalcPeriodUnit;
        private AbsenceDurationType? _absenceDurationUnit;
        /// <summary>
        /// Each field's name appears again as the Storage string of its Column attribute; the two
        /// must be renamed together.
        /// </summary>
        private string _absenceTypeId;
        private string _absenceTypeName;
        private string _allowAtTurnOfYear;
        private string _autoRequestConfirm;
        private string _automatAddLimAllocate;
        private string _companyId;
        private string _correctAddLimBilans;
        private string _defaultIllnessId;
        private string _factorBaseParamId;
        private string _illnessIdMandatory;
        private LimitOrderType? _limitAllocationOrder;
        private string _limitManualOrder;
        private string _planConfirmByEmp;
        private string _planRegByEmp;
        private string _plannedAbsenceType;
        private string _requestConfirmByEmp;
        private string _requestOnPlanApproval;
        private string _requestRegByEmp;
        private string _requestRevokeByEmp;
        private string _requestedAbsenceType;
        /// <summary>
        /// The only numeric column; null means no threshold stored, kept apart from 0.
        /// </summary>
        private double? _sspIsNearToEndThresh;
        private string _warnSspIsNearToEnd;
        private string _warnSspLimitExceed;

        /// <summary>
        /// Leaves every field null, including the two mandatory key strings, until a caller assigns
        /// them.
        /// </summary>
        public AbsenceTypeRow()
        {
        }

        [Column(Storage = "_absOnRequestApproval")]
        public string AbsOnRequestApproval
        {
            get { return _absOnRequestApproval; }
            set
            {
                // String inequality compares contents, so reassigning the same text in a new
                // instance makes no call, while any change in letters or case does.
                if (_absOnRequestApproval != value)
                {
                    SetProperty(ref _absOnRequestApproval, value, "AbsOnRequestApproval");
                }
            }
        }

        [Column(Storage = "_absenceCalcPeriodUnit")]
        public AbsenceCalcPeriodType? AbsenceCalcPeriodUnit
        {
            get { return _absenceCalcPeriodUnit; }
            set
            {
                // Lifted enum comparison: null to null skips SetProperty, while null to a member,
                // or one member to another, goes through. Enum values compare by their underlying
                // number, so two member names sharing one number count as equal.
                if (_absenceCalcPeriodUnit != value)
                {
                    // The third argument is a literal that must spell this property's name;
                    // renaming the property leaves the old text in place.
                    SetProperty(ref _absenceCalcPeriodUnit, value, "AbsenceCalcPeriodUnit");
                }
            }
        }

        [Column(Storage = "_absenceDurationUnit")]
        public AbsenceDurationType? AbsenceDurationUnit
        {
            get { return _absenceDurationUnit; }
            set
            {
                if (_absenceDurationUnit != value)
                {
                    SetProperty(ref _absenceDurationUnit, value, "AbsenceDurationUnit");
                }
            }
        }

        /// <summary>
        /// Mandatory and half of the unique key; it should be set before the row is stored with the
        /// others in the index.
        /// </summary>
        [Column(Storage = "_absenceTypeId", Mandatory = true)]
        public string AbsenceTypeId
        {
            get { return _absenceTypeId; }
            set
            {
                // Changing the id on a stored row changes its key, so another row under the same
                // company with that id would then collide.
                if (_absenceTypeId != value)
                {
                    SetProperty(ref _absenceTypeId, value, "AbsenceTypeId");
                }
            }
        }

        [Column(Storage = "_absenceTypeName")]
        public string AbsenceTypeName
        {
            get { return _absenceTypeName; }
            set
            {
                if (_absenceTypeName != value)
                {
                    SetProperty(ref _absenceTypeName, value, "AbsenceTypeName");
                }
            }
        }

        [Column(Storage = "_allowAtTurnOfYear")]
        public string AllowAtTurnOfYear
        {
            get { return _allowAtTurnOfYear; }
            set
            {
                if (_allowAtTurnOfYear != value)
                {
                    SetProperty(ref _allowAtTurnOfYear, value, "AllowAtTurnOfYear");
                }
            }
        }

        [Column(Storage = "_autoRequestConfirm")]
        public string AutoRequestConfirm
        {
            get { return _autoRequestConfirm; }
            set
            {
                if (_autoRequestConfirm != value)
                {
                    SetProperty(ref _autoRequestConfirm, value, "AutoRequestConfirm");
                }
            }
        }

        [Column(Storage = "_automatAddLimAllocate")]
        public string AutomatAddLimAllocate
        {
            get { return _automatAddLimAllocate; }
            set
            {
                if (_automatAddLimAllocate != value)
                {
                    SetProperty(ref _automatAddLimAllocate, value, "AutomatAddLimAllocate");
                }
            }
        }

        /// <summary>
        /// The other mandatory key column; it pairs with AbsenceTypeId in the unique index.
        /// </summary>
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

        [Column(Storage = "_correctAddLimBilans")]
        public string CorrectAddLimBilans
        {
            get { return _correctAddLimBilans; }
            set
            {
                if (_correctAddLimBilans != value)
                {
                    SetProperty(ref _correctAddLimBilans, value, "CorrectAddLimBilans");
                }
            }
        }

        [Column(Storage = "_defaultIllnessId")]
        public string DefaultIllnessId
        {
            get { return _defaultIllnessId; }
            set
            {
                if (_defaultIllnessId != value)
                {
                    SetProperty(ref _defaultIllnessId, value, "DefaultIllnessId");
                }
            }
        }

        [Column(Storage = "_factorBaseParamId")]
        public string FactorBaseParamId
        {
            get { return _factorBaseParamId; }
            set
            {
                if (_factorBaseParamId != value)
                {
                    SetProperty(ref _factorBaseParamId, value, "FactorBaseParamId");
                }
            }
        }

        [Column(Storage = "_illnessIdMandatory")]
        public string IllnessIdMandatory
        {
            get { return _illnessIdMandatory; }
            set
            {
                if (_illnessIdMandatory != value)
                {
                    SetProperty(ref _illnessIdMandatory, value, "IllnessIdMandatory");
                }
            }
        }

        /// <summary>
        /// Nullable like the other two enum columns, so no allocation order is a valid state
        /// separate from any LimitOrderType member.
        /// </summary>
        [Column(Storage = "_limitAllocationOrder")]
        public LimitOrderType? LimitAllocationOrder
        {
            get { return _limitAllocationOrder; }
            set
            {
                // A switch from null to a member, or between two members, reaches SetProperty;
                // assigning the stored member again does not.
                if (_limitAllocationOrder != value)
                {
                    SetProperty(ref _limitAllocationOrder, value, "LimitAllocationOrder");
                }
            }
        }

        /// <summary>
        /// Held as a string, not as a LimitOrderType, so nothing here ties its text to
        /// LimitAllocationOrder.
        /// </summary>
        [Column(Storage = "_limitManualOrder")]
        public string LimitManualOrder
        {
            get { return _limitManualOrder; }
            set
            {
                if (_limitManualOrder != value)
                {
                    SetProperty(ref _limitManualOrder, value, "LimitManualOrder");
                }
            }
        }

        [Column(Storage = "_planConfirmByEmp")]
        public string PlanConfirmByEmp
        {
            get { return _planConfirmByEmp; }
            set
            {
                if (_planConfirmByEmp != value)
                {
                    SetProperty(ref _planConfirmByEmp, value, "PlanConfirmByEmp");
                }
            }
        }

        [Column(Storage = "_planRegByEmp")]
        public string PlanRegByEmp
        {
            get { return _planRegByEmp; }
            set
            {
                if (_planRegByEmp != value)
                {
                    SetProperty(ref _planRegByEmp, value, "PlanRegByEmp");
                }
            }
        }

        [Column(Storage = "_plannedAbsenceType")]
        public string PlannedAbsenceType
        {
            get { return _plannedAbsenceType; }
            set
            {
                if (_plannedAbsenceType != value)
                {
                    SetProperty(ref _plannedAbsenceType, value, "PlannedAbsenceType");
                }
            }
        }

        [Column(Storage = "_requestConfirmByEmp")]
        public string RequestConfirmByEmp
        {
            get { return _requestConfirmByEmp; }
            set
            {
                if (_requestConfirmByEmp != value)
                {
                    SetProperty(ref _requestConfirmByEmp, value, "RequestConfirmByEmp");
                }
            }
        }

        [Column(Storage = "_requestOnPlanApproval")]
        public string RequestOnPlanApproval
        {
            get { return _requestOnPlanApproval; }
            set
            {
                if (_requestOnPlanApproval != value)
                {
                    SetProperty(ref _requestOnPlanApproval, value, "RequestOnPlanApproval");
                }
            }
        }

        [Column(Storage = "_requestRegByEmp")]
        public string RequestRegByEmp
        {
            get { return _requestRegByEmp; }
            set
            {
                if (_requestRegByEmp != value)
                {
                    SetProperty(ref _requestRegByEmp, value, "RequestRegByEmp");
                }
            }
        }

        [Column(Storage = "_requestRevokeByEmp")]
        public string RequestRevokeByEmp
        {
            get { return _requestRevokeByEmp; }
            set
            {
                if (_requestRevokeByEmp != value)
                {
                    SetProperty(ref _requestRevokeByEmp, value, "RequestRevokeByEmp");
                }
            }
        }

        /// <summary>
        /// Like PlannedAbsenceType, a plain string column with no link to the enum columns enforced
        /// here.
        /// </summary>
        [Column(Storage = "_requestedAbsenceType")]
        public string RequestedAbsenceType
        {
            get { return _requestedAbsenceType; }
            set
            {
                if (_requestedAbsenceType != value)
                {
                    SetProperty(ref _requestedAbsenceType, value, "RequestedAbsenceType");
                }
            }
        }

        /// <summary>
        /// Nullable double: null is a valid state meaning no threshold, and 0 is a stored value.
        /// </summary>
        [Column(Storage = "_sspIsNearToEndThresh")]
        public double? SspIsNearToEndThresh
        {
            get { return _sspIsNearToEndThresh; }
            set
            {
                // NaN never equals NaN, so assigning NaN over a stored NaN calls SetProperty each
                // time; null over null does not.
                if (_sspIsNearToEndThresh != value)
                {
                    SetProperty(ref _sspIsNearToEndThresh, value, "SspIsNearToEndThresh");
                }
            }
        }

        [Column(Storage = "_warnSspIsNearToEnd")]
        public string WarnSspIsNearToEnd
        {
            get { return _warnSspIsNearToEnd; }
            set
            {
                if (_warnSspIsNearToEnd != value)
                {
                    SetProperty(ref _warnSspIsNearToEnd, value, "WarnSspIsNearToEnd");
                }
            }
        }

        /// <summary>
        /// Like WarnSspIsNearToEnd, a free-text string column with no constraint in this class.
        /// </summary>
        [Column(Storage = "_warnSspLimitExceed")]
        public string WarnSspLimitExceed
        {
            get { return _warnSspLimitExceed; }
            set
            {
                // Ordinal string comparison, as in every other string setter here.
                if (_warnSspLimitExceed != value)
                {
                    // Last column of the row; the name literal must keep matching the property if
                    // it is renamed.
                    SetProperty(ref _warnSspLimitExceed, value, "WarnSspLimitExceed");
                }
            }
        }

    }
}
