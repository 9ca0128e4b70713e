/*
 * Six time bases mapped by ServerValue to the digit strings "1" to "6".
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
	public enum TimrepTimeBase
	{
		[ServerValue("1")]
		ManualClockings,
		[ServerValue("2")]
		GeneratedClockings,
		[ServerValue("3")]
		ManualResults,
		[ServerValue("4")]
		GeneratedResults,
		[ServerValue("5")]
		NoTimeAndAttendanceReporting,
		[ServerValue("6")]
		GrossTimeReporting
	}
}
