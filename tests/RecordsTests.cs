/*
 * Tests that start the app in try-me mode through TestApp and check what day view models,
 * summaries and forms report for seeded November days. Card turns a summary's layout into the text
 * each path resolves to, so a card can be compared as rows of strings. EditAFailedOrPendingChange
 * activates against a CloudServer whose RefuseWith makes sync fail, then reopens the failed or
 * pending transitions in forms to edit, delete or resend them. Each test disposes its TestApp, and
 * the checks after AddProjectHours rely on its Refresh having settled the calendar.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.UI;
using Ifs.Uma.UI.Forms;
using Ifs.Uma.UI.Summaries;
using TimeTracker.Core;
using TimeTracker.Core.Forms;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Parameters;
using TimeTracker.Core.Summaries;
using TimeTracker.Core.VMs;
using TimeTracker.Data;
using static TimeTracker.Tests.FormHelpers;
using static TimeTracker.Tests.TestApp;

namespace TimeTracker.Tests
{
    public class RecordsTests
    {
        [Fact]
        public async Task AbsenceLimitsTable()
        {
            using var t = await StartAsync();
            // The table is built over day 14's absence limits only.
            var table = new AbsenceLimitsTableListVM(t.DayVm(14).AbsenceLimits);
            Assert.Equal(new[] { "Type", "Limit", "Used", "Total", "Last Date" }, table.Headers.Select(i => i.Contents));
            // Reads every row's cell text by index, from 0 up to the data source's count.
            var rows = Enumerable.Range(0, table.DataSource.Count()).Select(i => table.GetRowContents(i).Select(c => c.Contents).ToArray()).ToList();
            Assert.Equal(3, rows.Count);
            // Each row must have exactly as many cells as the table declares columns.
            Assert.All(rows, i => Assert.Equal(table.Columns, i.Length));
            // Contains ignores row order; the date is formatted with the current culture's short
            // date pattern, so the expectation matches whatever culture runs the test.
            Assert.Contains(new[] { "Vacation", "25:00", "12:04", "12:04", $"{new DateTime(2018, 12, 31):d}" }, rows);
            Assert.Contains(new[] { "Vacation", "5:00", "5:00", "5:00", $"{new DateTime(2019, 3, 31):d}" }, rows);
        }

        /// <summary>The values a summary card shows, row by row, from its layout's paths.</summary>
        static string[][] Card(object summary, Action<ISummaryLayoutBuilder> layout)
        {
            // Runs the layout on a fresh builder, then walks each path from the summary by
            // reflection: "A.B" reads summary.A and then its B. An unknown property name or a null
            // value partway along throws, while a null final value interpolates to an empty
            // string.
            var builder = new SummaryLayoutBuilder();
            layout(builder);
            return builder.Rows.Select(r => r.Select(p => $"{p.Split('.').Aggregate(summary, (o, n) => o.GetType().GetProperty(n).GetValue(o))}").ToArray()).ToArray();
        }

        [Fact]
        public async Task DayRecordsAndCards()
        {
            using var t = await StartAsync();
            var day = t.DayVm(13);
            // Day 13 starts fully synced, with 4 project hours and 2 work order hours.
            Assert.Equal((4f, SynchronizationState.OK), (new ProjectHoursDaySummary(day).DayTotal, new ProjectHoursDaySummary(day).SyncState));
            Assert.Equal((2f, SynchronizationState.OK), (new WorkOrderHoursDaySummary(day).DayTotal, new WorkOrderHoursDaySummary(day).SyncState));
            Assert.Equal(new[] { new[] { "Office relocation" }, new[] { "DESIGN" }, new[] { "Floor plan design" }, new[] { "LABOUR", "Labour" } },
                Card(new ProjectHoursSummary(day.ProjectTransactions.Single()), ProjectHoursSummary.DefaultLayout));
            Assert.Equal(new[] { new[] { "70001", "Replace air filter in server room" }, new[] { "80001", "Replace filter unit" }, new[] { "Technicians" } },
                Card(new WorkOrderHoursSummary(day.WorkOrderCodings.Single()), WorkOrderHoursSummary.DefaultLayout));
            // Ordering the tuples makes the comparison independent of the order the balances are
            // stored in.
            Assert.Equal(new[] { ("COMP", 6.5), ("FLEX", 12.5), ("VACDAYS", 12.5) }, day.TimeBalanceValues.Select(i => (i.BalanceId, i.BalanceValue.Value)).OrderBy(i => i));
            Assert.False(t.DayVm(14).HasTimeBalanceValues);
            Assert.Equal(new TimrepTransactionType?[] { TimrepTransactionType.InNormal, TimrepTransactionType.OutLunch, TimrepTransactionType.InNormal, TimrepTransactionType.InAbsence },
                day.TimrepTransactions.Select(i => i.TimrepTransactionType));

            // Adding 1.5 hours raises the project total from 4 to 5.5 and makes it Pending until
            // synced, while the work order summary, untouched, stays OK.
            Assert.True(await t.AddProjectHours(13, "TEST", 1.5));
            var summary = new ProjectHoursDaySummary(t.DayVm(13));
            Assert.Equal((5.5f, SynchronizationState.Pending), (summary.DayTotal, summary.SyncState));
            Assert.Equal(SynchronizationState.OK, new WorkOrderHoursDaySummary(t.DayVm(13)).SyncState);
        }

        [Fact]
        public async Task EditAFailedOrPendingChange()
        {
            // The calendar is wired only after activation, so its services are resolved from the
            // session that is current then.
            using var t = await StartAsync(false);
            var server = new Ifs.Cloud.Client.CloudServer();
            await t.App.ActivateAsync(server);
            t.WireCalendar();
            Assert.True(await t.AddProjectHours(15, "MOVE", 2.5));
            // While RefuseWith is set the server refuses, so the next sync leaves the calendar
            // Errored with the refusal at the end of its message.
            server.RefuseWith = "Activity A200 is closed";
            t.Calendar.RequestSync();
            await t.Refresh();
            Assert.Equal(SynchronizationState.Errored, t.Calendar.SyncState);
            Assert.EndsWith("Activity A200 is closed", t.Calendar.SyncMessage);
            // Cleared so the resend after the edit is accepted.
            server.RefuseWith = null;
            var data = t.Resolve<IDataHandler>();
            var failed = new TransitionData(t.Db, await data.GetFailedTransactionAsync());

            TransitionEditMapper.Initialize(t.Calendar);
            var opened = 0;
            // The registered action only counts calls, showing that GetCommand maps the failed
            // row's server table name to the ProjectTransactionRow action.
            TransitionEditMapper.RegisterAction(typeof(ProjectTransactionRow), Command.FromMethod(() => opened++));
            TransitionEditMapper.GetCommand(t.Db.GetMetaModel().GetTableFromServerName(failed.TransitionRow.TableName).RowType).Execute();
            Assert.Equal(1, opened);
            var row = TransitionEditMapper.GetTransitionRecord<ProjectTransactionRow>(failed);
            var day = TransitionEditMapper.GetDayVm(row.AccountDay);
            // Opened without its transition the failed row is read-only; passing the transition
            // makes it editable.
            Assert.Equal(FieldEditState.ReadOnly, (await t.ProjectHours(day, row)).Form.EditState);
            var f = await t.ProjectHours(day, row, failed);
            Assert.Equal(FieldEditState.Edit, f.Form.EditState);
            f.Field("ProjectResult.InternalQuantity").Value = 3.25;
            Assert.True(await f.SaveChangesAsync());
            await t.Refresh();
            // Exactly one transaction reaches the server, an Insert carrying the edited 3.25
            // hours, so the edit replaces the refused insert instead of following it.
            var sent = Assert.Single(server.Received);
            Assert.Equal("Insert", sent.Operation);
            Assert.Equal("3.25", new TransitionData(t.Db, sent).GetTransitionChanges().Single(i => i.Member.DisplayName == "Hours").Value);
            Assert.Null(await data.GetFailedTransactionAsync());
            Assert.Equal(SynchronizationState.OK, t.DayVm(15).SyncState);

            // A second row on day 14 is marked failed by hand, then deleted after the queued
            // dialog answer confirms.
            Assert.True(await t.AddProjectHours(14, "MOVE", 4));
            var refused = await t.Transition("project_transaction", "Activity A200 is closed");
            row = TransitionEditMapper.GetTransitionRecord<ProjectTransactionRow>(refused);
            f = await t.ProjectHours(TransitionEditMapper.GetDayVm(row.AccountDay), row, refused);
            t.Dialogs.QueueAnswer(true);
            Assert.True(await f.DeleteAsync());
            await t.Refresh();
            Assert.Null(await data.GetFailedTransactionAsync());
            // The server still holds only the earlier insert, so the deleted row is never sent.
            Assert.Single(server.Received);
            Assert.Equal(SynchronizationState.OK, t.DayVm(14).SyncState);

            var n = t.Resolve<TimeRegNotesFormData>();
            await n.LoadAsync(new NotesParameters(t.DayVm(13)) { Note = t.DayVm(13).TimeRegNotesRow });
            n.Field("Note.NoteText").Value = "Dentist";
            Assert.True(await n.SaveChangesAsync());
            // The saved note's transition is marked failed, then reloaded with it so the form
            // becomes editable.
            var note = await t.Transition("time_reg_notes", "Note too short");
            await n.LoadAsync(new NotesParameters(t.DayVm(13)) { Note = t.DayVm(13).TimeRegNotesRow, Transition = note });
            Assert.Equal(FieldEditState.Edit, n.Form.EditState);
            n.Field("Note.NoteText").Value = "Dentist at 14:30";
            Assert.True(await n.SaveChangesAsync());
            // The resent note keeps the same RowId, has its error cleared and carries the new
            // text.
            var resent = (await data.GetPendingTransactionsAsync()).Single(i => i.RowId == note.TransitionRow.RowId);
            Assert.Null(resent.ErrorMessage);
            Assert.Equal("Dentist at 14:30", new TransitionData(t.Db, resent).GetTransitionChanges().Single(i => i.Member.DisplayName == "Note").Value);
            Assert.Null(await data.GetFailedTransactionAsync());
        }
    }
}
