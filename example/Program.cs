// The host's part of the start: opens the local database, creates TimeTrackerApp, starts it in
// try-me mode, wires the calendar view model and prints the try-me month.
using System;
using System.IO;
using System.Linq;
using Ifs.Uma.Utility;
using Prism.Events;
using TimeTracker;
using TimeTracker.Core;
using TimeTracker.Core.Data;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Services;

var path = Path.Combine(Path.GetTempPath(), "timetracker-example", "TimeTracker.db");
// Creates the folder first, because File.Delete on the next line throws when the folder of the
// path does not exist.
Directory.CreateDirectory(Path.GetDirectoryName(path));
// Deletes the database file from any earlier run, so each run starts from an empty file; a missing
// file is not an error for File.Delete.
File.Delete(path);

var logger = new ConsoleLogger();
var settings = new Settings();
var db = new AppDatabaseController(logger, settings, null);
db.Open(path);
var app = new TimeTrackerApp(new UnityContainer(), db, logger, settings);
await app.StartTryMeAsync();

// Read after the awaited try-me start, which is what sets the current session that the calendar's
// services below are resolved from.
var session = app.CurrentSession;
var calendar = new TimeTrackerCalendarVM(new TimeTrackerCalendarDefinition(AppParameterExtensions.CalendarStartDate,
    AppParameterExtensions.CalendarEndDate, AppParameterExtensions.CalendarStartDayOfWeek));
calendar.DataHandler = session.Resolve<IDataHandler>();
calendar.EventAggregator = session.Resolve<IEventAggregator>();
calendar.DataContext = db.CreateDataContext();
calendar.Initialize();

// Single throws unless exactly one month dated 1 November 2018 exists, so the calendar's date
// range must include that month.
var month = calendar.Calendar.AllMonths.Single(i => i.Date == new DateTime(2018, 11, 1));
Console.WriteLine($"{month.Date:MMMM yyyy} - {ApplicationData.Instance.LoggedInUserName}");
Console.WriteLine($"Calendar {AppParameterExtensions.CalendarStartDate:yyyy-MM-dd} to {AppParameterExtensions.CalendarEndDate:yyyy-MM-dd}; sync {calendar.SyncState}");
Console.WriteLine("Day             Flags  Alert  State   Hours  Sync");
foreach (var day in month.Days)
{
    var dayVm = calendar.GetProjectHoursVm(day);
    var cell = new CalendarDayVM(dayVm);
    // Three characters, one per flag, with a dash where it is false: transferred and confirmed but
    // not authorised gives "T-C".
    var flags = (day.IsTransferred ? "T" : "-") + (day.IsAuthorized ? "A" : "-") + (day.IsConfirmed ? "C" : "-");
    // A day without schedule data gets a blank column rather than "0.00"; 7.5 hours prints as
    // "7.50".
    var hours = dayVm.HasScheduleData ? dayVm.TotalHours.ToString("0.00") : "";
    // The ,-7 pads the state on the right to 7 characters and the ,5 pads the hours on the left to
    // 5, keeping the rows aligned under the header.
    Console.WriteLine($"{day.Date:ddd yyyy-MM-dd}  {flags}    {(cell.ShowAlert ? "!" : " ")}      {cell.State,-7} {hours,5}  {dayVm.SyncState}");
}
