namespace TimeTracker.Core.VMs
{
    /// <summary>
    /// One table cell: its text and horizontal alignment.
    /// </summary>
    public class TableListCellDefinition
    {
        public string Contents { get; set; }

        public CellAligment Alignment { get; set; }

        public enum CellAligment
        {
            Left,
            Right,
            Center
        }
    }
}
