/*
 * Checks the data layer against the stored demo data. Every parameterless read of the data handler
 * returns rows, and a few reads return known values. Queued and failed transactions mark their
 * rows and days in the calendar's data model. The second test edits a note through the update
 * handler, then sets the queued transition to Failed directly in the database to see how a failure
 * is shown.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.Data;
using Ifs.Uma.Framework.Data;
using TimeTracker.Core;
using TimeTracker.Core.Forms;
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;

namespace TimeTracker.Tests
{
    public class DataTests
    {
        [Fact]
        public async Task DataHandlerReadsEveryStoredTable()
        {
            using var t = await TestApp.StartAsync(false);
            var data = t.Resolve<IDataHandler>();
            // Calls each parameterless reader by reflection, except the two transaction readers,
            // since nothing is queued yet. Each call is awaited and its Task<T>.Result is read. A
            // list must hold at least one row and any other result must be non-null, and the
            // method name labels a failure.
            foreach (var m in typeof(IDataHandler).GetMethods().Where(i => i.GetParameters().Length == 0 && i.Name != "GetFailedTransactionAsync" && i.Name != "GetPendingTransactionsAsync"))
            {
                var task = (Task)m.Invoke(data, null);
                await task;
                var result = task.GetType().GetProperty("Result").GetValue(task);
                Assert.True(result is IEnumerable rows ? rows.Cast<object>().Any() : result != null, m.Name);
            }
            Assert.Equal(4.0, (await data.GetProjectTransactionAsync(5001)).InternalQuantity);
            Assert.Equal(TimePersClass.Absence, (await data.GetTimePersDiaryClockingsAsync()).Single(i => i.WageCode == "DOC").InPersClass);
            var key = new WorkOrderSummary((await data.GetWorkOrderRowsAsync()).First()).KeyForSummary;
            // The extra key matches no work order, so only 70001 comes back.
            Assert.Equal(70001, (await data.GetWorkOrdersForKeys(new[] { key, "1^1" })).Single().WoNo);
            Assert.Empty(await data.GetPendingTransactionsAsync());
        }

        [Fact]
        public async Task DataModelMarksPendingAndFailedRowsAndTheirDays()
        {
            using var t = await TestApp.StartAsync();
            var handler = t.Resolve<IUpdateHandler>();
            var note = t.DayVm(13).TimeRegNotesRow;
            handler.Attach(note);
            note.NoteText = "Changed";
            await handler.SubmitChangesAsync();
            await t.Refresh();
            Assert.Equal(SynchronizationState.Pending, t.Calendar.Data.AllData.OfType<TimeRegNotesRow>().Single(i => i.RowId == note.RowId).SyncState);
            Assert.Equal(new[] { new DateTime(2018, 11, 13) }, t.Calendar.Data.DaysWithPendingTransactions);
            Assert.True(t.Day(13).IsDirty);

            var ctx = t.Db.CreateDataContext();
            // The note edit queued exactly one transition. Marking it Failed with a message keeps
            // it in the table.
            var transition = ctx.TransitionRows.Single();
            ctx.TransitionRows.Attach(transition);
            transition.SyncState = Ifs.Uma.Data.Transitions.TransitionSyncState.Failed;
            transition.ErrorMessage = "Locked";
            ctx.SubmitChanges(false);
            Assert.Single(ctx.TransitionRows);
            await t.Refresh();
            Assert.Equal(new DateTime(2018, 11, 13), t.Calendar.Data.DayWithSyncFailure);
            Assert.True(t.Day(13).HasNotifiableErrors);
            // A failed transition flags day 13 with an error and blocks editing note rows, and it
            // no longer counts as pending.
            Assert.False(t.Calendar.CanEditRecordType(typeof(TimeRegNotesRow)));
            Assert.Empty(t.Calendar.Data.DaysWithPendingTransactions);
        }
    }
}
