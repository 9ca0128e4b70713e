/*
 * Tests that check the hour sums, permitted wage groups and wage codes a DayVM derives for seeded
 * days, and the progress percentages, alert and display state a CalendarDayVM shows for a full, an
 * empty, an off and a partly filled day.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TimeTracker.Core;
using TimeTracker.Data;
using static TimeTracker.Tests.TestApp;

namespace TimeTracker.Tests
{
    public class RulesTests
    {
        [Fact]
        public async Task DayVmSumsWageGroupsAndCodes()
        {
            using var t = await StartAsync();
            var d13 = t.DayVm(13);
            // Day 13's 4 project and 2 work order hours match the totals its summaries report.
            Assert.Equal((6d, 2d, 6d, 4d, 2d, 14d), (d13.PresHours, d13.AbsenceHours, d13.RecordedHours, d13.ProjectHours, d13.WorkOrderHours, d13.TotalHours));
            Assert.Equal((9.5, 0d), (t.DayVm(5).PresHours, t.DayVm(5).AbsenceHours));
            Assert.Equal((4d, 4d), (t.DayVm(6).PresHours, t.DayVm(6).AbsenceHours));
            // Day 14 has nothing recorded, which the calendar tests below treat as empty.
            Assert.Equal((0d, 0d, 0d), (t.DayVm(14).PresHours, t.DayVm(14).AbsenceHours, t.DayVm(14).TotalHours));

            var manual = t.DayVm(21);
            var clockings = t.DayVm(14);
            Assert.Equal(new[] { WageGroup.Normal, WageGroup.Overtime, WageGroup.Absence, WageGroup.Increment, WageGroup.BalanceAccrual, WageGroup.BalanceWithdrawal },
                manual.PermittedWageGroups);
            // The day in variable clockings permits every WageGroup value, while the day in
            // variable manual permits only the six listed.
            Assert.Equal(Enum.GetValues<WageGroup>(), clockings.PermittedWageGroups);
            // Returns codes in the order GetPermittedWageCodes yields them, so each expected array
            // also checks that order.
            string[] Codes(DayVM day, params WageGroup[] groups) => day.GetPermittedWageCodes(groups).Select(i => i.WageCode).ToArray();
            Assert.Equal(new[] { "NORMAL", "OT50" }, Codes(manual, WageGroup.Normal, WageGroup.Overtime));
            Assert.Equal(new[] { "NORMAL", "OT100", "OT50" }, Codes(clockings, WageGroup.Normal, WageGroup.Overtime));
            Assert.Equal(new[] { "DOC", "VAC" }, Codes(manual, WageGroup.Absence));
            Assert.Equal(new[] { "DOC", "PARENT", "SICK", "VAC" }, Codes(clockings, WageGroup.Absence));
            Assert.Equal(TimeProcStatus.IncrementsExcluded, clockings.GetProcStatusForWageCode("DOC"));
            Assert.Equal(TimeProcStatus.IncrementsIncluded, clockings.GetProcStatusForWageCode("NORMAL"));
        }

        [Fact]
        public async Task CalendarDayProgressAlertAndState()
        {
            using var t = await StartAsync();
            var full = new CalendarDayVM(t.DayVm(13));
            Assert.Equal(new[] { 100, 100, 75, 100, 66, 33, 25, 50 }, new[] { full.JobHoursPercentage, full.PCJobHoursPercentage, full.PCWageHoursPercentage,
                full.WageHoursPercentage, full.PCProjectHoursPercentage, full.PCWorkOrderHoursPercentage, full.PCAbsenceHoursPercentage, full.PCRemWageHoursPercentage });
            // A blank icon with no alert goes with the green state.
            Assert.Equal((false, ' ', DayVM.DisplayState.Green), (full.ShowAlert, full.AlertStatus.Icon, full.State));

            var empty = new CalendarDayVM(t.DayVm(14));
            Assert.Equal((true, '!', DayVM.DisplayState.Red), (empty.ShowAlert, empty.AlertStatus.Icon, empty.State));
            // With nothing recorded the job percentages are NO_PROGRESS, but the wage percentage
            // is 0.
            Assert.Equal((DayVM.NO_PROGRESS, DayVM.NO_PROGRESS, 0), (empty.JobHoursPercentage, empty.PCJobHoursPercentage, empty.PCWageHoursPercentage));

            var weekend = new CalendarDayVM(t.DayVm(10));
            // The off day shows neither alert nor progress.
            Assert.Equal((false, false, DayVM.DisplayState.Off), (weekend.ShowAlert, weekend.ShowDayProgress, weekend.State));
            Assert.Equal((DayVM.NO_PROGRESS, DayVM.NO_PROGRESS), (weekend.PCWageHoursPercentage, weekend.PCAbsenceHoursPercentage));

            // Adding 4 hours to the empty day 14 moves it from red to amber with job hours at 50
            // and the alert cleared.
            Assert.True(await t.AddProjectHours(14, "MOVE", 4));
            var partial = new CalendarDayVM(t.DayVm(14));
            Assert.Equal((false, 50, DayVM.DisplayState.Amber), (partial.ShowAlert, partial.JobHoursPercentage, partial.State));
        }
    }
}
