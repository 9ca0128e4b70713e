/*
 * Describes one table cell: its text and whether it aligns left, right or centre.
 */
namespace TimeTracker.Core.VMs
{
    public class TableListCellDefinition
    {
        public string Contents { get; set; }

        public CellAlignment Alignment { get; set; }

        public enum CellAlignment
        {
            Left,
            Right,
            Center
        }
    }
}
