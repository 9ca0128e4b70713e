/*
 * Wraps a DayVM so a calendar cell can bind to derived display values: an alert icon, a set of
 * capped progress percentages, a traffic-light state and a workflow status icon. Every property is
 * computed again on each read from the wrapped DayVM and its TimeTrackerDay, and nothing is
 * cached. The percentages use DayVM.NO_PROGRESS to mean no bar, and State and SubState both depend
 * on JobHoursPercentage. Synchronize swaps the underlying day when the calendar supplies a
 * different day object.
 */
using System;
using System.Linq;
using Ifs.Uma.Controls.CalendarControl;
using Ifs.Uma.Utility;

namespace TimeTracker.Core
{
    public class CalendarDayVM
    {
        public CalendarDayVM(DayVM dayVm)
        {
            DayVm = dayVm;
        }

        public DayVM DayVm { get; private set; }

        #region Display properties

        /// <summary>
        /// The alert shows only for a past day that has schedule data but no transactions. Future
        /// days and unscheduled days never show it.
        /// </summary>
        public bool ShowAlert
        {
            get
            {
                return DayVm.Day.IsInPast && DayVm.HasScheduleData && !DayVm.HasTransactions;
            }
        }

        /// <summary>
        /// The setters are internal, so only code in this assembly fills in the glyph and colour.
        /// </summary>
        public struct StatusIconData
        {
            public Char Icon { get; internal set; }
            public UmaColor Color { get; internal set; }
        }

        #region Statuses for various fields

        /// <summary>
        /// When there is no alert, a blank glyph with a transparent colour is returned instead of
        /// nothing, so the cell layout stays the same either way.
        /// </summary>
        public StatusIconData AlertStatus
        {
            get
            {
                return new StatusIconData
                {
                    Icon = ShowAlert ? '!' : ' ',
                    Color = ShowAlert ? Colors.IndicatorRed : Colors.Transparent,
                };
            }
        }

        #endregion

        #region Progress bar values

        public int PCJobHoursPercentage
        {
            get
            {
                // DayVM.NO_PROGRESS means no bar. Example: 6 booked of 8 present hours gives 75; any
                // result above 100 is capped at 100 before the cast, so zero PresHours gives 100.
                if (DayVm.DailyScheduleHours <= 0 || DayVm.PCTotalHours <= 0)
                    return DayVM.NO_PROGRESS;

                return (int) Math.Min(DayVm.PCTotalHours/DayVm.PresHours*100, 100);
            }
        }

        /// <summary>
        /// Presence hours against scheduled hours. PresHours is not checked, so zero presence gives
        /// 0. Example: 7.5 present of 10 scheduled gives 75.
        /// </summary>
        public int PCWageHoursPercentage
        {
            get
            {
                if (DayVm.DailyScheduleHours <= 0)
                    return DayVM.NO_PROGRESS;

                return Math.Min((int) (DayVm.PresHours/DayVm.DailyScheduleHours*100), 100);
            }
        }

        public int JobHoursPercentage
        {
            get
            {
                // The cast truncates, so 7.99 of 8 hours gives 99, not 100. Example: 6 of 8 gives
                // 75, and 10 of 8 gives 125, which is capped at 100.
                if (DayVm.DailyScheduleHours <= 0 || DayVm.TotalHours <= 0)
                    return DayVM.NO_PROGRESS;

                //Act Hrs / Sch Hrs
                return Math.Min((int) (DayVm.TotalHours/DayVm.DailyScheduleHours*100), 100);
            }
        }

        public int WageHoursPercentage
        {
            get
            {
                if (DayVm.DailyScheduleHours <= 0)
                    return DayVM.NO_PROGRESS;

                // Sums WageHours across every transaction on each read. An empty transaction list
                // gives 0.
                var   totalWageHours = DayVm.TimePersDiariesTransactionResults.Sum(i=>i.WageHours);
                double scheduledHours = DayVm.DailyScheduleHours;

                // Example: 4 wage hours of 8 scheduled gives 50.
                return Math.Min((int)((totalWageHours / scheduledHours) * 100), 100);
            }
        }

        public int PCProjectHoursPercentage
        {
            get
            {
                if (DayVm.DailyScheduleHours <= 0 || DayVm.PCTotalHours <= 0)
                    return DayVM.NO_PROGRESS;

                // Measured against the PC total rather than the schedule: 2 project hours of 8 PC
                // hours gives 25. The work-order value below follows the same rule.
                return Math.Min((int) (DayVm.ProjectHours/DayVm.PCTotalHours*100), 100);
            }
        }

