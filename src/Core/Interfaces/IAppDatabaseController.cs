namespace TimeTracker.Core.Interfaces
{
    /// <summary>
    /// The app's local database as the app starts it: the typed data contexts and the meta model.
    /// </summary>
    public interface IAppDatabaseController : IAppsDataContextProvider
    {
    }
}
