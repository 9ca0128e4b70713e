/*
 * Seven registration statuses mapped by ServerValue to letters. The letter often differs from the
 * member's initial; for example, Closed uses "S".
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    public enum TimeRegStatus
    {
        [ServerValue("O")]
        Open,
        [ServerValue("S")]
        Closed,
        [ServerValue("H")]
        Calculated,
        [ServerValue("A")]
        Manually,
        [ServerValue("B")]
        Blocked,
        [ServerValue("T")]
        Temporary,
        [ServerValue("F")]
        Default
    }
}
