/*
 * Data context provider that can also create an AppsDataContext directly.
 */
using Ifs.Uma.Framework;
using TimeTracker.Data;

namespace TimeTracker.Core.Interfaces
{
    public interface IAppsDataContextProvider : IDataContextProvider
    {
        AppsDataContext CreateDataContext();
    }
}
