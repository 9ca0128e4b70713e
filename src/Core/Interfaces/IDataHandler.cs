/*
 * Asynchronous read access to the app's rows. Most methods return every row of one type, while the
 * singular forms take key values and return a single row. ConfirmDays and UnConfirmDays act on one
 * employee's days between two dates and report the outcome as a bool. The transition methods hand
 * back TransitionRow records, one failed row or a sequence of pending rows.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ifs.Uma.Data.Transitions;
using TimeTracker.Data;

namespace TimeTracker.Core.Interfaces
{
    public interface IDataHandler
    {
		Task<IEnumerable<ProjectActivityRow>> GetProjectActivityAsync();
		Task<IEnumerable<ProjectTransactionRow>> GetProjectTransactionsAsync();
        Task<ProjectTransactionRow> GetProjectTransactionAsync(Int64 ProjectTransactionSeq);


		Task<IEnumerable<TimePersDiaryRow>> GetTimePersDiariesAsync();
		Task<IEnumerable<TimePersDiaryResultRow>> GetTimePersDiaryResultsAsync();
		Task<IEnumerable<WorkOrderCodingRow>> GetWorkOrderCodingsAsync();
		Task<WorkOrderCodingRow> GetWorkOrderCodingAsync(Int64 transactionId);
		Task<IEnumerable<CompanyOrgRow>> GetCompanyOrgsAsync();
		Task<IEnumerable<EmpDailyScheduleInfoRow>> GetEmployeeDailyScheduleInfoAsync();
		Task<EmployeeRow> GetEmployeeAsync();
		Task<HolidayRequestRow> GetHolidayRequestAsync(string companyId, string empNo, Int64 requestId);
		Task<IEnumerable<HolidayRequestRow>> GetHolidayRequestsAsync();
        Task<IEnumerable<TimeBalanceValueRow>> GetTimeBalanceValuesAsync();
        Task<IEnumerable<TimePersDiaryClockingRow>> GetTimePersDiaryClockingsAsync();
        Task<IEnumerable<WageCodeRow>> GetWageCodesAsync();
		Task<IEnumerable<TimeRegNotesRow>> GetTimeRegNotesRowAsync();
		/// <summary>
		/// Overload of the list method above; this form takes an account date, company and employee
		/// and returns a single notes row.
		/// </summary>
		Task<TimeRegNotesRow> GetTimeRegNotesRowAsync(DateTime accountDate, string companyId, string empNo);
		/// <summary>
		/// Single-result lookup that needs all seven values, including the enum-typed result type
		/// and wage group.
		/// </summary>
		Task<TimePersDiaryResultRow> GetTimePersDiaryResultAsync(DateTime accountDate, string companyId, string empNo, string orgCode, TimePersResultType transactionType, string wageCode, WageGroup wageGrp);
		Task<TimePersDiaryClockingRow> GetTimePersDiaryClockingRowAsync(DateTime accountDate, string companyId, string empNo, DateTime inStamp, TimeProcStatus procStatus);
		Task<bool> ConfirmDays(string companyID, string EmployeeNumber, DateTime startDate, DateTime endDate);
		Task<bool> UnConfirmDays(string companyID, string EmployeeNumber, DateTime startDate, DateTime endDate);
		Task<IEnumerable<TimrepTransactionRow>> GetTimrepTransactionsAsync();
		Task<IEnumerable<SalesPartRow>> GetSalesPartNoRowsAsync();
		
		Task<IEnumerable<WorkOrderRow>> GetWorkOrderRowsAsync();

		/// <summary>
		/// Returns a single TransitionRow, whereas the pending call below returns a sequence.
		/// </summary>
		Task<TransitionRow> GetFailedTransactionAsync();
		Task<IEnumerable<TransitionRow>> GetPendingTransactionsAsync();
		Task<IEnumerable<AbsenceLimitRow>> GetAbsenceLimitsAsync();
		Task<IEnumerable<AbsenceTypeRow>> GetAbsenceTypesAsync();
		/// <summary>
		/// Returns work orders only for the given item ids, whereas GetWorkOrderRowsAsync takes no
		/// filter.
		/// </summary>
		Task<IEnumerable<WorkOrderRow>> GetWorkOrdersForKeys(IEnumerable<string> itemIds);

		Task<IEnumerable<WorkOrderTaskRow>> GetWorkOrderTaskRowsAsync();
		Task<IEnumerable<ResourceGroupRow>> GetResourceGroupRowsAsync();
		Task<IEnumerable<WorkOrderPlanningRow>> GetWorkOrderPlanningRowsAsync();
		Task<IEnumerable<WorkOrderTimeTypeRow>> GetWorkOrderTimeTypeRowsAsync();
	}
}
