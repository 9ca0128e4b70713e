/*
 * Read-only view of one day's float total and its sync state.
 */
using TimeTracker.Core;
namespace TimeTracker.Data
{
	public interface IDaySummaryRecord
	{
		float DayTotal { get; }
		SynchronizationState SyncState { get; }
	}
}
