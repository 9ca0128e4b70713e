/*
 * Single-day parameters that also carry a diary result row for wage code hours.
 */
using TimeTracker.Data;

namespace TimeTracker.Core.Parameters
{
    public class WageCodeHoursParameters : DayParameters
    {
        public WageCodeHoursParameters(DayVM day)
            : base(day)
        {
        }
        public TimePersDiaryResultRow WageHoursLine { get; set; }
    }
}
