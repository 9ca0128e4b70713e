/*
 * Four options for how an absence calculation period is measured.
 */
namespace TimeTracker.Data
{
	public enum AbsenceCalcPeriodType
	{
		Calendardays,
		Workingdays,
		Workinghours,
		Factorbase
	}
}
