/*
 * Wraps one work order time type row for summary display, exposing it as the primary row item and
 * raising a property-changed notification when a different row instance is assigned. Three static
 * layouts choose which fields of that row appear: the id and description by default, the id alone
 * for "LookupField", and both with labels on top for "Lookup".
 */
using System.Linq;
using Ifs.Uma.UI.Controls;
using Ifs.Uma.UI.Summaries;

namespace TimeTracker.Core.Forms
{
    [Summary]
    public class WorkOrderTimeTypeSummary : SummaryBase<WorkOrderTimeTypeSummary>
    {
        private TimeTracker.Data.WorkOrderTimeTypeRow _workOrderTimeType;

        public WorkOrderTimeTypeSummary(TimeTracker.Data.WorkOrderTimeTypeRow workOrderTimeType)
        {
            _workOrderTimeType = workOrderTimeType;
        }

        [SummaryRowItem(IsPrimary = true)]
        public TimeTracker.Data.WorkOrderTimeTypeRow WorkOrderTimeType
        {
            get { return _workOrderTimeType; }
            set
            {
                // The comparison is by reference. Assigning a different object with equal field
                // values still raises the notification, while reassigning the same instance does
                // nothing.
                if (!ReferenceEquals(_workOrderTimeType, value))
                {
                    _workOrderTimeType = value;
                    OnPropertyChanged(() => WorkOrderTimeType);
                }
            }
        }

        [SummaryLayout]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.WorkOrderTimeType.TimeTypeId));
            builder.AddRow(Path(i => i.WorkOrderTimeType.TimeTypeDesc));
        }

        [SummaryLayout(Name = "LookupField")]
        public static void DefaultLayout_LookupField(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.WorkOrderTimeType.TimeTypeId));
        }

        [SummaryLayout(Name = "Lookup")]
        public static void DefaultLayout_Lookup(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.WorkOrderTimeType.TimeTypeId));
            builder.AddRow(Path(i => i.WorkOrderTimeType.TimeTypeDesc));
            builder.SetLabelLocation(Path(i => i.WorkOrderTimeType.TimeTypeId), LabelLocation.OnTop);
            builder.SetLabelLocation(Path(i => i.WorkOrderTimeType.TimeTypeDesc), LabelLocation.OnTop);
        }
    }
}
