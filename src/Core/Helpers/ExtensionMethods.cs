using System;
using System.Collections.Generic;
using System.Linq;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.Utility;
using Ifs.Uma.Controls.CalendarControl;
using System.Globalization;

namespace TimeTracker.Core.Helpers
{
  public static class ExtensionMethods
  {
    /// <summary>
    /// Version of Get that can convert the string to the desired type.
    /// When the parameter doesn't exist or the conversion fails it returns the default value
    /// of the specified type (zero for numeric types).
    /// </summary>
    public static T Get<T>(this IParameters settings, string name)
    {
      return Get<T>(settings, name, default(T));
    }

    public static T Get<T>(this IParameters settings, string name, T defaultValue)
    {
      return Get(settings, name, defaultValue, CultureInfo.CurrentCulture);
    }

    public static T Get<T>(this IParameters settings, string name, IFormatProvider formatProvider)
    {
      return Get<T>(settings, name, default(T), formatProvider);
    }

    /// <summary>
    /// Only FormatException falls back to the default; an InvalidCastException or OverflowException
    /// (e.g. "300" read as byte) still propagates.
    /// </summary>
    public static T Get<T>(this IParameters settings, string name, T defaultValue, IFormatProvider formatProvider)
    {
      try
      {
        var stringVal = settings.Get(name);
        // A missing setting (null) returns the default without trying any conversion.
        return stringVal != null ? (T)Convert.ChangeType(stringVal, typeof(T), formatProvider) : defaultValue;
      }
      catch (FormatException)
      {
        return defaultValue;
      }
    }


    /// <summary>
    /// Checks the string equals the other string, ignoring case
    /// </summary>
    public static bool IsLike(this string thisString, string otherString)
    {
      return string.Compare(thisString, otherString, StringComparison.CurrentCultureIgnoreCase) == 0;
    }

    /// <summary>
    /// Determines whether the specified dates are an incomplete range.
    /// </summary>
    /// <param name="dates">The dates.</param>
    public static bool IsIncompleteRange(this IEnumerable<CalendarDay> dates)
    {
      if (dates.HasAny())
      {
        // Duplicate dates sort next to each other with a gap of 0 days, so they also count as
        // incomplete.
        var sorted = from i in dates 
                     let d = i.Date
                     orderby d select d;
        var last = sorted.First();
        foreach (var date in sorted.Skip(1))
        {
          // Compares whole date differences: 1 May then 3 May gives 2 days and returns true. Times
          // of day that are not equal give fractional gaps and count as gaps too.
          if ((date - last).TotalDays != 1)
          {
            return true;
          }
          last = date;
        }
      }
      // Empty, single-date and fully consecutive sequences all count as complete.
      return false;
    }


    /// <summary>
    /// Returns the longest non-empty string from an enumeration of strings
    /// </summary>
    public static string Longest(this IEnumerable<string> strings)
    {
      if (!strings.HasAny(i => !string.IsNullOrEmpty(i)))
      {
        return null;
      }
      // The length sort keeps ties in their original order, so the first of equally long strings
      // wins; a null entry counts as empty.
      return strings.OrderByDescending(i => i?.Length ?? 0).First();
    }

    /// <summary>
    /// Get rids of any square brackets from field name
    /// </summary>
    public static void FixName(this Field field)
    {
      field.Name = field.Name.Replace("[", string.Empty).Replace("]", string.Empty);
    }

    /// <summary>
    /// Temporary numbers are negative and below every existing negative one: {5, -1, -3} gives -4,
    /// and {5, 7} or empty gives -1.
    /// </summary>
    public static long TempSequenceNumber(this IEnumerable<long> sequence)
    {
      if (!sequence.HasAny(i => i < 0))
      {
        return -1;
      }
      return sequence.Min() - 1;

    }

    public static double TempSequenceNumber(this IEnumerable<double> sequence)
    {
      if (!sequence.HasAny(i => i < 0.0))
      {
        return -1.0;
      }
      return sequence.Min() - 1.0;

    }

    public static DateTime SetTimeOfDay(this DateTime day, DateTime time)
    {
      return day.SetTimeOfDay(time.TimeOfDay);
    }

    public static DateTime SetTimeOfDay(this DateTime day, TimeSpan time)
    {
      // Milliseconds are dropped, and the Kind of day is not carried over.
      return new DateTime(day.Year, day.Month, day.Day, time.Hours, time.Minutes, time.Seconds);
    }

  }
}
