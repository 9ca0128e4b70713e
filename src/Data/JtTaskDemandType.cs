/*
 * Two task demand kinds, declared without ServerValue attributes.
 */
using Ifs.Uma.Data;

namespace TimeTracker.Data
{
	public enum JtTaskDemandType
	{
		Person,
		Equipment
	}
}
