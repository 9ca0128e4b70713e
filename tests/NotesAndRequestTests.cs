/*
 * Exercises the note, absence request and work order forms on days of the demo month. A day note
 * can be added, changed and deleted but never saved blank. An absence request opens with the day's
 * schedule and is read-only once submitted, approved or confirmed. The work order task lookup
 * offers only the tasks of the row's work order. Each test opens its form through a local Open
 * helper, which resolves a fresh form and loads it for a day.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Forms;
using TimeTracker.Core.Forms;
using TimeTracker.Core.Parameters;
using TimeTracker.Core.Summaries;
using TimeTracker.Data;
using static TimeTracker.Tests.FormHelpers;
using static TimeTracker.Tests.TestApp;

namespace TimeTracker.Tests
{
    public class NotesAndRequestTests
    {
        [Fact]
        public async Task DayNoteIsAddedChangedAndDeletedButNeverBlank()
        {
            using var t = await StartAsync();
            // Reloads the day's current note on each call, so the second text is saved over the
            // first rather than as a new note.
            async Task<TimeRegNotesFormData> Open(string text = null)
            {
                var f = t.Resolve<TimeRegNotesFormData>();
                await f.LoadAsync(new NotesParameters(t.DayVm(15)) { Note = t.DayVm(15).TimeRegNotesRow });
                if (text != null) f.Field("Note.NoteText").Value = text;
                return f;
            }
            // Empty and whitespace-only text are both refused.
            foreach (var blank in new[] { "", "   " })
            {
                var f = await Open(blank);
                Assert.False(await f.SaveChangesAsync());
                Assert.Equal("Note is required", f.Field("Note.NoteText").ValidationMessage);
            }
            foreach (var text in new[] { "Call the customer", "Customer called" })
            {
                Assert.True(await (await Open(text)).SaveChangesAsync());
                await t.Refresh();
                Assert.Equal(text, t.DayVm(15).TimeRegNotesRow.NoteText);
            }
            // The delete asks for confirmation, so the answer is queued first. Afterwards the day
            // has no note.
            t.Dialogs.QueueAnswer(true);
            Assert.True(await (await Open()).DeleteAsync());
            await t.Refresh();
            Assert.False(t.DayVm(15).HasNote);
            var other = t.Resolve<TimeRegNotesFormData>();
            // Day 9 has no note, so its form opens in Add state.
            await other.LoadAsync(new NotesParameters(t.DayVm(9)) { Note = t.DayVm(9).TimeRegNotesRow });
            Assert.Equal(FieldEditState.Add, other.Form.EditState);
        }

        [Fact]
        public async Task AbsenceRequestOpensWithTheDaysScheduleAndShowsItsCards()
        {
            using var t = await StartAsync();
            async Task<AbsenceRequestFormData> Open(HolidayRequestRow row)
            {
                var f = t.Resolve<AbsenceRequestFormData>();
                await f.LoadAsync(new AbsenceRequestParameters { VM = t.DayVm(15), HolidayRequestLine = row });
                return f;
            }
            var added = await Open(null);
            Assert.Equal(FieldEditState.Add, added.Form.EditState);
            // A new request defaults to the day's schedule, 08:00 to 16:30.
            Assert.Equal((Nov(15, 8), Nov(15, 16, 30)), (added.HolidayRequestResult.DateFrom.Value, added.HolidayRequestResult.DateTo.Value));

            var requests = t.DayVm(15).HolidayRequests.OrderBy(i => i.RequestId).ToList();
            var card = new AbsenceRequestSummary(requests[1]);
            // The expected dates are built by the same DateTime-to-string concatenation, so they
            // match under the current culture.
            Assert.Equal(("Reason: Afternoon off", "From: " + Nov(6, 12, 30), "To: " + Nov(6, 16, 30), "Confirmed"),
                (card.ConcatenatedDescription, card.ConcatenatedFromDate, card.ConcatenatedToDate, card.AbsenceStatus.Icon));
            // Requests that are submitted, approved or confirmed open read-only.
            foreach (var request in requests.Where(i => i.AbsenceState is AbsenceStates.Approved or AbsenceStates.Confirmed or AbsenceStates.Submitted))
                Assert.Equal(FieldEditState.ReadOnly, (await Open(request)).Form.EditState);
        }

        [Fact]
        public async Task WorkOrderLookupsFilterByTheRowsWorkOrder()
        {
            using var t = await StartAsync();
            async Task<WorkOrderHoursFormData> Open(int november, WorkOrderCodingRow row)
            {
                var f = t.Resolve<WorkOrderHoursFormData>();
                await f.LoadAsync(new WorkOrderHoursParameters(t.DayVm(november)) { WorkOrderCodingRow = row });
                return f;
            }
            ((LookupField)(await Open(13, t.DayVm(13).WorkOrderCodings.Single())).Field("WorkOrderTaskLookup")).Command.Execute();
            // Offered keeps one entry per tap, so Last reads this tap's list, which holds only the
            // two tasks of the row's work order.
            Assert.Equal(new long[] { 80001, 80002 }, t.Lookups.Offered.Last().Cast<WorkOrderTaskSummary>().Select(i => i.WorkOrderTask.TaskSeq));
            ((LookupField)(await Open(15, null)).Field("WorkOrderPlanningLookup")).Command.Execute();
            // On day 15, with no coding row given, the planning lookup offers nothing.
            Assert.Empty(t.Lookups.Offered.Last());
        }
    }
}
