/*
 * Six states a work order coding can be in.
 */
namespace TimeTracker.Data
{
	public enum WorkOrderCodingStates
	{
		Reported,
		Authorized,
		Transferred,
		Reposted,
		Notapplicable,
		Overtaken
	}
}
