/*
 * Gives typed access to the app's local tables and queues two named diary-day operations for
 * submission. Each table property returns GetTable for its row type, and initialization clears the
 * synced system tables before the base class runs. ConfirmDays and UnConfirmDays both build the
 * same four-entry argument dictionary and pass it through SubmitAndApplyChanges, which queues the
 * named method and then submits. TouchAppsComms reads ProtocolVersion when it reports client info.
 */
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Framework.Parameters;
using Ifs.Uma.Framework.Profiles;
using Ifs.Uma.Framework.Security;
using System;
using System.Collections.Generic;

namespace TimeTracker.Data
{
    using Data;

    public class AppsDataContext : DataContext
    {
        /// <summary>
        /// TouchAppsComms.GetClientInfo reports this as the client's protocol version, so changing
        /// it changes what the client reports.
        /// </summary>
        public const string ProtocolVersion = "1.0";
        public const int ProtocolClientRevision = 1;


        /// <summary>
        /// OnInitializeStarted does not clear this table, unlike the roaming profile values below.
        /// </summary>
        public Table<LocalProfileValue> LocalProfileValues
        {
            get { return GetTable<LocalProfileValue>(); }
        }

        public Table<RoamingProfileValue> RoamingProfileValues
        {
            get { return GetTable<RoamingProfileValue>(); }
        }

        public Table<AppParameter> AppParameters
        {
            get { return GetTable<AppParameter>(); }
        }

        public Table<ClientSecurity> ClientSecurities
        {
            get { return GetTable<ClientSecurity>(); }
        }

        public Table<AppUserInfo> UserInfos
        {
            get { return GetTable<AppUserInfo>(); }
        }

        /// <summary>
        /// Empties roaming profile values, app parameters, client securities and user infos on the
        /// given command before the base initialization runs, so the base step starts from those
        /// empty tables; local profile values are left as they are.
        /// </summary>
        protected override void OnInitializeStarted(DbCommand command)
        {
            ClearTable<RoamingProfileValue>(command);
            ClearTable<AppParameter>(command);
            ClearTable<ClientSecurity>(command);
            ClearTable<AppUserInfo>(command);

            base.OnInitializeStarted(command);
        }

        /// <summary>
        /// Returns true whenever SubmitAndApplyChanges returns without throwing; a failure surfaces
        /// as an exception, never as false. The dates go into the arguments unchanged, time of day
        /// included.
        /// </summary>
        public bool ConfirmDays(string companyID, string EmployeeNumber, DateTime startDate, DateTime endDate)
        {
            var args = new Dictionary<string, object>();

            // UnConfirmDays builds the identical four keys, so a key rename must be made in both
            // methods.
            args["COMPANY_ID"] = companyID;
            args["EMP_NO"] = EmployeeNumber;
            args["START_DATE"] = startDate;
            args["END_DATE"] = endDate;

            SubmitAndApplyChanges("ConfirmDiaryDay", args);

            return true;
        }

        /// <summary>
        /// Mirrors ConfirmDays but names UnConfirmDiaryDay, with the same arguments and the same
        /// always-true result.
        /// </summary>
        public bool UnConfirmDays(string companyID, string EmployeeNumber, DateTime startDate, DateTime endDate)
        {
            var args = new Dictionary<string, object>();

            args["COMPANY_ID"] = companyID;
            args["EMP_NO"] = EmployeeNumber;
            args["START_DATE"] = startDate;
            args["END_DATE"] = endDate;

            SubmitAndApplyChanges("UnConfirmDiaryDay", args);
            return true;
        }

        /// <summary>
        /// Performs the given method on submit and submits the changes.
        /// </summary>
        /// <param name="method">The method.</param>
        /// <param name="args">The arguments.</param>
        public void SubmitAndApplyChanges(string method, Dictionary<string, object> args)
        {
            // The call is registered first and the submit runs right after it, so callers need no
            // separate SubmitChanges.
            PerformOnSubmit(method, args);

            SubmitChanges(true);
        }

        /// <summary>
        /// The DbInternal goes straight to the base DataContext; this class keeps no state of its
        /// own beyond the constants.
        /// </summary>
        public AppsDataContext(DbInternal db)
            : base(db) { }

        /// <summary>
        /// Each table property calls GetTable on every access, with no caching in this class.
        /// </summary>
        public Table<AbsenceLimitRow> AbsenceLimits
        {
            get { return GetTable<AbsenceLimitRow>(); }
        }

        public Table<AbsenceTypeRow> AbsenceTypes
        {
            get { return GetTable<AbsenceTypeRow>(); }
        }

        public Table<CompanyOrgRow> CompanyOrgs
        {
            get { return GetTable<CompanyOrgRow>(); }
        }

        /// <summary>
        /// Rows of EmpDailyScheduleInfoRow, at most one per CalDate value because of that type's
        /// unique index.
        /// </summary>
        public Table<EmpDailyScheduleInfoRow> EmpDailyScheduleInfos
        {
            get { return GetTable<EmpDailyScheduleInfoRow>(); }
        }

        public Table<EmployeeRow> Employees
        {
            get { return GetTable<EmployeeRow>(); }
        }

        public Table<HolidayRequestRow> HolidayRequests
        {
            get { return GetTable<HolidayRequestRow>(); }
        }

        public Table<IllnessRow> Illnesses
        {
            get { return GetTable<IllnessRow>(); }
        }

        public Table<ProjectActivityRow> ProjectActivities
        {
            get { return GetTable<ProjectActivityRow>(); }
        }

        public Table<ProjectTransactionRow> ProjectTransactions
        {
            get { return GetTable<ProjectTransactionRow>(); }
        }

        public Table<ResourceGroupRow> ResourceGroups
        {
            get { return GetTable<ResourceGroupRow>(); }
        }

        public Table<SalesPartRow> SalesParts
        {
            get { return GetTable<SalesPartRow>(); }
        }

        public Table<TimeBalanceValueRow> TimeBalanceValues
        {
            get { return GetTable<TimeBalanceValueRow>(); }
        }

        public Table<TimePersDiaryRow> TimePersDiaries
        {
            get { return GetTable<TimePersDiaryRow>(); }
        }

        public Table<TimePersDiaryClockingRow> TimePersDiaryClockings
        {
            get { return GetTable<TimePersDiaryClockingRow>(); }
        }

        public Table<TimePersDiaryResultRow> TimePersDiaryResults
        {
            get { return GetTable<TimePersDiaryResultRow>(); }
        }

        public Table<TimeRegNotesRow> TimeRegNotes
        {
            get { return GetTable<TimeRegNotesRow>(); }
        }

        public Table<TimrepTransactionRow> TimrepTransactions
        {
            get { return GetTable<TimrepTransactionRow>(); }
        }

        public Table<WageCodeRow> WageCodes
        {
            get { return GetTable<WageCodeRow>(); }
        }

        public Table<WorkOrderRow> WorkOrders
        {
            get { return GetTable<WorkOrderRow>(); }
        }

        public Table<WorkOrderCodingRow> WorkOrderCodings
        {
            get { return GetTable<WorkOrderCodingRow>(); }
        }

        public Table<WorkOrderPlanningRow> WorkOrderPlannings
        {
            get { return GetTable<WorkOrderPlanningRow>(); }
        }

        public Table<WorkOrderTaskRow> WorkOrderTasks
        {
            get { return GetTable<WorkOrderTaskRow>(); }
        }

        public Table<WorkOrderTimeTypeRow> WorkOrderTimeTypes
        {
            get { return GetTable<WorkOrderTimeTypeRow>(); }
        }
    }
}
