/*
 * Five ways of ordering limits, declared without ServerValue attributes.
 */
namespace TimeTracker.Data
{
	public enum LimitOrderType
	{
		Alphabetical,
		ManualStartDate,
		ManualEndDate,
		StartDateManual,
		EndDateManual
	}
}
