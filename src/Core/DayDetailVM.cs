/*
 * Presents one day's detail by deriving button captions, a schedule summary, a status label and
 * clocking summaries from the wrapped DayVm, its Day and its schedule row. It also re-raises the
 * DayVm's refresh request to its own subscribers. Almost every getter reads DayVm with no null
 * check, so DayVm must be set before they are read.
 */
using Ifs.Uma.Data;
using System;
using System.Linq;
using TimeTracker.Core.Helpers;
using TimeTracker.Data;
using TimeTracker.Localisation;

namespace TimeTracker.Core
{
    public class DayDetailVM
    {
        /// <summary>
        /// A public delegate field rather than an event, raised by HandleRefresh with this model as
        /// sender.
        /// </summary>
        public EventHandler OnRequestRefresh;

        private DayVM _dayVm;

        public DayVM DayVm
        {
            get
            {
                return _dayVm;
            }

            set
            {
                // Unsubscribes from the old DayVm before replacing it, so a DayVm no longer shown
                // stops triggering refreshes here.
                if (DayVm != null)
                {
                    DayVm.OnRequestRefresh -= HandleRefresh;
                }

                _dayVm = value;

                if (DayVm != null)
                {
                    DayVm.OnRequestRefresh += HandleRefresh;
                }
            }
        }

        private void HandleRefresh(object sender, EventArgs e)
        {
            OnRequestRefresh?.Invoke(this, e);
        }

        public bool ShowIntervals
        {
            get
            {
                return DayVm.IsClockingsBased;
            }
        }

        public string ResultsButtonCaption
        {
            get
            {
                return DayVm.IsClockingsBased ? Resources.ButtonTitleExceptionResults : Resources.ButtonTitleResults;
            }
        }

        public string ConfirmButtonCaption
        {
            get
            {
                return DayVm.Day.IsConfirmed
                        ? Resources.ButtonTitleUnconfirm
                        : Resources.ButtonTitleConfirm;
            }
        }

        public string ConfirmButtonCaptionMetricsText
        {
            get
            {
                // Choose the longest
                return
                    new[]
                    {
                        Resources.ButtonTitleUnconfirm,
                        Resources.ButtonTitleConfirm
                    }.Longest();
            }
        }

        public string ProjectHoursDescription
        {
            get
            {
                if (!DayVm.HasScheduleData)
                {
                    // Without schedule data the status is still appended, for example the
                    // no-schedule text followed by "(Confirmed)".
                    return Resources.NoScheduleData + " " + DayStatusDescriptionExpanded;
                }

                // The "t" format prints the normal in and out times in short time form.
                return $"{Resources.ScheduledHours}: {DayVm.EmpDailyScheduleInfo.InNormal:t} - {DayVm.EmpDailyScheduleInfo.OutNormal:t} {DayStatusDescriptionExpanded}";
            }
        }

        public string DayStatusDescriptionExpanded
        {
            get
            {
                var description = DayStatusDescription;

                // A non-empty status such as "Confirmed" becomes "(Confirmed)", while an empty one
                // stays empty, so no empty brackets appear.
                return description == string.Empty ? description : $"({description})";
            }
        }

        public string DayStatusDescription
        {
            get
            {
                // Checks run from the latest stage down, so a transferred day reports Transferred
                // even if it is also authorised or confirmed.
                if (DayVm.Day.IsTransferred)
                {
                    return Resources.DayStatusTransferred;
                }

                if (DayVm.Day.IsAuthorized)
                {
                    return Resources.DayStatusAuthorised;
                }

                if (DayVm.Day.IsConfirmed)
                {
                    return Resources.DayStatusConfirmed;
                }

                if (DayVm.Day.IsCompleted)
                {
                    return Resources.DayStatusComplete;
                }

                return string.Empty;
            }
        }

        public string GetTimePersDiaryClockingRowSummary(TimePersDiaryClockingRow row)
        {
            // When both ends share a class, one label precedes the interval, for example "Work
            // 08:00 - 12:00"; this branch also covers both classes being null.
            if (row.InPersClass == row.OutPersClass)
            {
                return $"{GetIntervalDescription(row.InPersClass, row.WageCode)} {row.InTime:t} - {row.OutTime:t}";
            }

            // An interval with no out time is shown as its start time and in-class label only.
            if (row.OutTime == null)
            {
                return $"{row.InTime:t} ({GetIntervalDescription(row.InPersClass, row.WageCode)})";
            }

            return $"{row.InTime:t} ({GetIntervalDescription(row.InPersClass, row.WageCode)}) - {row.OutTime:t} ({GetIntervalDescription(row.OutPersClass, row.WageCode)})";
        }

        private string GetIntervalDescription(TimePersClass? timeClass, string wageCode)
        {
            // Null gives an empty label, a non-absence class gives its enum name, and Absence
            // looks up the wage name for the row's wage code, falling back to empty;
            // SingleOrDefault throws if two wage codes match.
            return timeClass == null
                        ? string.Empty
                        : timeClass != TimePersClass.Absence
                            ? timeClass.ToString()
                            : DayVm.WageCodes.SingleOrDefault(i => i.WageCode == wageCode)?.WageName ?? string.Empty;
        }
    }
}