        public int PCWorkOrderHoursPercentage
        {
            get
            {
                if (DayVm.DailyScheduleHours <= 0 || DayVm.PCTotalHours <= 0)
                    return DayVM.NO_PROGRESS;

                return Math.Min((int) (DayVm.WorkOrderHours/DayVm.PCTotalHours*100), 100);
            }
        }

        public int PCAbsenceHoursPercentage
        {
            get
            {
                if (DayVm.DailyScheduleHours <= 0)
                    return DayVM.NO_PROGRESS;

                // Absence against schedule: 4 absent of 8 scheduled gives 50.
                return Math.Min((int) (DayVm.AbsenceHours/DayVm.DailyScheduleHours*100), 100);
            }
        }

        public int PCRemWageHoursPercentage
        {
            get
            {
                if (DayVm.DailyScheduleHours <= 0)
                    return DayVM.NO_PROGRESS;

                // Presence minus absence, measured against schedule: 8 present, 2 absent and 8
                // scheduled gives 75.
                var remainingWageHours = DayVm.PresHours - DayVm.AbsenceHours;
                return Math.Min((int)((remainingWageHours / DayVm.DailyScheduleHours) * 100), 100);
            }
        }

        public bool ShowDayProgress
        {
            // Bar visibility depends on schedule data alone, even when an individual percentage is
            // NO_PROGRESS.
            get { return DayVm.HasScheduleData; }
        }

        /// <summary>
        /// Without schedule data, or for a future day with no job hours, the state is Off.
        /// Otherwise NO_PROGRESS gives Red, exactly 100 gives Green, and anything between gives
        /// Amber. Example: a past day with 6 of 8 hours is Amber, and one with 0 hours is Red.
        /// </summary>
        public DayVM.DisplayState State
        {
            get
            {
                if (DayVm.HasScheduleData)
                {
                    if (!DayVm.Day.IsInFuture || JobHoursPercentage != DayVM.NO_PROGRESS)
                    {
                        if (JobHoursPercentage != DayVM.NO_PROGRESS)
                        {
                            return JobHoursPercentage == 100 ? DayVM.DisplayState.Green : DayVM.DisplayState.Amber;
                        }
                        else return DayVM.DisplayState.Red;
                    }
                }
                return DayVM.DisplayState.Off;
            }
        }

        public SubDisplayState? SubState
        {
            get
            {
                // This follows the same guard as State. Every outcome is Complete except an
                // unconfirmed day that passes the guard and has a JobHoursPercentage of exactly
                // 100, which gives Incomplete.
                return (DayVm.HasScheduleData)
                     ? (( !DayVm.Day.IsInFuture || JobHoursPercentage != DayVM.NO_PROGRESS)
                        ? ( DayVm.Day.IsConfirmed
                            ? SubDisplayState.Complete       // if this is completed, the rest is unimportant
                            : (JobHoursPercentage != 100) ? SubDisplayState.Complete : SubDisplayState.Incomplete)
                        : SubDisplayState.Complete)
                     : SubDisplayState.Complete;
            }
        }

        public enum SubDisplayState { Incomplete, Complete };

        public StatusIconData ProgressStatus
        {
            get
            {
                var day = DayVm.Day;

                // Checks the flags in priority order: transferred, then authorized, then
                // confirmed. A day that is both transferred and authorized shows 'T'. Completed
                // days and plain days both get a blank, transparent icon.
                if (day.IsTransferred)
                    return new StatusIconData
                    {
                        Icon = 'T',
                        Color = Colors.IfsDarkBlue
                    };
                else if (day.IsAuthorized)
                    return new StatusIconData
                    {
                        Icon = 'A',
                        Color = Colors.IfsDarkGreen
                    };
                else if (day.IsConfirmed)
                    return new StatusIconData
                    {
                        Icon = 'C',
                        Color = Colors.IfsYellow
                    };
                else if (day.IsCompleted)
                    return new StatusIconData
                    {
                        Icon = ' ',
                        Color = Colors.Transparent
                    };
                else
                    return new StatusIconData
                    {
                        Icon = ' ',
                        Color = Colors.Transparent
                    };
            }
        }
        #endregion

        #endregion

        public void Synchronize(CalendarDay day)
        {
            // this is used to pass the new day view model to the Swipe page which uses an item collection
            // binding which does not react to change of the base day object (instead the vm needs to be replaced from the item collection)

            if (day != DayVm.Day)
            {
                // The cast throws InvalidCastException when the day is not a TimeTrackerDay. The
                // assignment replaces the day on the DayVM instance held here, so every property
                // above then reads from the new day.
                DayVm.Day = (TimeTrackerDay) day;
            }
        }

    }

}
