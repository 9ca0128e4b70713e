/*
 * Wraps one work-order row for summary display, exposes a key string built from it, and declares
 * static layouts that choose which work-order columns appear and how they are arranged. Every
 * layout method receives only a builder and adds rows of property paths through the WorkOrder
 * property, so the paths resolve against whatever row the instance holds. Replacing that row
 * through the setter raises a change notification.
 */
using Ifs.Uma.UI.Summaries;
using System.Linq;
using TimeTracker.Data;

namespace TimeTracker.Core.Forms
{
    [Summary]
    public class WorkOrderSummary : SummaryBase<WorkOrderSummary>, ISummaryKey
    {
        WorkOrderRow _workOrder;
        public WorkOrderSummary(WorkOrderRow workOrder)
        {
            _workOrder = workOrder;
        }
        
        /// <summary>
        /// Returns null when no row is held; otherwise it concatenates WoNo,
        /// ObjPrimaryKey.KeySeparator and WoNo.ToString() into a single string, so the key changes
        /// whenever WoNo or the held row changes.
        /// </summary>
        public string KeyForSummary
        {
            get { return _workOrder != null ? _workOrder.WoNo + Ifs.Uma.Data.ObjPrimaryKey.KeySeparator + _workOrder.WoNo.ToString() : null; }
        }

        [SummaryRowItem(IsPrimary = true)]
        public WorkOrderRow WorkOrder
        {
            get { return _workOrder; }
            set
            {
                // The check keeps reassignment of the same row from raising a redundant change
                // notification.
                if (_workOrder != value)
                {
                    _workOrder = value;
                    OnPropertyChanged(() => WorkOrder);
                }
            }
        }
        [SummaryLayout]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.WoNo));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.WoDesc));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.Site));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.ReportedBy));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.State));
        }

        [SummaryLayout(Variant="Wide")]
        public static void DefaultLayout_Wide(ISummaryLayoutBuilder builder)
        {
            // The Wide variant pairs number and description in one row, leaving site, reporter and
            // state each on its own row below.
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.WoNo), Path((WorkOrderSummary i) => i.WorkOrder.WoDesc));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.Site));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.ReportedBy));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.State));
        }

        [SummaryLayout(Name="LookupField")]
        public static void DefaultLayout_LookupField(ISummaryLayoutBuilder builder)
        {
            // The LookupField layout keeps only number and description, a shorter form than the
            // other layouts.
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.WoNo));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.WoDesc));
        }

        [SummaryLayout(Name="Lookup")]
        public static void DefaultLayout_Lookup(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.WoNo));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.WoDesc));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.Site));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.ReportedBy));
            builder.AddRow(Path((WorkOrderSummary i) => i.WorkOrder.State));
            // Only the Lookup layout sets label placement, making the Site, ReportedBy and State
            // labels inline. These calls use the same paths as the rows added above, so renaming
            // or removing one of those rows means updating the matching call here.
            builder.SetLabelLocation(Path((WorkOrderSummary i) => i.WorkOrder.Site), Ifs.Uma.UI.Controls.LabelLocation.Inline);
            builder.SetLabelLocation(Path((WorkOrderSummary i) => i.WorkOrder.ReportedBy), Ifs.Uma.UI.Controls.LabelLocation.Inline);
            builder.SetLabelLocation(Path((WorkOrderSummary i) => i.WorkOrder.State), Ifs.Uma.UI.Controls.LabelLocation.Inline);
        }

    }
}
