using System;
using System.Linq;
using System.Threading.Tasks;
using Ifs.Uma.UI.Fields;
using Ifs.Uma.UI.Forms;
using TimeTracker.Core.Forms;
using TimeTracker.Core.Parameters;
using TimeTracker.Data;

namespace TimeTracker.Tests
{
    /// <summary>The host's part for the forms: opening them on a day of the demo month and reading their fields.</summary>
    public static class FormHelpers
    {
        /// <summary>A time on a day of the demo month.</summary>
        public static DateTime Nov(int day, int hour = 0, int minute = 0) => new DateTime(2018, 11, day, hour, minute, 0);

        /// <summary>The form's field over the given property path.</summary>
        public static Field Field(this FormData form, string id) => form.Form.Fields.Single(i => i.Id == id);

        /// <summary>The user taps a lookup field; the queued pick answers it.</summary>
        public static void Tap(this FormData form, string lookup) => ((LookupField)form.Field(lookup)).Command.Execute();

        /// <summary>Opens the clocking form of a day as the host does on a tap.</summary>
        public static async Task<ClockingFormData> Clocking(this TestApp t, int november, ClockingParameters.ClockingType type, TimePersDiaryClockingRow row = null)
        {
            var f = t.Resolve<ClockingFormData>();
            await f.LoadAsync(new ClockingParameters(t.DayVm(november)) { Type = type, ClockingRow = row });
            return f;
        }

        /// <summary>The clocking row of a day that starts at the given time.</summary>
        public static TimePersDiaryClockingRow ClockingAt(this TestApp t, int november, int hour, int minute = 0) =>
            t.DayVm(november).TimePersDiaryClockingRows.Single(i => i.InTime == Nov(november, hour, minute));
    }
}
