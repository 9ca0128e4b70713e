/*
 * Totals the Quantity of every WorkOrderCodingRow in the day's Data and narrows the sum to float
 * for DayTotal.
 */
using System.Linq;

namespace TimeTracker.Data
{
    public class WorkOrderHoursDaySummary : DaySummaryRecord<WorkOrderCodingRow>
    {
        public WorkOrderHoursDaySummary(Core.DayVM vm)
            : base(vm)
        { }

        public override float DayTotal
        {
            get { return (float)Data.Sum(i => i.Quantity).Value; }
        }
    }
}
