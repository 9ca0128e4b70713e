/*
 * Adds, edits and deletes project, work order and wage code hours through their forms on days of
 * the demo month. It checks the rows the forms write and the day totals they change. New rows get
 * negative keys, lookups are answered by picks queued just before the tap, and deletes are
 * answered by a dialog answer queued first.
 */
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.UI.Forms;
using TimeTracker.Core;
using TimeTracker.Core.Forms;
using TimeTracker.Core.Parameters;
using TimeTracker.Data;
using static TimeTracker.Tests.FormHelpers;
using static TimeTracker.Tests.TestApp;

namespace TimeTracker.Tests
{
    public class HoursTests
    {
        [Fact]
        public async Task ProjectHoursAreAddedEditedAndDeleted()
        {
            using var t = await StartAsync();
            // The AddProjectHours helper refuses zero hours. A form saved without an activity
            // flags the activity lookup.
            Assert.False(await t.AddProjectHours(14, "MOVE", 0));
            var refused = await t.ProjectHours(t.DayVm(14));
            refused.Field("ProjectResult.InternalQuantity").Value = 4d;
            Assert.False(await refused.SaveChangesAsync());
            Assert.Equal("Activity is required", refused.Field("ProjectActivityLookup").ValidationMessage);

            Assert.True(await t.AddProjectHours(14, "MOVE", 4));
            // The new row has a negative, temporary sequence and takes its description and project
            // from the chosen activity.
            var row = Assert.Single(t.DayVm(14).ProjectTransactions);
            Assert.True(row.ProjectTransactionSeq < 0);
            Assert.Equal(("Moving furniture", "P1001"), (row.ActivityDesc, row.ProjectId));
            Assert.Equal(4, t.DayVm(14).ProjectHours);
            Assert.Equal(SynchronizationState.Pending, t.DayVm(14).SyncState);

            var edit = await t.ProjectHours(t.DayVm(14), row);
            Assert.Equal(FieldEditState.Edit, edit.Form.EditState);
            edit.Field("ProjectResult.InternalQuantity").Value = 6d;
            Assert.True(await edit.SaveChangesAsync());
            await t.Refresh();
            Assert.Equal(6, t.DayVm(14).ProjectHours);

            // Deleting asks for confirmation, so the yes is queued before DeleteAsync. The day's
            // project hours then drop back to 0.
            t.Dialogs.QueueAnswer(true);
            Assert.True(await edit.DeleteAsync());
            await t.Refresh();
            Assert.Empty(t.DayVm(14).ProjectTransactions);
            Assert.Equal(0, t.DayVm(14).ProjectHours);

            // A second activity with the same project, sub-project, description and cost code: the
            // refresh still links day 13's hours, to the first of the two.
            var ctx = t.Db.CreateDataContext();
            // The new activity is stored directly, and Refresh reloads it into the day's
            // activities.
            ctx.ProjectActivities.Attach(new ProjectActivityRow { ActivitySeq = 100005, ActivityNo = "A300", Company = "WLT", Description = "Floor plan design", ProjectId = "P1001", SubProjectId = "10", ReportCostCode = "LABOUR", ShortName = "LAYOUT" });
            ctx.SubmitChanges(false);
            await t.Refresh();
            Assert.Equal(t.DayVm(13).ProjectActivities.First(i => i.ShortName == "DESIGN").ActivityLinkPseudoId, t.DayVm(13).ProjectTransactions.Single().ActivityLinkPseudoId);
        }

        [Fact]
        public async Task WorkOrderHoursAreAddedOnAWorkOrderAndTask()
        {
            using var t = await StartAsync();
            var f = t.Resolve<WorkOrderHoursFormData>();
            await f.LoadAsync(new WorkOrderHoursParameters(t.DayVm(14)));
            // With a quantity but no work order or task, both lookups are flagged.
            f.Field("WorkOrderResult.Quantity").Value = 2d;
            Assert.False(await f.SaveChangesAsync());
            Assert.NotNull(f.Field("WorkOrderLookup").ValidationMessage);
            Assert.NotNull(f.Field("WorkOrderTaskLookup").ValidationMessage);

            t.Lookups.QueuePick<WorkOrderSummary>(i => i.WorkOrder.WoNo == 70001);
            f.Tap("WorkOrderLookup");
            t.Lookups.QueuePick<WorkOrderTaskSummary>(i => i.WorkOrderTask.TaskSeq == 80002);
            f.Tap("WorkOrderTaskLookup");
            // Work order 70001 and task 80002 are picked, but a zero quantity is still refused.
            f.Field("WorkOrderResult.Quantity").Value = 0d;
            Assert.False(await f.SaveChangesAsync());
            Assert.NotNull(f.Field("WorkOrderResult.Quantity").ValidationMessage);

            f.Field("WorkOrderResult.Quantity").Value = 2d;
            Assert.True(await f.SaveChangesAsync());
            await t.Refresh();
            var row = Assert.Single(t.DayVm(14).WorkOrderCodings);
            // The saved coding carries the task's description and a negative, temporary
            // transaction id.
            Assert.Equal((70001L, 80002L, "Inspect ventilation ducts"), (row.WoNo.Value, row.TaskSeq.Value, row.TaskDesc));
            Assert.True(row.TransactionId < 0);
            Assert.Equal(2, t.DayVm(14).WorkOrderHours);
        }

        [Fact]
        public async Task WageCodeHoursOnAManualResultsDay()
        {
            using var t = await StartAsync();
            var f = t.Resolve<WageCodeHoursFormData>();
            // Two hours without a wage code are refused, and the refresh shows nothing was stored
            // for day 21.
            await f.LoadAsync(new WageCodeHoursParameters(t.DayVm(21)));
            var hours = f.Field("DiaryResult.WageHours");
            hours.Value = 2d;
            Assert.False(await f.SaveChangesAsync());
            await t.Refresh();
            Assert.Empty(t.DayVm(21).TimePersDiariesTransactionResults);
            t.Lookups.QueuePick<WageCodeSummary>(i => i.WageCode.WageCode == "NORMAL");
            f.Tap("WageCodeLookup");
            Assert.Equal(new[] { "DOC", "FLEXACC", "NORMAL", "OT50", "VAC" },
                t.Lookups.Offered.Single().Cast<WageCodeSummary>().Select(i => i.WageCode.WageCode).OrderBy(i => i));
            // Zero and negative hours are both refused, with a message on the hours field.
            foreach (var refused in new[] { 0d, -1d })
            {
                hours.Value = refused;
                Assert.False(await f.SaveChangesAsync());
                Assert.NotNull(hours.ValidationMessage);
            }

            hours.Value = 3d;
            Assert.True(await f.SaveChangesAsync());
            await t.Refresh();
            var result = Assert.Single(t.DayVm(21).TimePersDiariesTransactionResults);
            // The saved result is a manual NORMAL row of 3 hours, counted both as presence and as
            // the day's whole total.
            Assert.Equal(("NORMAL", WageGroup.Normal, TimePersResultType.Manually, 3d), (result.WageCode, result.WageGrp, result.TransactionType, result.WageHours.Value));
            Assert.Equal(3, t.DayVm(21).PresHours);
            Assert.Equal(3, t.DayVm(21).TotalHours);
        }
    }
}
