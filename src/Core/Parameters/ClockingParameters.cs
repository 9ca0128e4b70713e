/*
 * Extends the day parameters with a clocking kind and an optional clocking row. It also exposes
 * views over only those days that have schedule data, kept in the base date order.
 */
using System.Collections.Generic;
using System.Linq;
using TimeTracker.Data;

namespace TimeTracker.Core.Parameters
{
    public class ClockingParameters : DayParameters
    {
        public enum ClockingType
        {
            In,
            Out,
            Lunch,
            Edit,
            Absence
        }

        public ClockingParameters(DayVM day) : base(day)
        {
        }
        public ClockingParameters(IEnumerable<DayVM> days) : base(days)
        {
        }
        public ClockingType Type { get; set; }

        public TimePersDiaryClockingRow ClockingRow { get; set; }

        public bool HasSchedule { get { return ScheduleDayVms.Any(); } }

        /// <summary>
        /// True only when two or more days have schedule data; the filter is re-run on every read.
        /// </summary>
        public bool IsScheduleRange { get { return ScheduleDayVms.Count() > 1; } }

        public IEnumerable<DayVM> ScheduleDayVms { get { return DayVms.Where(i => i.HasScheduleData); } }

        public DayVM ScheduleSingle { get { return ScheduleStart; } }

        /// <summary>
        /// ScheduleStart, ScheduleEnd and ScheduleSingle throw when no day has schedule data, so
        /// check HasSchedule first.
        /// </summary>
        public DayVM ScheduleStart { get { return ScheduleDayVms.First(); } }

        public DayVM ScheduleEnd { get { return ScheduleDayVms.Last(); } }
        
    }
}
