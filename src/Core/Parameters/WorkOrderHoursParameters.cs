/*
 * Parameters built from one day view model that also carry a work order coding row.
 */
using TimeTracker.Data;

namespace TimeTracker.Core.Parameters
{
    public class WorkOrderHoursParameters : DayParameters
    {
        public WorkOrderHoursParameters(DayVM day)
            : base(day)
        {
        }
        public WorkOrderCodingRow WorkOrderCodingRow { get; set; }
    }
}
