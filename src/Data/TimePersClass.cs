/*
 * Six time classes, each mapped by ServerValue to a single-letter server code, with no letter
 * repeated.
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    public enum TimePersClass
    {
		[ServerValue("N")]
		Normal,
		[ServerValue("O")]
		OvertimeCash,
		[ServerValue("F")]
		Absence,
		[ServerValue("L")]
		Lunch,
		[ServerValue("K")]
		OvertimeComp,
		[ServerValue("A")]
		Switch,
	}
}
