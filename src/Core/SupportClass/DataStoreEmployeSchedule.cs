/*
 * Declares an internal class that has no members and no behaviour.
 */
namespace TimeTracker.Core.SupportClass
{
    internal class DataStoreEmployeSchedule
    {        
    }
}
