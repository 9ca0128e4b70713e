/*
 * Wraps one resource group row for display as a summary, and declares in static layout methods
 * which of its columns each layout shows. Replacing the row raises change notification. The layout
 * methods only describe rows by property paths starting from ResourceGroup. Default and
 * LookupField show parent sequence and description on separate rows, Wide puts both on one row,
 * and Lookup shows group, description and sequence, with the sequence label on top.
 */
using System.Linq;

using Ifs.Uma.UI.Controls;
using Ifs.Uma.Database;
using Ifs.Uma.Services;
using Ifs.Uma.UI.Summaries;
using Ifs.Uma.UI.Navigation;
using Ifs.Uma.UI;

using TimeTracker.Data;
using TimeTracker.Localisation;
using TimeTracker.Core.Forms;

namespace TimeTracker.Core.Forms
{
    [Summary]
    public class WorkOrderResourceGroupSummary : SummaryBase<WorkOrderResourceGroupSummary>
    {
        private ResourceGroupRow _resourceGroup;

        #region Constructors

        public WorkOrderResourceGroupSummary(ResourceGroupRow resourceGroup)
        {
            _resourceGroup = resourceGroup;
        }

        #endregion

        #region Properties

        [SummaryRowItem(IsPrimary = true)]
        public ResourceGroupRow ResourceGroup
        {
            get { return _resourceGroup; }
            set
            {
                // Compares by reference, so assigning the same row object again raises no
                // notification, while a different object with equal contents does.
                if (!ReferenceEquals(_resourceGroup, value))
                {
                    _resourceGroup = value;
                    OnPropertyChanged(() => ResourceGroup);
                }
            }
        }

        #endregion

        #region DefaultLayout

        [SummaryLayout]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.ResourceGroup.ResourceParentSeq));
            builder.AddRow(Path(i => i.ResourceGroup.ResourceGroupDescription));
        }

        [SummaryLayout(Variant = "Wide")]
        public static void DefaultLayout_Wide(ISummaryLayoutBuilder builder)
        {
            // Passing both paths to one AddRow call puts them side by side on a single row, unlike
            // the two calls in the default layout.
            builder.AddRow(
                    Path(i => i.ResourceGroup.ResourceParentSeq),
                    Path(i => i.ResourceGroup.ResourceGroupDescription));
        }

        #endregion

        #region LookupField

        [SummaryLayout(Name = "LookupField")]
        public static void DefaultLayout_LookupField(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.ResourceGroup.ResourceParentSeq));
            builder.AddRow(Path(i => i.ResourceGroup.ResourceGroupDescription));
        }

        #endregion

        #region Lookup

        [SummaryLayout(Name = "Lookup")]
        public static void DefaultLayout_Lookup(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path(i => i.ResourceGroup.ResourceGroup));
            builder.AddRow(Path(i => i.ResourceGroup.ResourceGroupDescription));
            builder.AddRow(Path(i => i.ResourceGroup.ResourceSeq));
            // Uses the same path as the row added just above, so only the sequence field's label
            // moves.
            builder.SetLabelLocation(Path(i => i.ResourceGroup.ResourceSeq), LabelLocation.Top);
        }

        #endregion

    }
}
