/*
 * Wraps a single wage-code row for display as a summary and declares static layouts that show the
 * wage code and its name. The instance only holds the row, while each layout method receives just
 * a builder and adds rows of property paths that reach into whatever row the instance currently
 * holds.
 */
using Ifs.Uma.UI.Summaries;
using System.Linq;
using TimeTracker.Data;

namespace TimeTracker.Core.Forms
{
    [Summary]
    public class WageCodeSummary : SummaryBase<WageCodeSummary>
    {
        WageCodeRow _wageCode;
        public WageCodeSummary(WageCodeRow wageCode)
        {
            _wageCode = wageCode;
        }

        [SummaryRowItem(IsPrimary = true)]
        public WageCodeRow WageCode
        {
            get { return _wageCode; }
            set
            {
                // Notification is raised only when the new row differs under !=, so assigning the
                // same row again raises no change event.
                if (_wageCode != value)
                {
                    _wageCode = value;
                    OnPropertyChanged(() => WageCode);
                }
            }
        }

        [SummaryLayout]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path((WageCodeSummary i) => i.WageCode.WageCode));
            builder.AddRow(Path((WageCodeSummary i) => i.WageCode.WageName));
        }

        [SummaryLayout(Variant="Wide")]
        public static void DefaultLayout_Wide(ISummaryLayoutBuilder builder)
        {
            // Unlike the default layout, the Wide variant puts code and name side by side in one
            // row instead of two stacked rows.
            builder.AddRow(Path((WageCodeSummary i) => i.WageCode.WageCode), Path((WageCodeSummary i) => i.WageCode.WageName));
        }

        /// <summary>
        /// The LookupField and Lookup layouts repeat the default's two stacked rows, so editing one
        /// of these methods leaves the others unchanged.
        /// </summary>
        [SummaryLayout(Name="LookupField")]
        public static void DefaultLayout_LookupField(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path((WageCodeSummary i) => i.WageCode.WageCode));
            builder.AddRow(Path((WageCodeSummary i) => i.WageCode.WageName));
        }

        [SummaryLayout(Name="Lookup")]
        public static void DefaultLayout_Lookup(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path((WageCodeSummary i) => i.WageCode.WageCode));
            builder.AddRow(Path((WageCodeSummary i) => i.WageCode.WageName));
        }

    }
}
