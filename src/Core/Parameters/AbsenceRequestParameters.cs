/*
 * Bundles a day view model, a holiday request row and optional transition data for an absence
 * request.
 */
using Ifs.Uma.Framework.Data;
using TimeTracker.Data;

namespace TimeTracker.Core.Parameters
{
   public class AbsenceRequestParameters
    {
        public DayVM VM { get; set; }
        public HolidayRequestRow HolidayRequestLine { get; set; }
        public bool IsTransitionEdit { get { return Transition != null; } }
        public TransitionData Transition { get; set; }
    }
}
