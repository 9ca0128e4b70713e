namespace TimeTracker.Core.Fields
{
    /// <summary>
    /// Multi-line text editor; only its name is used, as the field type of long texts.
    /// </summary>
    public class LargeTextEdit
    {
    }
}
