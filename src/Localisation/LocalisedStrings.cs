namespace TimeTracker.Localisation
{
    /// <summary>
    /// The resource type that the summary attributes name (NameResourceType) for their label
    /// keys. It exposes the Reason, From and To strings of <see cref="Resources"/> under the
    /// same keys.
    /// </summary>
    public class LocalisedStrings
    {
        public static string Reason
        {
            get
            {
                return Resources.Reason;
            }
        }

        public static string From
        {
            get
            {
                return Resources.From;
            }
        }

        public static string To
        {
            get
            {
                return Resources.To;
            }
        }
    }
}
