/*
 * Presents one work order coding row as a summary. The row is held in one field, set by the
 * constructor or by the primary property, whose setter notifies listeners only when the row
 * changes. The single layout shows the order number with its description, the task sequence with
 * the task description, then the resource group.
 */
using Ifs.Uma.Controls;
using Ifs.Uma.UI.Summaries;
using Ifs.Uma.Utility;
using Ifs.Uma.UI.Controls;
using TimeTracker.Data;


namespace TimeTracker.Core.Summaries
{
    [SummaryAttribute] 
    public class WorkOrderHoursSummary : SummaryBase<WorkOrderHoursSummary>
    {
        private WorkOrderCodingRow _workOrderTransaction;

        public WorkOrderHoursSummary(WorkOrderCodingRow workOrderTransaction)
        {   
            _workOrderTransaction = workOrderTransaction;
        }

        [SummaryRowItemAttribute(IsPrimary = true)]
        public WorkOrderCodingRow WorkOrderTransaction
        {
            get { return _workOrderTransaction; }
            set 
            { 
                if (_workOrderTransaction != value)
                {
                    _workOrderTransaction = value; 
                    OnPropertyChanged(() => WorkOrderTransaction);
                }
            }
        }

        [SummaryLayoutAttribute]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.WorkOrderTransaction.WoNo),
                            Path(i => i.WorkOrderTransaction.WoDesc));
            builder.AddRow(Path(i => i.WorkOrderTransaction.TaskSeq),
                                Path(i => i.WorkOrderTransaction.TaskDesc));
            builder.AddRow(Path(i => i.WorkOrderTransaction.ResourceGroupDesc));
            // Places the labels for the resource group and the task sequence to the right of their
            // values.
            builder.SetLabelLocation(Path(i => i.WorkOrderTransaction.ResourceGroupDesc), LabelLocation.Right);
            builder.SetLabelLocation(Path(i => i.WorkOrderTransaction.TaskSeq), LabelLocation.Right); 
            
        }
    }


}
