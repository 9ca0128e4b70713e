/*
 * Wraps one absence type row for display as a summary and raises a change notification when a
 * different row is assigned. The framework finds the four static layout methods through their
 * attributes. The default, LookupField and Lookup layouts each show the id and the name on
 * separate rows, while the Wide variant passes both to a single row.
 */
using Ifs.Uma.UI.Summaries;
using TimeTracker.Data;

namespace TimeTracker.Core.Forms
{
    [Summary]
    public class AbsenceTypeSummary : SummaryBase<AbsenceTypeSummary>
    {
        private AbsenceTypeRow _row;

        public AbsenceTypeSummary(AbsenceTypeRow row)
        {
            _row = row;
        }

        [SummaryRowItem(IsPrimary = true)]
        public AbsenceTypeRow Row
        {
            get { return _row; }
            set
            {
                // The reference comparison means assigning the same instance again raises no
                // notification.
                if (_row != value)
                {
                    _row = value;
                    OnPropertyChanged(() => Row);
                }
            }
        }

        [SummaryLayout]
        public static void DefaultLayout(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path<string>(i => i.Row.AbsenceTypeId));
            builder.AddRow(Path<string>(i => i.Row.AbsenceTypeName));
        }

        [SummaryLayout(Variant="Wide")]
        public static void DefaultLayout_Wide(ISummaryLayoutBuilder builder)
        {
            // Both paths go to one AddRow call, unlike the two calls in the other layouts.
            builder.AddRow(Path<string>(i => i.Row.AbsenceTypeId), Path<string>(i => i.Row.AbsenceTypeName));
        }

        [SummaryLayout(Name = "LookupField")]
        public static void DefaultLayout_LookupField(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path<string>(i => i.Row.AbsenceTypeId));
            builder.AddRow(Path<string>(i => i.Row.AbsenceTypeName));
        }

        [SummaryLayout(Name = "Lookup")]
        public static void DefaultLayout_Lookup(ISummaryLayoutBuilder builder)
        {
            builder.AddRow(Path<string>(i => i.Row.AbsenceTypeId));
            builder.AddRow(Path<string>(i => i.Row.AbsenceTypeName));
        }
    }
}
