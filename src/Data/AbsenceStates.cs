/*
 * Nine absence states, including SyncRequired, which HolidayRequestStates does not have.
 */
using TimeTracker.Core;

namespace TimeTracker.Data
{
    public enum AbsenceStates
    {
        SyncRequired,
        Pending,
        Registered,
        Confirmed,
        Approved,
        Suspended,
        Submitted,
        Rejected,
        Cancelled
    }
}
