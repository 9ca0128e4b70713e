/*
 * Holds one or more day view models and exposes them in date order, with first, last, range and
 * transition helpers.
 */
using Ifs.Uma.Controls.CalendarControl;
using Ifs.Uma.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TimeTracker.Core.Parameters
{
    public class DayParameters
    {
        private IEnumerable<DayVM> _days;

        public DayParameters(DayVM day)
        {
            _days = new[] { day };
        }

        public DayParameters(IEnumerable<DayVM> days)
        {
            // After the HasAny check the given sequence itself is stored, so later changes to it
            // show through.
            if (!days.HasAny()) throw new Exception("Null or empty day(s)");
            _days = days;
        }

        public DayVM Single { get { return Start; } }

        public DayVM Start { get { return DayVms.First(); } }

        public DayVM End { get { return DayVms.Last(); } }

        /// <summary>
        /// Sorted again on every read, so for days 3, 1, 2 Start is 1 and End is 3.
        /// </summary>
        public IEnumerable<DayVM> DayVms { get { return _days.OrderBy(i => (DateTime) i.Day); } }

        public bool IsRange { get { return _days.Count() > 1; } }

        public bool IsTransitionEdit { get { return Transition != null; } }

        public TransitionData Transition { get; set; }
        
    }
}
