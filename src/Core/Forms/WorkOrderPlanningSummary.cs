/*
 * Wraps a single work order planning row so it can be shown as a summary, exposing that row
 * through a change-notifying property marked as the primary item. Three static layout methods,
 * each tagged with a layout attribute, build rows from property paths into the wrapped row. The
 * default layout lists ten planning fields, "LookupField" shows only the plan line number, and
 * "Lookup" lists the same ten fields with their labels on the right. The layouts only describe
 * paths, and values are read from whichever row the instance currently holds.
 */
using Ifs.Uma.Data;
using Ifs.Uma.Database;
using Ifs.Uma.UI.Controls;
using Ifs.Uma.UI.Summaries;
using TimeTracker.Data;
namespace TimeTracker.Core.Forms
{
    [Summary]
    public class WorkOrderPlanningSummary : SummaryBase<WorkOrderPlanningSummary>
    {
        private WorkOrderPlanningRow _workOrderPlanning;
        /// <summary>
        /// Stores the row directly without raising a change notification and without checking for
        /// null.
        /// </summary>
        public WorkOrderPlanningSummary(WorkOrderPlanningRow workOrderPlanning)
        {
            _workOrderPlanning = workOrderPlanning;
        }

        [SummaryRowItem(IsPrimary = true)]
        public WorkOrderPlanningRow WorkOrderPlanning
        {
            get { return _workOrderPlanning; }
            set 
            {
                // Only a different value raises OnPropertyChanged, so assigning the same row again
                // notifies no listeners.
                if (_workOrderPlanning != value)
                {
                    _workOrderPlanning = value;
                    OnPropertyChanged(() => WorkOrderPlanning);
                }
            }
        }

        [SummaryLayout]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {
            // Rows are added in this order, from plan line number down to discount.
            builder.AddRow(Path(i=>i.WorkOrderPlanning.PlanLineNo));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.WoNo));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.WoDesc));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.TaskDesc));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.SalesPartNo));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.Quantity));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.Cost));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.SalesPrice));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.SaleUnitPrice));
            builder.AddRow(Path(i=>i.WorkOrderPlanning.Discount));
        }
        /// <summary>
        /// The "LookupField" layout reduces the summary to the plan line number alone.
        /// </summary>
        [SummaryLayout(Name = "LookupField")]
        public static void DefaultLayout_LookupField(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.WorkOrderPlanning.PlanLineNo));
        }
        [SummaryLayout(Name = "Lookup")]
        public static void DefaultLayout_Lookup(ISummaryLayoutBuilder builder)
        {
            // These are the same ten paths as the default layout, so a field added to one list
            // must also be added to the other by hand.
            builder.AddRow(Path(i => i.WorkOrderPlanning.PlanLineNo));
            builder.AddRow(Path(i => i.WorkOrderPlanning.WoNo));
            builder.AddRow(Path(i => i.WorkOrderPlanning.WoDesc));
            builder.AddRow(Path(i => i.WorkOrderPlanning.TaskDesc));
            builder.AddRow(Path(i => i.WorkOrderPlanning.SalesPartNo));
            builder.AddRow(Path(i => i.WorkOrderPlanning.Quantity));
            builder.AddRow(Path(i => i.WorkOrderPlanning.Cost));
            builder.AddRow(Path(i => i.WorkOrderPlanning.SalesPrice));
            builder.AddRow(Path(i => i.WorkOrderPlanning.SaleUnitPrice));
            builder.AddRow(Path(i => i.WorkOrderPlanning.Discount));

            // Each call names a path already added above, and all ten rows get their label moved
            // to the right.
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.PlanLineNo), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.WoNo), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.WoDesc), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.TaskDesc), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.SalesPartNo), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.Quantity), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.Cost), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.SalesPrice), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.SaleUnitPrice), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderPlanning.Discount), LabelLocation.Right);
        }
    }
}
