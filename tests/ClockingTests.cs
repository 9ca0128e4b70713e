/*
 * Opens the clocking form on days of the demo month in each of its modes: clock in, clock out,
 * lunch, absence and edit. It checks the times the form proposes, the rows it writes and the
 * validation message it puts on each field. Every test opens the form through the Clocking helper,
 * sets fields by id and calls SaveChangesAsync. After a successful save, the test awaits Refresh
 * before reading the day's clocking rows again. A refused save leaves its message on the named
 * field.
 */
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Forms;
using TimeTracker.Core.Forms;
using TimeTracker.Data;
using static TimeTracker.Core.Parameters.ClockingParameters.ClockingType;
using static TimeTracker.Tests.FormHelpers;
using static TimeTracker.Tests.TestApp;

namespace TimeTracker.Tests
{
    public class ClockingTests
    {
        [Fact]
        public async Task ClockInOpensAClockingAndAsksForResults()
        {
            using var t = await StartAsync();
            // Clocking in on day 15 proposes 08:00. Saving creates the day's open clocking and
            // sets its results flag to TRUE.
            var f = await t.Clocking(15, In);
            Assert.Equal(Nov(15, 8), f.InTime);
            Assert.True(await f.SaveChangesAsync());
            await t.Refresh();
            Assert.Equal(Nov(15, 8), t.DayVm(15).OpenDiaryClocking.InTime);
            Assert.Equal("TRUE", t.DayVm(15).EmpDailyScheduleInfo.SyncRequiredRes);

            var overlap = await t.Clocking(13, In);
            // Day 13 already has a row that covers 09:00, so clocking in at that time is refused
            // on InTime.
            overlap.Field("InTime").Value = Nov(13, 9);
            Assert.False(await overlap.SaveChangesAsync());
            Assert.Equal("Time overlaps another interval on this day.", overlap.Field("InTime").ValidationMessage);
        }

        [Fact]
        public async Task ClockOutClosesTheOpenClocking()
        {
            using var t = await StartAsync();
            // Day 15 has no open clocking, so a clock-out there has nothing to close.
            var none = await t.Clocking(15, Out);
            Assert.False(await none.SaveChangesAsync());
            Assert.Equal("Time: there is no open clocking to close.", none.Field("OutTime").ValidationMessage);

            // Day 14's open row starts at 07:56. An out time of 07:00 is refused, and 16:30 closes
            // that row.
            var f = await t.Clocking(14, Out);
            f.Field("OutTime").Value = Nov(14, 7);
            Assert.False(await f.SaveChangesAsync());
            Assert.Equal("Time: the end must be after the start.", f.Field("OutTime").ValidationMessage);
            f.Field("OutTime").Value = Nov(14, 16, 30);
            Assert.True(await f.SaveChangesAsync());
            await t.Refresh();
            Assert.False(t.DayVm(14).HasOpenDiaryClocking);
            Assert.Equal(Nov(14, 16, 30), t.ClockingAt(14, 7, 56).OutTime);
        }

        [Fact]
        public async Task LunchClosesTheOpenRowAndOpensAnother()
        {
            using var t = await StartAsync();
            // With no field changed, lunch closes day 14's open row at 12:00 and opens a new row
            // at 12:30, and both are marked Lunch.
            Assert.True(await (await t.Clocking(14, Lunch)).SaveChangesAsync());
            await t.Refresh();
            var morning = t.ClockingAt(14, 7, 56);
            Assert.Equal((Nov(14, 12), TimePersClass.Lunch), (morning.OutTime.Value, morning.OutPersClass.Value));
            var open = t.DayVm(14).OpenDiaryClocking;
            Assert.Equal((Nov(14, 12, 30), TimePersClass.Lunch), (open.InTime.Value, open.InPersClass.Value));
        }

