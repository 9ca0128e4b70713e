// Stand-in for the app framework's calendar model (Ifs.Uma.Controls.CalendarControl), written
// from the project's calls: months and days over a range, single and multi selection; nothing
// is rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ifs.Uma.Controls.CalendarControl
{
    public static class EnumerableExtensions
    {
        public static bool HasAny<T>(this IEnumerable<T> source) => source != null && source.Any();

        public static bool HasAny<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source != null && source.Any(predicate);
    }

    public class CalendarDay : IComparable<CalendarDay>, IComparable
    {
        private bool _selected;

        public CalendarDay(CalendarDefinition calendar, DateTime date)
        {
            Calendar = calendar;
            Date = date.Date;
        }

        internal CalendarDefinition Calendar { get; }

        public DateTime Date { get; }

        public bool IsInPast => Date < DateTime.Today;

        public bool IsInFuture => Date > DateTime.Today;

        public string LongTitle => Date.ToString("dddd d MMMM yyyy", CultureInfo.CurrentCulture);

        public string ShortTitle => Date.ToString("d MMM", CultureInfo.CurrentCulture);

        public bool IsDirty { get; set; }

        public void SetDirty(bool dirty) => IsDirty = dirty;

        public bool HasNotifiableErrors { get; set; }

        /// <summary>Whether the day is selected; setting it is the user's tap on the day.</summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (value == _selected) return;
                if (value && !(Calendar.IsMultiSelectDayAction ? CanRequestMultiSelectDay : CanRequestSingleSelectDay)) return;
                if (value && !Calendar.IsMultiSelectDayAction)
                {
                    foreach (var other in Calendar.AllDays.Where(i => i != this && i.Selected)) other.SetSelected(false);
                }
                SetSelected(value);
                Calendar.RaiseDayChanged(this);
            }
        }

        internal void SetSelected(bool selected)
        {
            _selected = selected;
            AfterSelectedDayChanged();
        }

        /// <summary>The user's request for the day's actions.</summary>
        public void RequestAction() => Calendar.RaiseDayActionRequest(this);

        protected virtual bool CanRequestMultiSelectDay => true;

        protected virtual bool CanRequestSingleSelectDay => true;

        protected virtual void AfterSelectedDayChanged()
        {
        }

        public int CompareTo(CalendarDay other) => other is null ? 1 : Date.CompareTo(other.Date);

        public int CompareTo(object obj) => CompareTo(obj as CalendarDay);

        public static implicit operator DateTime(CalendarDay day) => day.Date;

        public static bool operator <(CalendarDay a, CalendarDay b) => a.Date < b.Date;

        public static bool operator >(CalendarDay a, CalendarDay b) => a.Date > b.Date;

        public static bool operator <=(CalendarDay a, CalendarDay b) => a.Date <= b.Date;

        public static bool operator >=(CalendarDay a, CalendarDay b) => a.Date >= b.Date;

        public override string ToString() => Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    public class CalendarMonth
    {
        public CalendarMonth(CalendarDefinition calendar, DateTime date)
        {
            Calendar = calendar;
            Date = new DateTime(date.Year, date.Month, 1);
        }

        internal CalendarDefinition Calendar { get; }

        public DateTime Date { get; }

        internal List<CalendarDay> DayList { get; } = new List<CalendarDay>();

        public IEnumerable<CalendarDay> Days => DayList;

        /// <summary>The month's weeks, each starting on the calendar's first day of the week; null outside the month.</summary>
        public IEnumerable<CalendarDay[]> Weeks
        {
            get
            {
                int offset = ((int)Date.DayOfWeek - (int)Calendar.StartDayOfWeek + 7) % 7;
                var cells = Enumerable.Repeat<CalendarDay>(null, offset).Concat(DayList).ToList();
                for (int i = 0; i < cells.Count; i += 7)
                    yield return Enumerable.Range(i, 7).Select(j => j < cells.Count ? cells[j] : null).ToArray();
            }
        }

        internal void OnSelected() => SelectedMonthChanged();

        protected virtual void SelectedMonthChanged()
        {
        }
    }

    public class CalendarDefinition
    {
        private readonly List<CalendarMonth> _months = new List<CalendarMonth>();
        private CalendarMonth _selectedMonth;

        public CalendarDefinition(DateTime from, DateTime to, DayOfWeek startDayOfWeek)
        {
            Initialize(from, to, startDayOfWeek);
        }

        public DayOfWeek StartDayOfWeek { get; private set; }

        internal event Action<CalendarDay> DayChanged;
        internal event Action<CalendarDay> DayActionRequested;
        internal event Action<CalendarMonth> SelectedMonthChanged;

        /// <summary>Builds every month from the month of from to the month of to, with all their days.</summary>
        protected virtual void Initialize(DateTime from, DateTime to, DayOfWeek startDayOfWeek)
        {
            StartDayOfWeek = startDayOfWeek;
            _months.Clear();
            for (var m = new DateTime(from.Year, from.Month, 1); m <= to; m = m.AddMonths(1))
            {
                var month = CreateMonth(this, m);
                for (var d = m; d.Month == m.Month; d = d.AddDays(1)) month.DayList.Add(CreateDay(this, d));
                _months.Add(month);
            }
        }

        public virtual CalendarMonth CreateMonth(CalendarDefinition calendar, DateTime month) => new CalendarMonth(calendar, month);

        public virtual CalendarDay CreateDay(CalendarDefinition calendar, DateTime date) => new CalendarDay(calendar, date);

        public IEnumerable<CalendarMonth> AllMonths => _months;

        public IEnumerable<CalendarDay> AllDays => _months.SelectMany(i => i.DayList);

        /// <summary>True while the user picks several days (a long press in the app).</summary>
        public bool IsMultiSelectDayAction { get; set; }

        public CalendarDay SelectedDay => SelectedDays.FirstOrDefault();

        public IEnumerable<CalendarDay> SelectedDays => AllDays.Where(i => i.Selected).ToList();

        public CalendarMonth SelectedMonth
        {
            get { return _selectedMonth; }
            set
            {
                if (_selectedMonth == value) return;
                _selectedMonth = value;
                value?.OnSelected();
                SelectedMonthChanged?.Invoke(value);
            }
        }

        internal void RaiseDayChanged(CalendarDay day) => DayChanged?.Invoke(day);

        internal void RaiseDayActionRequest(CalendarDay day) => DayActionRequested?.Invoke(day);
    }

    public class CalendarVM
    {
        public CalendarVM(CalendarDefinition calendar)
        {
            Calendar = calendar;
            calendar.DayChanged += HandleDayChanged;
            calendar.DayActionRequested += HandleDayActionRequest;
            calendar.SelectedMonthChanged += HandleSelectedMonthChanged;
        }

        public CalendarDefinition Calendar { get; }

        public IEnumerable<CalendarDay> SelectedDays => Calendar.SelectedDays;

        protected virtual void HandleDayChanged(CalendarDay day)
        {
        }

        protected virtual void HandleDayActionRequest(CalendarDay day)
        {
        }

        protected virtual void HandleSelectedMonthChanged(CalendarMonth month)
        {
        }

        /// <summary>Selects only the given day; null clears the selection.</summary>
        protected void SelectDay(DateTime? day)
        {
            SelectDays(day.HasValue ? new[] { day.Value } : new DateTime[0]);
        }

        /// <summary>Replaces the selection with the given dates.</summary>
        protected void SelectDays(IEnumerable<DateTime> days)
        {
            var dates = new HashSet<DateTime>(days.Select(i => i.Date));
            var changed = Calendar.AllDays.Where(i => i.Selected != dates.Contains(i.Date)).ToList();
            foreach (var day in changed) day.SetSelected(!day.Selected);
            foreach (var day in changed) HandleDayChanged(day);
        }
    }
}
