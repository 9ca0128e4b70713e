/*
 * Wraps one project activity row as a summary and declares, through static layout methods, which
 * of the row's fields are shown. The row comes in through the constructor and can be replaced
 * through the property, which raises a change notification only when the value actually changes.
 * All four layout methods add the same rows in the same order. They differ only in the Variant or
 * Name given to their SummaryLayout attribute.
 */
using TimeTracker;
using TimeTracker.Data;
using Ifs.Uma.Data;
using Ifs.Uma.UI.Summaries;
using Ifs.Uma.Utility;
using System.Linq;

namespace TimeTracker.Core.Forms
{
    [Summary]
    public class ProjectActivitySummary : SummaryBase<ProjectActivitySummary>
    {
        #region Fields

        private ProjectActivityRow _projectActivity;

        #endregion // Fields

        #region Constructor

        public ProjectActivitySummary( ProjectActivityRow projectActivity )
        {
            // Assigns the field directly rather than through the property, so construction raises
            // no change notification; the argument is stored as given.
            _projectActivity = projectActivity;
        }

        #endregion // Constructor

        #region Public Properties

        [SummaryRowItem( IsPrimary = true )]
        public ProjectActivityRow ProjectActivity
        {
            get { return _projectActivity; }
            set
            {
                // The != check means assigning the row already held does nothing, so listeners are
                // notified only on a real change.
                if ( _projectActivity != value )
                {
                    _projectActivity = value;
                    OnPropertyChanged( () => ProjectActivity );
                }
            }
        }

        #endregion // Public Properties

        #region Summary Layouts

        [SummaryLayout]
        public static void DefaultLayout( ISummaryLayoutBuilder builder )
        {
            // Every path reads through ProjectActivity, so the values shown follow whatever row
            // that property currently holds.
            builder.AddRow( Path( i => i.ProjectActivity.Description ) );
            builder.AddRow( Path( i => i.ProjectActivity.ShortName ) );
            builder.AddRow( Path( i => i.ProjectActivity.ProjectName ) );
            // This row passes two paths to one AddRow call, pairing the report cost code with its
            // cost name.
            builder.AddRow( Path( i => i.ProjectActivity.ReportCostCode ),
                            Path( i => i.ProjectActivity.ReportCostName ) );
        }

        [SummaryLayout( Variant = "Wide" )]
        public static void DefaultLayout_Wide( ISummaryLayoutBuilder builder )
        {
            builder.AddRow( Path( i => i.ProjectActivity.Description ) );
            builder.AddRow( Path( i => i.ProjectActivity.ShortName ) );
            builder.AddRow( Path( i => i.ProjectActivity.ProjectName ) );
            builder.AddRow( Path( i => i.ProjectActivity.ReportCostCode ),
                            Path( i => i.ProjectActivity.ReportCostName ) );
        }

        [SummaryLayout( Name = "LookupField" )]
        public static void DefaultLayout_LookupField( ISummaryLayoutBuilder builder )
        {
            builder.AddRow( Path( i => i.ProjectActivity.Description ) );
            builder.AddRow( Path( i => i.ProjectActivity.ShortName ) );
            builder.AddRow( Path( i => i.ProjectActivity.ProjectName ) );
            builder.AddRow( Path( i => i.ProjectActivity.ReportCostCode ),
                            Path( i => i.ProjectActivity.ReportCostName ) );
        }

        [SummaryLayout( Name = "Lookup" )]
        public static void DefaultLayout_Lookup( ISummaryLayoutBuilder builder )
        {
            builder.AddRow( Path( i => i.ProjectActivity.Description ) );
            builder.AddRow( Path( i => i.ProjectActivity.ShortName ) );
            builder.AddRow( Path( i => i.ProjectActivity.ProjectName ) );
            builder.AddRow( Path( i => i.ProjectActivity.ReportCostCode ),
                            Path( i => i.ProjectActivity.ReportCostName ) );
        }

        #endregion // Summary Layouts
    }
}
