/*
 * Drives the calendar of a started test app through the November 2018 demo month and checks what
 * it shows. The checks cover the month and week layout, day icons, alerts and colours, single and
 * multi-day selection, and per-day hour sums. They also follow the sync state as transactions are
 * queued, synced and refused, and check that confirming and unconfirming days queue transactions.
 * Each test starts its own app with TestApp.StartAsync and disposes it at the end. After a save or
 * sync, a test awaits Refresh before it reads the day view models again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Cloud.Client;
using Ifs.Uma.Data.Transitions;
using Ifs.Uma.Framework.Data;
using Ifs.Uma.Utility;
using TimeTracker.Core;
using TimeTracker.Core.Data;
using TimeTracker.Core.Interfaces;
using TimeTracker.Data;

namespace TimeTracker.Tests
{
    public class CalendarTests
    {
        [Fact]
        public async Task MonthShowsFlagsAlertsAndStates()
        {
            using var t = await TestApp.StartAsync();
            var november = t.Calendar.Calendar.AllMonths.Single(i => i.Date == new DateTime(2018, 11, 1));
            Assert.Equal(30, november.Days.Count());
            // 1 November 2018 is a Thursday, so the first week is partial and the second begins on
            // Monday 5 November.
            Assert.Equal(new DateTime(2018, 11, 5), november.Weeks.ElementAt(1)[0].Date);
            // Reads the progress icon of days 1, 5, 7, 9 and 3 in that order. The expected "TAC  "
            // is T for day 1, A for day 5, C for day 7 and a blank for days 9 and 3.
            string Icons(int d) => new string(new[] { 1, 5, 7, 9, 3 }.Select(i => new CalendarDayVM(t.DayVm(i)).ProgressStatus.Icon).ToArray());
            Assert.Equal("TAC  ", Icons(0));
            // Day 9 shows the alert icon and a red state, while day 13 is green with no alert and
            // day 3 is off.
            var alert = new CalendarDayVM(t.DayVm(9));
            Assert.Equal('!', alert.AlertStatus.Icon);
            Assert.Equal(DayVM.DisplayState.Red, alert.State);
            Assert.Equal(DayVM.DisplayState.Green, new CalendarDayVM(t.DayVm(13)).State);
            Assert.Equal(DayVM.DisplayState.Off, new CalendarDayVM(t.DayVm(3)).State);
            Assert.False(new CalendarDayVM(t.DayVm(13)).ShowAlert);
            Assert.Equal("John Smith", ApplicationData.Instance.LoggedInUserName);
        }

        [Fact]
        public async Task MultiSelectFillsAndSplitsTheRange()
        {
            using var t = await TestApp.StartAsync();
            t.Calendar.Calendar.IsMultiSelectDayAction = true;
            t.Day(12).Selected = true;
            t.Day(16).Selected = true;
            // In multi-select mode a second selection fills every day between the two, so
            // selecting 12 and 16 gives 12 to 16.
            Assert.Equal(new[] { 12, 13, 14, 15, 16 }, t.Calendar.SelectedDays.Select(i => i.Date.Day));
            // Clearing a day inside the range cuts the range there and keeps only the days before
            // it, so clearing 14 leaves 12 and 13.
            t.Day(14).Selected = false;
            Assert.Equal(new[] { 12, 13 }, t.Calendar.SelectedDays.Select(i => i.Date.Day));

            // In single mode one selection gives exactly one day summary, and clearing it leaves
            // nothing selected.
            t.Calendar.Calendar.IsMultiSelectDayAction = false;
            t.Day(20).Selected = true;
            Assert.Equal(new DateTime(2018, 11, 20), t.Calendar.DaySummaries.Single().Day.Date);
            t.Day(20).Selected = false;
            Assert.Empty(t.Calendar.SelectedDays);
        }

        [Fact]
        public async Task DaySummaryAndDetailSumTheDaysRows()
        {
            using var t = await TestApp.StartAsync();
            var day = t.DayVm(13);
            // The total is the sum of the four kinds: 6 + 2 + 4 + 2 = 14.
            Assert.Equal((6, 2, 4, 2, 14), (day.PresHours, day.AbsenceHours, day.ProjectHours, day.WorkOrderHours, day.TotalHours));
            Assert.Equal(3, day.TimePersDiaryClockingRows.Count());
            Assert.Equal("Scheduled hours: 08:00 - 16:30 (Confirmed)", new DayDetailVM { DayVm = t.DayVm(7) }.ProjectHoursDescription);
            Assert.StartsWith("Scheduled hours: 08:00 - 16:30", new DayDetailVM { DayVm = day }.ProjectHoursDescription);
        }

        [Fact]
        public async Task SyncStateShowsPendingResultsErrorsAndResets()
        {
            // The app is activated by hand with a server object that the test keeps, so the test
            // can later make that server refuse requests.
            using var t = await TestApp.StartAsync(false);
            var server = new CloudServer();
            await t.App.ActivateAsync(server);
            t.WireCalendar();
            // Right after activation, the calendar and day 20 are waiting for results: the colour
            // is orange and the sync monitor link is disabled.
            Assert.Equal(SynchronizationState.PendingResults, t.Calendar.SyncState);
            Assert.Equal(SynchronizationState.PendingResults, t.DayVm(20).SyncState);
            Assert.Equal(Colors.IfsWarnOrange, t.Calendar.SyncStateColor);
            Assert.False(t.Calendar.IsSyncMonitorLinkEnabled);

            var results = t.Resolve<IUpdateHandler>();
            // Queuing a result row for day 20 turns the state to Pending and the colour to purple,
            // and enables the monitor link.
            results.Attach(new TimePersDiaryResultRow { AccountDate = new DateTime(2018, 11, 20), CompanyId = "WLT", EmpNo = "1001", OrgCode = "ADMIN", WageCode = "NORMAL", WageHours = 8 });
            await results.SubmitChangesAsync();
            await t.Refresh();
            Assert.Equal(SynchronizationState.Pending, t.Calendar.SyncState);
            Assert.Equal(Colors.IfsPurple, t.Calendar.SyncStateColor);
            Assert.True(t.Calendar.IsSyncMonitorLinkEnabled);

            // A sync sends the queue and sets day 20's results flag to FALSE, which leaves the
            // calendar OK.
            t.Calendar.RequestSync();
            await t.Refresh();
            Assert.Equal("FALSE", t.DayVm(20).EmpDailyScheduleInfo.SyncRequiredRes);
            Assert.Equal(SynchronizationState.OK, t.Calendar.SyncState);

            // While the server refuses, the day becomes Errored and red, and its message ends with
            // a blank line followed by the server's text.
            server.RefuseWith = "Refused";
            await AppTests.SaveNote(t, t.DayVm(15), "Refused note");
            t.Calendar.RequestSync();
            await t.Refresh();
            Assert.Equal(SynchronizationState.Errored, t.DayVm(15).SyncState);
            Assert.Equal(Colors.IfsRed, t.DayVm(15).SyncStateColor);
            Assert.EndsWith("\r\n\r\nRefused", t.DayVm(15).SyncMessage);
        }

        [Fact]
        public async Task ConfirmAndUnconfirmQueueTheRange()
        {
            using var t = await TestApp.StartAsync();
            // The days are passed out of order, with a gap at 14. They are sorted and split into
            // two runs, 12–13 and 15–16, and each run is queued as one ConfirmDiaryDay
            // transaction.
            await t.Calendar.ConfirmDays(new[] { t.Day(16), t.Day(12), t.Day(13), t.Day(15) });
            var queued = (await t.Resolve<IDataHandler>().GetPendingTransactionsAsync()).ToList();
            Assert.Equal(new[] { "ConfirmDiaryDay", "ConfirmDiaryDay" }, queued.Select(i => i.TableName));
            // Each queued transaction is read back into a map from column name to value, so its
            // key and date range can be checked.
            var changes = queued.Select(i => new TransitionData(t.Db, i).GetTransitionChanges().ToDictionary(c => c.Member.DisplayName, c => c.Value)).ToList();
            Assert.Equal(("WLT", "1001"), ((string)changes[0]["COMPANY_ID"], (string)changes[0]["EMP_NO"]));
            Assert.Equal(new[] { "2018-11-12", "2018-11-13", "2018-11-15", "2018-11-16" },
                changes.SelectMany(c => new[] { c["START_DATE"], c["END_DATE"] }).Select(i => ((string)i).Substring(0, 10)));
            Assert.Equal(SynchronizationState.Pending, t.Calendar.SyncState);

            t.DayVm(14).UnConfirm();
            var data = t.Resolve<IDataHandler>();
            // UnConfirm is called without awaiting it, so the loop polls up to 250 × 20 ms (about
            // five seconds) until an UnConfirmDiaryDay transaction appears. The queue then holds
            // the two confirms plus that one.
            for (var i = 0; i < 250 && !(await data.GetPendingTransactionsAsync()).Any(i => i.TableName == "UnConfirmDiaryDay"); i++) await Task.Delay(20);
            Assert.Equal(3, (await data.GetPendingTransactionsAsync()).Count());
        }
    }
}
