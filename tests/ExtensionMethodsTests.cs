/*
 * Checks two helper extensions on plain inputs: the temporary sequence number for new rows, and
 * whether a set of calendar days forms one unbroken run.
 */
using System;
using System.Linq;
using Ifs.Uma.Controls.CalendarControl;
using TimeTracker.Core;
using TimeTracker.Core.Helpers;

namespace TimeTracker.Tests
{
    public class ExtensionMethodsTests
    {
        [Fact]
        public void TempSequenceNumberIsBelowEveryNegativeOne()
        {
            // The result is one below the lowest negative, so -3 - 1 = -4. With no negatives, or
            // with null, it is -1.
            Assert.Equal(-4, new long[] { 5, -1, -3 }.TempSequenceNumber());
            Assert.Equal(-1, new long[] { 5, 7 }.TempSequenceNumber());
            Assert.Equal(-1, ((long[])null).TempSequenceNumber());
        }

        [Fact]
        public void IsIncompleteRangeFindsGapsAndDuplicates()
        {
            var calendar = new TimeTrackerCalendarDefinition(new DateTime(2018, 11, 1), new DateTime(2018, 11, 30), DayOfWeek.Monday);
            CalendarDay Day(int d) => calendar.AllDays.Single(i => i.Date.Day == d);
            // A gap or a repeated day makes a range incomplete, but an empty set does not.
            Assert.False(new[] { Day(3), Day(4), Day(5) }.IsIncompleteRange());
            Assert.True(new[] { Day(3), Day(5) }.IsIncompleteRange());
            Assert.True(new[] { Day(3), Day(3) }.IsIncompleteRange());
            Assert.False(new CalendarDay[0].IsIncompleteRange());
        }
    }
}
