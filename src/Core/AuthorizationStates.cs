/*
 * Three authorization levels, from none through partial to full.
 */
namespace TimeTracker.Core
{
    public enum AuthorizationStates
    {
        NotAuthorized,

        PartlyAuthorized,

        Authorized,
    }
}
