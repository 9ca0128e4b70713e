/*
 * Reads rows for the time tracking app out of an AppsDataContext and hands them to callers through
 * IDataHandler. Most methods pass a lambda and a label to the inherited WithDataContextAsync,
 * which supplies the context. Each lambda queries one table, and list methods copy the result into
 * an array so the rows are loaded before that call returns. Two lookups instead load a whole table
 * through a sibling method and filter it in memory. The confirm and unconfirm methods forward to
 * operations on the context and pass back its boolean result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;
using Ifs.Uma.Data;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Utility;

namespace TimeTracker.Core.Services
{
    public class DataHandler : DataAccessor<AppsDataContext>, IDataHandler
    {
        /// <summary>
        /// Holds no state of its own, because the context provider, logger and performance logger
        /// all go to the base class, and every query reaches the context only through the base's
        /// WithDataContextAsync.
        /// </summary>
        public DataHandler(IAppsDataContextProvider db, ILogger logger, IPerfLogger perfLogger)
            : base(db, logger, perfLogger)
        {
        }

        public async Task<IEnumerable<ProjectActivityRow>> GetProjectActivityAsync()
        {
            // ToArray runs the query inside the lambda. Returning the bare query would defer
            // enumeration until after WithDataContextAsync had finished with the context, and the
            // same pattern holds for every list method below.
            return await WithDataContextAsync(ctx => ctx.ProjectActivities.ToArray(), "GetProjectActivityAsync");
        }

        public async Task<IEnumerable<ProjectTransactionRow>> GetProjectTransactionsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.ProjectTransactions.ToArray(), "GetProjectTransactionsAsync");
        }

        public async Task<ProjectTransactionRow> GetProjectTransactionAsync(long projectTransactionSeq)
        {
            // SingleOrDefault yields null when no row has this sequence number and throws if two
            // rows share it.
            return await WithDataContextAsync(ctx => ctx.ProjectTransactions.SingleOrDefault(i => i.ProjectTransactionSeq == projectTransactionSeq), "GetProjectTransactionAsync");
        }

        public async Task<IEnumerable<TimePersDiaryRow>> GetTimePersDiariesAsync()
        {
            return await WithDataContextAsync(ctx => ctx.TimePersDiaries.ToArray(), "GetTimePersDiariesAsync");
        }

        public async Task<IEnumerable<TimePersDiaryResultRow>> GetTimePersDiaryResultsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.TimePersDiaryResults.ToArray(), "GetTimePersDiaryResultsAsync");
        }

        public async Task<IEnumerable<WorkOrderCodingRow>> GetWorkOrderCodingsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.WorkOrderCodings.ToArray(), "GetWorkOrderCodingsAsync");
        }

        public async Task<WorkOrderCodingRow> GetWorkOrderCodingAsync(Int64 transactionId)
        {
            // Unlike the project transaction lookup, Single throws when no coding row has the id,
            // so callers get an exception rather than null for a missing id.
            return await WithDataContextAsync(ctx => ctx.WorkOrderCodings.Single(i => i.TransactionId == transactionId), "GetWorkOrderCodingAsync");
        }

        public async Task<IEnumerable<CompanyOrgRow>> GetCompanyOrgsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.CompanyOrgs.ToArray(), "GetCompanyOrgsAsync");
        }

        public async Task<IEnumerable<EmpDailyScheduleInfoRow>> GetEmployeeDailyScheduleInfoAsync()
        {
            return await WithDataContextAsync(ctx => ctx.EmpDailyScheduleInfos.ToArray(), "GetEmployeeDailyScheduleInfoAsync");
        }

        public async Task<EmployeeRow> GetEmployeeAsync()
        {
            // There is no filter, so the table is treated as holding at most one employee: an
            // empty table gives null and two or more rows make SingleOrDefault throw.
            return await WithDataContextAsync(ctx => ctx.Employees.SingleOrDefault(), "GetEmployeeAsync");
        }

        public async Task<HolidayRequestRow> GetHolidayRequestAsync(string companyId, string empNo, long requestId)
        {
            // Loads every holiday request before matching, so the cost grows with the size of the
            // table rather than with the number of matches.
            var holidayRequests = await GetHolidayRequestsAsync();
            // FirstOrDefault returns the first of any duplicate matches instead of throwing, and
            // returns null when company, employee and request id match nothing.
            return holidayRequests.FirstOrDefault(i => i.CompanyId == companyId && i.EmpNo == empNo && i.RequestId == requestId);
        }

        public async Task<IEnumerable<HolidayRequestRow>> GetHolidayRequestsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.HolidayRequests.ToArray(), "GetHolidayRequestsAsync");
        }

        public async Task<IEnumerable<TimeBalanceValueRow>> GetTimeBalanceValuesAsync()
        {
            return await WithDataContextAsync(ctx => ctx.TimeBalanceValues.ToArray(), "GetTimeBalanceValuesAsync");
        }

        public async Task<IEnumerable<TimePersDiaryClockingRow>> GetTimePersDiaryClockingsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.TimePersDiaryClockings.ToArray(), "GetTimePersDiaryClockingsAsync");
        }

        public async Task<IEnumerable<TimrepTransactionRow>> GetTimrepTransactionsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.TimrepTransactions.ToArray(), "GetTimrepTransactionsAsync");
        }

        public async Task<IEnumerable<WageCodeRow>> GetWageCodesAsync()
        {
            return await WithDataContextAsync(ctx => ctx.WageCodes.ToArray(), "GetWageCodesAsync");
        }

        public async Task<bool> ConfirmDays(string companyID, string EmployeeNumber, DateTime startDate, DateTime endDate)
        {
            // The context confirms the date range for the given company and employee, and its
            // boolean result is returned unchanged.
            return await WithDataContextAsync(ctx => ctx.ConfirmDays(companyID, EmployeeNumber, startDate, endDate), "ConfirmDays");
        }

        public async Task<bool> UnConfirmDays(string companyID, string EmployeeNumber, DateTime startDate, DateTime endDate)
        {
            // Mirrors ConfirmDays with the same arguments but forwards to the context's unconfirm
            // operation.
            return await WithDataContextAsync(ctx => ctx.UnConfirmDays(companyID, EmployeeNumber, startDate, endDate), "UnConfirmDays");
        }

        public async Task<IEnumerable<TimeRegNotesRow>> GetTimeRegNotesRowAsync()
        {
            return await WithDataContextAsync(ctx => ctx.TimeRegNotes.ToArray(), "GetTimeRegNotesRowAsync");
        }

        public async Task<TimeRegNotesRow> GetTimeRegNotesRowAsync(DateTime accountDate, string companyId, string empNo)
        {
            // Calls the parameterless overload and filters the full array in memory. Unlike the
            // holiday lookup, SingleOrDefault throws if two notes share the same date, company and
            // employee.
            var notes = await GetTimeRegNotesRowAsync();
            return notes.SingleOrDefault(i => i.AccountDate == accountDate && i.CompanyId == companyId && i.EmpNo == empNo);
        }

        public async Task<TimePersDiaryClockingRow> GetTimePersDiaryClockingRowAsync(DateTime accountDate, string companyId, string empNo, DateTime inStamp, TimeProcStatus procStatus)
        {
            // All five fields, including the processing status, must match, so a clocking with the
            // same in stamp but another status is not returned.
            return await WithDataContextAsync(ctx => ctx.TimePersDiaryClockings.SingleOrDefault(i =>
                i.AccountDate == accountDate && i.CompanyId == companyId && i.EmpNo == empNo &&
                i.InStamp == inStamp && i.ProcStatus == procStatus), "GetTimePersDiaryClockingRowAsync");
        }

        public async Task<TimePersDiaryResultRow> GetTimePersDiaryResultAsync(DateTime accountDate, string companyId, string empNo, string orgCode, TimePersResultType transactionType, string wageCode, WageGroup wageGrp)
        {
            // These seven fields act as the lookup key. A result row found twice for them makes
            // SingleOrDefault throw, and no match gives null.
            return await WithDataContextAsync(ctx => ctx.TimePersDiaryResults.SingleOrDefault(i =>
                i.AccountDate == accountDate &&
                i.CompanyId == companyId &&
                i.EmpNo == empNo &&
                i.OrgCode == orgCode &&
                i.TransactionType == transactionType &&
                i.WageCode == wageCode &&
                i.WageGrp == wageGrp), "GetTimePersDiaryResultAsync");
        }

        public async Task<IEnumerable<WorkOrderTaskRow>> GetWorkOrderTaskRowsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.WorkOrderTasks.ToArray(), "GetWorkOrderTaskRowsAsync");
        }

        public async Task<IEnumerable<ResourceGroupRow>> GetResourceGroupRowsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.ResourceGroups.ToArray(), "GetResourceGroupRowsAsync");
        }

        public async Task<IEnumerable<WorkOrderPlanningRow>> GetWorkOrderPlanningRowsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.WorkOrderPlannings.ToArray(), "GetWorkOrderPlanningRowsAsync");
        }

        public async Task<IEnumerable<WorkOrderTimeTypeRow>> GetWorkOrderTimeTypeRowsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.WorkOrderTimeTypes.ToArray(), "GetWorkOrderTimeTypeRowsAsync");
        }

        public async Task<IEnumerable<SalesPartRow>> GetSalesPartNoRowsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.SalesParts.ToArray(), "GetSalesPartNoRowsAsync");
        }

        public async Task<IEnumerable<WorkOrderRow>> GetWorkOrderRowsAsync()
        {
            return await WithDataContextAsync(ctx => ctx.WorkOrders.ToArray(), "GetWorkOrderRowsAsync");
        }

        public async Task<IEnumerable<WorkOrderRow>> GetWorkOrdersForKeys(IEnumerable<string> keys)
        {
            return await WithDataContextAsync(ctx =>
            {
                var res = new List<WorkOrderRow>();
                // A null key list gives an empty list without touching the work order table.
                if (keys == null)
                    return res;

                var primaryKeys = new List<ObjPrimaryKey>();
                foreach (var key in keys)
                {
                    // Each key string is split into a primary key using the work order entity's
                    // definition, so its values must follow that entity's key layout and
                    // separator.
                    primaryKeys.Add(ObjPrimaryKey.FromKeySeparatedValues(ctx.WorkOrders.Entity, key));
                }
                // All keys are looked up in one FindAll call, and the rows are copied into the
                // list so the result is built before the lambda returns.
                foreach (var row in ctx.WorkOrders.FindAll(primaryKeys))
                    res.Add(row);

                return res;
            }, "GetWorkOrdersForKeys");
        }

        public async Task<TransitionRow> GetFailedTransactionAsync()
        {
            // At most one failed transition is expected: none gives null, and more than one makes
            // SingleOrDefault throw.
            return await WithDataContextAsync(ctx => ctx.TransitionRows.SingleOrDefault(i => i.SyncState == TransitionSyncState.Failed), "GetFailedTransactionAsync");
        }

        public async Task<IEnumerable<TransitionRow>> GetPendingTransactionsAsync()
        {
            // Unlike the failed lookup, any number of pending transitions is returned, including
            // none, and the filter runs before ToArray so only matching rows are loaded.
            return await WithDataContextAsync(ctx => ctx.TransitionRows.Where(i => i.SyncState == TransitionSyncState.Pending).ToArray(), "GetPendingTransactionsAsync");
        }

        public async Task<IEnumerable<AbsenceLimitRow>> GetAbsenceLimitsAsync()
        {
            // Absence limits and absence types below follow the same whole-table pattern with no
            // filtering or ordering, so callers receive the rows in whatever order the context
            // yields them.
            return await WithDataContextAsync(ctx => ctx.AbsenceLimits.ToArray(), "GetAbsenceLimitsAsync");
        }

        public async Task<IEnumerable<AbsenceTypeRow>> GetAbsenceTypesAsync()
        {
            return await WithDataContextAsync(ctx => ctx.AbsenceTypes.ToArray(), "GetAbsenceTypesAsync");
        }
    }
}
