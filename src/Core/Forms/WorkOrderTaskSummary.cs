/*
 * Wraps one work order task row as a summary and declares, through attributed static methods, how
 * its fields are laid out in rows. Each layout method receives a builder and adds rows of property
 * paths that all lead through the wrapped task. The default layout shows sequence, description,
 * order number, site and organisation on five rows. The wide variant groups those five fields into
 * three rows. The named lookup layouts show either the first two fields only or all five.
 */
using Ifs.Uma.UI;
using Ifs.Uma.UI.Controls;
using Ifs.Uma.UI.Summaries;
using System.Linq;
using TimeTracker.Data;

namespace TimeTracker.Core.Forms
{
   [Summary]
   public class WorkOrderTaskSummary : SummaryBase<WorkOrderTaskSummary>
   {
      private   WorkOrderTaskRow    _workOrderTask;

      public WorkOrderTaskSummary(WorkOrderTaskRow workOrderTask)
      {
         _workOrderTask = workOrderTask;
      }

      [SummaryRowItem(IsPrimary = true)]
	  public   WorkOrderTaskRow    WorkOrderTask
      {
         get { return _workOrderTask; }
         set
         {
            // Assigning a value equal to the current one does nothing, so no change notification
            // fires.
            if (_workOrderTask != value)
            {
               _workOrderTask = value;
               // The lambda identifies the property whose change is announced, letting bound views
               // refresh the whole task row.
               OnPropertyChanged(() => WorkOrderTask);
            }
         }
      }

      [SummaryLayout]
      public static   void   DefaultLayout( ISummaryLayoutBuilder builder )
      {
             builder.AddRow(Path(i => i.WorkOrderTask.TaskSeq))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.TaskDesc))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.OrderNo))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.Site))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.Org))
             ;
      }

      [SummaryLayout(Variant = "Wide")]
      public static   void   DefaultLayout_Wide( ISummaryLayoutBuilder builder )
      {
             // Each call passes two paths where the default layout passes one, so the same five
             // fields fill three rows.
             builder.AddRow(Path(i => i.WorkOrderTask.TaskSeq),Path(i => i.WorkOrderTask.TaskDesc))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.OrderNo))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.Site),Path(i => i.WorkOrderTask.Org))
             ;
      }

      [SummaryLayout(Name = "LookupField")]
      public static   void   DefaultLayout_LookupField( ISummaryLayoutBuilder builder )
      {
             builder.AddRow(Path(i => i.WorkOrderTask.TaskSeq))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.TaskDesc))
             ;
      }

      [SummaryLayout(Name = "Lookup")]
      public static   void   DefaultLayout_Lookup( ISummaryLayoutBuilder builder )
      {
             builder.AddRow(Path(i => i.WorkOrderTask.TaskSeq))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.TaskDesc))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.OrderNo))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.Site))
             ;
             builder.AddRow(Path(i => i.WorkOrderTask.Org))
             ;
            // Label placement runs after all rows exist and covers only order number, site and
            // organisation; sequence and description keep the builder's default placement.
            builder.SetLabelLocation(Path(i => i.WorkOrderTask.OrderNo), LabelLocation.Above);
            builder.SetLabelLocation(Path(i => i.WorkOrderTask.Site), LabelLocation.Above);
            builder.SetLabelLocation(Path(i => i.WorkOrderTask.Org), LabelLocation.Above);
         }


   }

}
