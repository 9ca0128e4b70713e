/*
 * Two-valued completion state: either complete or not complete.
 */
namespace TimeTracker.Core
{
    public enum CompletionStates
    {
        NotComplete,

        Complete,
    }
}
