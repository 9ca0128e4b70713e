/*
 * Wraps one ProjectTransactionRow as a summary item. Its attributes mark the class, its primary
 * row item and its layouts for the Ifs.Uma summary framework. Each layout picks which row fields
 * are shown and which ones share a line. The "Wide" variant puts the activity description and
 * short name on one line, while the default layout gives them separate lines.
 */
namespace TimeTracker.Core.Summaries
{
   [Ifs.Uma.UI.Summaries.Summary()]
   public class ProjectHoursSummary : Ifs.Uma.UI.Summaries.SummaryBase<ProjectHoursSummary>
   {
      TimeTracker.Data.ProjectTransactionRow _projectTransaction;
      /// <summary>
      /// The field is set directly here, so construction raises no change notification.
      /// </summary>
      public ProjectHoursSummary(TimeTracker.Data.ProjectTransactionRow projectTransaction)
      {
         _projectTransaction = projectTransaction;
      }
      [Ifs.Uma.UI.Summaries.SummaryRowItem(IsPrimary=true)]
      public TimeTracker.Data.ProjectTransactionRow ProjectTransaction
      {
         get
         {
            return _projectTransaction;
         }
         set 
         {
            // A notification is raised only when a different value is assigned. Changes to fields
            // inside the current row raise nothing from this property.
            if (_projectTransaction != value)
            {
               _projectTransaction = value;
               this.OnPropertyChanged(() => ProjectTransaction);
            }
         }
      }
      [Ifs.Uma.UI.Summaries.SummaryLayout()]
      public static void DefaultLayout(Ifs.Uma.UI.Summaries.ISummaryLayoutBuilder builder)
      {
         builder.AddRow(Path(i => i.ProjectTransaction.ProjectName));
         builder.AddRow(Path(i => i.ProjectTransaction.ActivityShortName));
         builder.AddRow(Path(i => i.ProjectTransaction.ActivityDesc));
         // In both layouts the cost code sits beside its description on one line.
         builder.AddRow(Path(i => i.ProjectTransaction.ReportCostCode), Path(i => i.ProjectTransaction.ReportCodeDesc));
      }
      [Ifs.Uma.UI.Summaries.SummaryLayout(Variant = "Wide")]
      public static void DefaultLayout_Wide(Ifs.Uma.UI.Summaries.ISummaryLayoutBuilder builder)
      {
         builder.AddRow(Path(i => i.ProjectTransaction.ProjectName));
         builder.AddRow(Path(i => i.ProjectTransaction.ActivityDesc),Path(i => i.ProjectTransaction.ActivityShortName));
         builder.AddRow(Path(i => i.ProjectTransaction.ReportCostCode), Path(i => i.ProjectTransaction.ReportCodeDesc));
      }
   }
}
