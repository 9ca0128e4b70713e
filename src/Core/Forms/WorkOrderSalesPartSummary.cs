/*
 * Wraps one sales part row for summary display and declares four static layouts that show its part
 * number, description, price and GTIN. Each layout method takes a builder and adds rows through
 * property paths rooted at SalesPart. The layouts differ only in how fields are grouped into rows,
 * which fields appear, and where labels sit.
 */
using System.Linq;
using Ifs.Uma.UI.Summaries;
using TimeTracker.Localisation;
using Ifs.Uma.Database;
using System.Linq.Expressions;
using TimeTracker.Data;

namespace TimeTracker.Core.Forms
{
   [Summary]
   public class WorkOrderSalesPartSummary : SummaryBase<WorkOrderSalesPartSummary>
   {
      private SalesPartRow _salesPart;

      public WorkOrderSalesPartSummary(SalesPartRow salesPart)
      {
         _salesPart = salesPart;
      }

      [SummaryRowItem(IsPrimary = true)]
      public SalesPartRow SalesPart
      {
         get
         {
            return _salesPart;
         }
         set
         {
            // The inequality check skips the change notification when the same row is assigned
            // again, so listeners hear only of an actual replacement.
            if (_salesPart != value)
            {
               _salesPart = value;
               OnPropertyChanged(() => SalesPart);
            }
         }
      }

      [SummaryLayout]
      public static void DefaultLayout(ISummaryLayoutBuilder builder)
      {       
         builder.AddRow(Path(i => i.SalesPart.SalesPartNo));             
         builder.AddRow(Path(i => i.SalesPart.Description));             
         builder.AddRow(Path(i => i.SalesPart.Price));             
         builder.AddRow(Path(i => i.SalesPart.Gtin));             
      }

      [SummaryLayout(Variant = "Wide")]
      public static void DefaultLayout_Wide(ISummaryLayoutBuilder builder)
      {       
         // Part number and description share the first row here, which gives three rows instead of
         // the default four.
         builder.AddRow(Path(i => i.SalesPart.SalesPartNo), Path(i => i.SalesPart.Description));             
         builder.AddRow(Path(i => i.SalesPart.Price));             
         builder.AddRow(Path(i => i.SalesPart.Gtin));             
      }

      [SummaryLayout(Name="LookupField")]
      public static void DefaultLayout_LookupField(ISummaryLayoutBuilder builder)
      {       
         // Only number and description are shown here, with no price or GTIN.
         builder.AddRow(Path(i => i.SalesPart.SalesPartNo));
         builder.AddRow(Path(i => i.SalesPart.Description));             
      }

      [SummaryLayout(Name="Lookup")]
      public static void DefaultLayout_Lookup(ISummaryLayoutBuilder builder)
      {       
         builder.AddRow(Path(i => i.SalesPart.SalesPartNo));             
         builder.AddRow(Path(i => i.SalesPart.Description));             
         builder.AddRow(Path(i => i.SalesPart.Price));             
         builder.AddRow(Path(i => i.SalesPart.Gtin));
         // Only price and GTIN get left-placed labels; the number and description rows keep the
         // builder's default placement.
         builder.SetLabelLocation(Path(i => i.SalesPart.Price), Ifs.Uma.UI.Controls.LabelLocation.Left);
         builder.SetLabelLocation(Path(i => i.SalesPart.Gtin), Ifs.Uma.UI.Controls.LabelLocation.Left);
      }
   }
}
