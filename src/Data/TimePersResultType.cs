/*
 * Ten result types mapped by ServerValue to the strings "1" to "10". These are text, so "10" is a
 * whole two-character string rather than a number.
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
    public enum TimePersResultType
    {
		[ServerValue("1")]
		Calculated,
		[ServerValue("2")]
		Generated,
		[ServerValue("3")]
		Manually,
		[ServerValue("4")]
		External,
		[ServerValue("5")]
		Balance,
		[ServerValue("6")]
		Mixed,
		[ServerValue("7")]
		AbsenceGenerated,
		[ServerValue("8")]
		TemporaryAbsence,
		[ServerValue("9")]
		Additional,
		[ServerValue("10")]
		IncrementGenerated
	}
}
