/*
 * Parameters built from one day view model that also carry a project transaction row.
 */
using TimeTracker.Data;

namespace TimeTracker.Core.Parameters
{
    public class ProjectHoursParameters : DayParameters
    {
        public ProjectHoursParameters(DayVM day)
            : base(day)
        {
        }
        public ProjectTransactionRow ProjectHoursLine { get; set; }
    }
}
