/*
 * Nine holiday request states, each tied by ServerValue to a server string identical to its member
 * name. Unlinked has no counterpart in AbsenceStates.
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    public enum HolidayRequestStates
    {
        [ServerValue("Confirmed")]
        Confirmed,
        [ServerValue("Rejected")]
        Rejected,
        [ServerValue("Approved")]
        Approved,
        [ServerValue("Submitted")]
        Submitted,
        [ServerValue("Suspended")]
        Suspended,
        [ServerValue("Cancelled")]
        Cancelled,
        [ServerValue("Registered")]
        Registered,
        [ServerValue("Unlinked")]
        Unlinked,
        [ServerValue("Pending")]
        Pending
    }
}
