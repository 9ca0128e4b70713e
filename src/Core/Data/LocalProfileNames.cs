/*
 * Names of the sync settings group and its interval setting.
 */
namespace TimeTracker.Core.Data
{
    public static class LocalProfileNames
    {
        public const string SyncGroupName = "Sync";

        public const string SyncIntervalSettingName = "Interval";
    }
}
