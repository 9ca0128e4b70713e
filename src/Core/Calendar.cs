/*
 * Specializes the calendar control's definition, day and month types for time tracking. The
 * definition's factory overrides return TimeTrackerMonth and TimeTrackerDay objects, and the
 * accessors hidden with new rely on that when they cast the base collections back to those types.
 * Days carry four independent workflow flags, and only IsAuthorized gates their edit options.
 * Months and the whole definition report dirty when any day they contain is dirty.
 */
using Ifs.Uma.Controls.CalendarControl;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TimeTracker.Core
{
    public class TimeTrackerCalendarDefinition : CalendarDefinition
    {
        public TimeTrackerCalendarDefinition(
            DateTime from,
            DateTime to,
            DayOfWeek startDayOfWeek)
            : base(
                from,
                to,
                startDayOfWeek)
        {
        }

        /// <summary>
        /// Evaluated on each read by scanning the days. Any stops at the first dirty day and gives
        /// false when the calendar has no days.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return AllDays.Any(i => i.IsDirty);
            }
        }

        /// <summary>
        /// Hiding with new means only callers that hold a TimeTrackerCalendarDefinition reference
        /// get typed days. Select is lazy, so each cast happens during enumeration and throws
        /// InvalidCastException for any day that CreateDay below did not build.
        /// </summary>
        public new IEnumerable<TimeTrackerDay> AllDays
        {
            get
            {
                return base.AllDays.Select(i => (TimeTrackerDay)i);
            }
        }

        public new IEnumerable<TimeTrackerMonth> AllMonths
        {
            get
            {
                return base.AllMonths.Select(i => (TimeTrackerMonth)i);
            }
        }

        /// <summary>
        /// A plain cast, so a null base selection stays null and a non-TimeTrackerDay throws.
        /// </summary>
        public new TimeTrackerDay SelectedDay
        {
            get
            {
                return (TimeTrackerDay)base.SelectedDay;
            }
        }

        public new IEnumerable<TimeTrackerDay> SelectedDays
        {
            get
            {
                return base.SelectedDays.Select(i => (TimeTrackerDay)i);
            }
        }

        /// <summary>
        /// Same cast rule as SelectedDay: null passes through and any other month type throws.
        /// </summary>
        public new TimeTrackerMonth SelectedMonth
        {
            get
            {
                return (TimeTrackerMonth)base.SelectedMonth;
            }
        }

        public override CalendarMonth CreateMonth(CalendarDefinition calendar, DateTime month)
        {
            // implemented by base if not overriden, but if inheriting from a new base Month class
            // then it needs to be overriden here.

            return new TimeTrackerMonth(calendar, month);
        }

        public override CalendarDay CreateDay(CalendarDefinition calendar, DateTime date)
        {
            // implemented by base if not overriden, but if inheriting from a new base Day class
            // then it needs to be overriden here.

            return new TimeTrackerDay(calendar, date);
        }

        /// <summary>
        /// Forwards the arguments unchanged to the base initialization.
        /// </summary>
        protected override void Initialize(DateTime from,
                                           DateTime to,
                                           DayOfWeek startDayOfWeek)
        {
            base.Initialize(from,
                            to,
                            startDayOfWeek);
        }
    }

    /// <summary>
    /// The four flags below are plain settable booleans. Nothing here enforces an order between
    /// them or keeps them consistent with each other.
    /// </summary>
    public class TimeTrackerDay : CalendarDay
    {
        public TimeTrackerDay(CalendarDefinition calendar, DateTime date)
            : base(calendar, date)
        {
        }

        public bool IsCompleted { get; set; }
        public bool IsConfirmed { get; set; }
        public bool IsAuthorized { get; set; }
        public bool IsTransferred { get; set; }

        /// <summary>
        /// Both Enable properties depend only on IsAuthorized, so a transferred or confirmed day
        /// that is not authorized still reports its options as enabled.
        /// </summary>
        public bool EnableConfirmationOptions
        {
            get
            {
                // if day is authorized then all the options must be disabled
                return !IsAuthorized;
            }
        }

        public bool EnableDayEditOptions
        {
            get
            {
                // if day is authorized then all the options must be disabled

                return !IsAuthorized;
            }
        }

        /// <summary>
        /// Returning true for both request kinds lets a day take part in multi-select and
        /// single-select whatever its workflow flags are.
        /// </summary>
        protected override bool CanRequestMultiSelectDay
        {
            get
            {
                // allow for all scenario's
                return true;
            }
        }

        protected override bool CanRequestSingleSelectDay
        {
            get
            {
                // allow for all scenario's
                return true;
            }
        }



        ////////////////////////////////////////////////////////////////////////////
        // protected stuff for inheritting
        ////////////////////////////////////////////////////////////////////////////

        protected override void AfterSelectedDayChanged()
        {
            // Forwards to the base handler with no added behaviour.
            base.AfterSelectedDayChanged();
        }
    }

    public class TimeTrackerMonth : CalendarMonth
    {
        public TimeTrackerMonth(CalendarDefinition calendar, DateTime date)
            : base(calendar, date)
        {
        }

        /// <summary>
        /// The same any-dirty rule as the definition, limited to this month's days. It gives false
        /// when the month has no days.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return Days.Any(i => i.IsDirty);
            }
        }

        public new IEnumerable<TimeTrackerDay> Days
        {
            get
            {
                // Lazy cast, which throws for any day not created as a TimeTrackerDay.
                return base.Days.Select(i => (TimeTrackerDay)i);
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        // protected stuff for inheritting
        ////////////////////////////////////////////////////////////////////////////

        protected override void SelectedMonthChanged()
        {
            // Forwards to the base handler unchanged.
            base.SelectedMonthChanged();
        }
    }
}
