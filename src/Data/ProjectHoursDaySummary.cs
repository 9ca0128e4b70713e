/*
 * Totals a day by summing InternalQuantity over the base record's Data rows, converted to float.
 */
using Ifs.Uma.Data;
using TimeTracker.Core;
using System.Linq;


namespace TimeTracker.Data
{
	public class ProjectHoursDaySummary : DaySummaryRecord<ProjectTransactionRow>
	{
		public ProjectHoursDaySummary(DayVM vm) : base(vm)
		{
		}

		public override float DayTotal
		{
			get { return (float)Data.Sum(i => i.InternalQuantity); }
		}
	}
}
