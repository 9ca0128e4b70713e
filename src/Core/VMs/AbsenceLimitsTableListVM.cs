/*
 * Presents absence limit rows as a five-column table with fixed headers for type, limit, used,
 * total and last date. The view reads Headers and Columns for the layout and calls GetRowContents
 * per row index to get cells in the same order. Each numeric cell combines a days value and an
 * hours value, and null values show as zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeTracker.Data;

namespace TimeTracker.Core.VMs
{
    /// <summary>
    /// List for display the absence limits.
    /// </summary>
    public class AbsenceLimitsTableListVM
    {
        /// <summary>
        /// Fixed at five entries, so Columns is always 5 and each row must supply its cells in this
        /// order.
        /// </summary>
        public IEnumerable<TableListCellDefinition> Headers { get; } = new List<TableListCellDefinition>
        {
            new TableListCellDefinition { Contents = "Type", Alignment = TableListCellDefinition.CellAlignment.Left },
            new TableListCellDefinition { Contents = "Limit", Alignment = TableListCellDefinition.CellAlignment.Right},
            new TableListCellDefinition { Contents = "Used", Alignment = TableListCellDefinition.CellAlignment.Right },
            new TableListCellDefinition { Contents = "Total", Alignment = TableListCellDefinition.CellAlignment.Right },
            new TableListCellDefinition { Contents = "Last Date", Alignment = TableListCellDefinition.CellAlignment.Right }
        };

        public AbsenceLimitsTableListVM(IEnumerable<AbsenceLimitRow> dataSource)
        {
            this.DataSource = dataSource;
        }

        public int Columns => this.Headers.Count();

        public IEnumerable<AbsenceLimitRow> DataSource { get; private set; }

        public IEnumerable<TableListCellDefinition> GetRowContents(int index)
        {
            // Materialises the source on each call; an index outside the row count throws
            // IndexOutOfRangeException.
            var row = this.DataSource.ToArray()[index];

            return new List<TableListCellDefinition>
            {
                new TableListCellDefinition
                    { Alignment = TableListCellDefinition.CellAlignment.Left, Contents = row.AbsTypeName },
                new TableListCellDefinition
                {
                    Alignment = TableListCellDefinition.CellAlignment.Right,
                    Contents = $"{row.PropLimitDays.GetValueOrDefault():0}:{row.PropLimitHours.GetValueOrDefault():00}"
                },
                new TableListCellDefinition
                {
                    Alignment = TableListCellDefinition.CellAlignment.Right,
                    Contents =
                        $"{row.LimitDaysUsedToday.GetValueOrDefault():0}:{row.LimitHoursUsedToday.GetValueOrDefault():00}"
                },
                new TableListCellDefinition
                {
                    Alignment = TableListCellDefinition.CellAlignment.Right,
                    Contents = $"{row.LimitDaysUsed.GetValueOrDefault():0}:{row.LimitHoursUsed.GetValueOrDefault():00}"
                },
                new TableListCellDefinition
                {
                    Alignment = TableListCellDefinition.CellAlignment.Right,
                    Contents = $"{row.AbsDateTo.GetValueOrDefault():d}"
                }
            };
        }
    }

}
