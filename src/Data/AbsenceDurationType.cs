/*
 * Three units in which an absence duration can be expressed.
 */
namespace TimeTracker.Data
{
	public enum AbsenceDurationType
	{
		Calendardays,
		Workingdays,
		Workinghours
	}
}
