namespace TimeTracker.Data
{
    /// <summary>
    /// Server-value overrides for the app's enums: a nested enum named as an app enum gives its
    /// members other [ServerValue] codes. None are needed while every member carries its own.
    /// </summary>
    public static class AppsEnumOverrides
    {
    }
}
