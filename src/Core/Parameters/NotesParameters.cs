/*
 * Single-day parameters that also carry a notes row.
 */
using TimeTracker.Core.Parameters;
using TimeTracker.Data;

namespace TimeTracker.Core.Parameters
{
    public class NotesParameters : DayParameters
    {
        public NotesParameters(DayVM day)
            : base(day)
        {
        }

        public TimeRegNotesRow Note { get; set; }
    }
}