        [Fact]
        public async Task AbsenceIntervalTakesAnAbsenceCodeAndANote()
        {
            using var t = await StartAsync();
            var f = await t.Clocking(15, Absence);
            // The pick is queued before the tap so that it answers the lookup with DOC. The
            // offered codes are sorted before comparing because their order is not checked.
            t.Lookups.QueuePick<WageCodeSummary>(i => i.WageCode.WageCode == "DOC");
            ((LookupField)f.Field("WageCodeLookup")).Command.Execute();
            Assert.Equal(new[] { "DOC", "SICK", "VAC" }, t.Lookups.Offered.Single().Cast<WageCodeSummary>().Select(i => i.WageCode.WageCode).OrderBy(i => i));
            f.Field("Note").Value = "Dentist";
            // The saved row shows the interval ends at 16:30, so a 17:00 start is refused, while
            // 14:00 is accepted.
            f.Field("InTime").Value = Nov(15, 17);
            Assert.False(await f.SaveChangesAsync());
            Assert.Equal("Start time: the end must be after the start.", f.Field("InTime").ValidationMessage);
            f.Field("InTime").Value = Nov(15, 14);
            Assert.True(await f.SaveChangesAsync());
            await t.Refresh();
            var row = t.ClockingAt(15, 14);
            // The saved row is Absence at both ends and carries DOC and IncrementsExcluded, and
            // the note goes to the day's note row.
            Assert.Equal((Nov(15, 16, 30), TimePersClass.Absence, TimePersClass.Absence, "DOC", TimeProcStatus.IncrementsExcluded),
                (row.OutTime.Value, row.InPersClass.Value, row.OutPersClass.Value, row.WageCode, row.ProcStatus));
            Assert.Equal("Dentist", t.DayVm(15).TimeRegNotesRow.NoteText);
        }

        [Fact]
        public async Task EditAndDeleteAClocking()
        {
            using var t = await StartAsync();
            var f = await t.Clocking(13, Edit, t.ClockingAt(13, 12, 30));
            Assert.Equal(FieldEditState.Edit, f.Form.EditState);
            f.Field("OutTime").Value = Nov(13, 14);
            Assert.True(await f.SaveChangesAsync());
            await t.Refresh();
            Assert.Equal(Nov(13, 14), t.ClockingAt(13, 12, 30).OutTime);

            var d = await t.Clocking(13, Edit, t.ClockingAt(13, 12, 30));
            // The delete asks for confirmation, so the answer is queued first. Afterwards only the
            // 08:00 and 14:30 rows remain.
            t.Dialogs.QueueAnswer(true);
            Assert.True(await d.DeleteAsync());
            await t.Refresh();
            Assert.Equal(new[] { Nov(13, 8), Nov(13, 14, 30) }, t.DayVm(13).TimePersDiaryClockingRows.Select(i => i.InTime.Value));
        }

        [Fact]
        public async Task ClockingChecksMarkTheFieldTheyAreAbout()
        {
            using var t = await StartAsync();
            var f = await t.Clocking(13, Edit, t.ClockingAt(13, 12, 30));
            // Moving the 12:30 row to start at 11:00 runs into the 08:00 row. The edit form names
            // the field as Start time or End time in its messages.
            f.Field("InTime").Value = Nov(13, 11);
            Assert.False(await f.SaveChangesAsync());
            Assert.Equal("Start time overlaps another interval on this day.", f.Field("InTime").ValidationMessage);
            // An end of 10:00, before the 11:00 start, is flagged on OutTime. With 09:00 to 10:00,
            // the overlap is then reported on the end field.
            f.Field("OutTime").Value = Nov(13, 10);
            Assert.False(await f.SaveChangesAsync());
            Assert.Equal("End time: the end must be after the start.", f.Field("OutTime").ValidationMessage);
            f.Field("InTime").Value = Nov(13, 9);
            Assert.False(await f.SaveChangesAsync());
            Assert.Equal("End time overlaps another interval on this day.", f.Field("OutTime").ValidationMessage);

            var lunch = await t.Clocking(14, Lunch);
            // A lunch InTime of 07:30, earlier than the open row's 07:56 start, is refused with
            // the end-before-start message.
            lunch.Field("InTime").Value = Nov(14, 7, 30);
            Assert.False(await lunch.SaveChangesAsync());
            Assert.Equal("Start time: the end must be after the start.", lunch.Field("InTime").ValidationMessage);

            var absence = await t.Clocking(13, Edit, t.ClockingAt(13, 14, 30));
            // The 14:30 row on day 13 is an absence. Changing only its end class breaks the rule
            // that both ends must be Absence.
            absence.Field("OutClass").Value = TimePersClass.Normal;
            Assert.False(await absence.SaveChangesAsync());
            Assert.Equal("Time type: an interval must be Absence at both its start and its end.", absence.Field("OutClass").ValidationMessage);

            var open = await t.Clocking(14, Edit, t.ClockingAt(14, 7, 56));
            // On the open 07:56 row, an end time needs a time type and a time type needs an end
            // time. Each missing one is flagged on its own field.
            open.Field("OutTime").Value = Nov(14, 16);
            Assert.False(await open.SaveChangesAsync());
            Assert.Equal("Time type is required.", open.Field("OutClass").ValidationMessage);
            open.Field("OutTime").Value = null;
            open.Field("OutClass").Value = TimePersClass.Normal;
            Assert.False(await open.SaveChangesAsync());
            Assert.Equal("End time is required.", open.Field("OutTime").ValidationMessage);
        }
    }
}
