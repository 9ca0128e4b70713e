/*
 * Three confirmation levels: not confirmed, partly confirmed or fully confirmed.
 */
namespace TimeTracker.Core
{
    public enum ConfirmationStates
    {
        NotConfirmed,

        PartlyConfirmed,

		Confirmed,
    }
}
