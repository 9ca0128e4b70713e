/*
 * Four processing statuses, each mapped by ServerValue to one server letter.
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    public enum TimeProcStatus
    {
		[ServerValue("T")]
		IncrementsIncluded,
		[ServerValue("U")]
		IncrementsExcluded,
		[ServerValue("I")]
		GrossTime,
		[ServerValue("B")]
		EmergencyService,
	}
}
