/*
 * End-to-end checks of the time tracker app; most of them build a TestApp that either starts in
 * try-me mode or activates against the in-process CloudServer. Notes are written through the notes
 * form by SaveNote, which awaits t.Refresh after saving, and the tests read day view models and
 * the server's received transitions only after such a refresh. Sync is started by focusing the app
 * or by RequestSync, and a failing sync is produced by setting the server's RefuseWith before the
 * upload. The last test calls InitUser and InitAppParameters directly on local fakes, which sets
 * the static values of AppParameterExtensions and UserExtension, so all these tests share
 * process-wide state.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ifs.Cloud.Client;
using Ifs.Uma.Framework.Parameters;
using Ifs.Uma.Services.Sync;
using Microsoft.Data.Sqlite;
using Prism.Events;
using TimeTracker.Core;
using TimeTracker.Core.Data;
using TimeTracker.Core.Forms;
using TimeTracker.Core.Interfaces;
using TimeTracker.Core.Parameters;
using TimeTracker.Data;

namespace TimeTracker.Tests
{
    public class AppTests
    {
        /// <summary>
        /// The demo rows supply the whole session here: user JSMITH, both extensions installed,
        /// every reporting flag on and a calendar window of exactly one year.
        /// </summary>
        [Fact]
        public async Task TryMeStartReadsUserAndFlagsFromDemoRows()
        {
            using var t = await TestApp.StartAsync(false);
            Assert.True(ApplicationData.Instance.InTryMeMode);
            Assert.NotNull(t.Resolve<IDataHandler>());
            Assert.Equal("JSMITH", t.Resolve<IUser>().PersonId);
            Assert.True(UserExtension.IsInstalledPRJREP && UserExtension.IsInstalledWO);
            Assert.True(AppParameterExtensions.IsProjectReportingEnabled && AppParameterExtensions.IsWorkOrderReportingEnabled
                && AppParameterExtensions.IsTimeBalancesEnabled && AppParameterExtensions.IsAbsenceLimitsEnabled && AppParameterExtensions.IsAbsenceRequestsEnabled);
            Assert.Equal(new DateTime(2018, 5, 14), AppParameterExtensions.CalendarStartDate);
            Assert.Equal(new DateTime(2019, 5, 14), AppParameterExtensions.CalendarEndDate);
        }

        /// <summary>
        /// Activation hands over the embedded try-me XML as the user's data, so the same JSMITH
        /// user appears without a try-me start.
        /// </summary>
        [Fact]
        public async Task ActivationSendsBlankDeviceDetailsAndSyncUploadsOrFails()
        {
            using var t = TestApp.Create();
            using var demo = typeof(TimeTrackerApp).Assembly.GetManifestResourceStream("TimeTracker.Data.TryMeModeData.xml");
            var server = new CloudServer { ActivationData = XDocument.Load(demo) };
            await t.App.ActivateAsync(server);
            t.WireCalendar();
            // Matches the default value of ApplicationInfo.ApplicationId in the utility stub.
            Assert.Equal("TimeTracker10", server.ClientInfo.AppName);
            // Carrier, brand and model all arrive as empty strings, not null.
            Assert.Equal(new[] { "", "", "" }, new[] { server.Activation.Carrier, server.Activation.Brand, server.Activation.Model });
            Assert.True(t.App.TryResolve(out SyncService _));
            Assert.Equal("JSMITH", t.Resolve<IUser>().PersonId);

            // Only a try-me start anchors the calendar on the demo month, and it is process-wide, so
            // the days are taken from the calendar's own range.
            var days = t.Calendar.Calendar.AllDays.Skip(10).Take(2).Select(i => i.Date).ToArray();
            // Calls t.DayVm on every use instead of keeping one instance, so each assertion sees
            // what DayVm returns after the latest refresh.
            DayVM Day(int i) => t.DayVm(days[i]);
            await SaveNote(t, Day(0), "Sync me");
            Assert.Equal(SynchronizationState.Pending, Day(0).SyncState);
            // Focusing the app is what starts the upload here; Single then requires that exactly
            // one transition reached the server, for the notes table.
            t.App.NotifyApplicationFocused();
            await t.Refresh();
            Assert.Equal("time_reg_notes", server.Received.Single().TableName);
            Assert.Equal(SynchronizationState.OK, Day(0).SyncState);

            // From here on, CloudServer.Upload returns this text instead of recording the
            // transition.
            server.RefuseWith = "The day is locked";
            var failing = false;
            // The handler only sets a flag; the stub's PubSubEvent runs it synchronously on the
            // publishing thread, so it has run by the time RequestSync and Refresh have completed.
            t.Resolve<IEventAggregator>().GetEvent<SyncIsFailingEvent>().Subscribe(() => failing = true);
            await SaveNote(t, Day(1), "Refuse me");
            t.App.RequestSync();
            await t.Refresh();
            Assert.True(failing);
            Assert.Equal(SynchronizationState.Errored, t.Calendar.SyncState);
            Assert.EndsWith("The day is locked", t.Calendar.SyncMessage);
            Assert.True(t.Day(days[1]).HasNotifiableErrors);
        }

        /// <summary>
        /// Loads the notes form for the day, replaces its note text, then saves and refreshes;
        /// SaveChangesAsync returns false when validation refuses the form, and that fails the
        /// calling test.
        /// </summary>
        internal static async Task SaveNote(TestApp t, DayVM day, string text)
        {
            var form = t.Resolve<TimeRegNotesFormData>();
            await form.LoadAsync(new NotesParameters(day));
            form.Note.NoteText = text;
            Assert.True(await form.SaveChangesAsync());
            await t.Refresh();
        }

        [Fact]
        public async Task ExportCopiesTheDatabaseWithTheChange()
        {
            using var t = await TestApp.StartAsync();
            await SaveNote(t, t.DayVm(15), "Exported note");
            await t.App.ExportDatabase();
            var copy = Path.Combine(t.Folder, "Export", "TimeTracker.db");
            // Pooling=False makes disposing the connection close the SQLite file instead of
            // keeping it open in Microsoft.Data.Sqlite's connection pool.
            using var c = new SqliteConnection("Data Source=" + copy + ";Pooling=False");
            c.Open();
            var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT count(*) FROM time_reg_notes WHERE note_text = 'Exported note'";
            // SQLite returns count(*) as a 64-bit integer, so the expected value is 1L; a boxed
            // int 1 would not compare equal to it.
            Assert.Equal(1L, cmd.ExecuteScalar());
        }

        [Fact]
        public async Task AdminEditsNeedAStartedSession()
        {
            using var t = TestApp.Create();
            Assert.False(t.App.AreAdminEditsAllowed());
            await t.App.StartTryMeAsync();
            Assert.True(t.App.AreAdminEditsAllowed());
        }

        /// <summary>
        /// A fake whose IAppParameters.Parameters returns the fake itself, so InitAppParameters
        /// reads from the same dictionary; a name that is not in the dictionary gives null.
        /// </summary>
        private class Parameters : IAppParameters, Ifs.Uma.Utility.IParameters
        {
            private readonly System.Collections.Generic.Dictionary<string, string> _values;

            public Parameters(System.Collections.Generic.Dictionary<string, string> values) => _values = values;

            Ifs.Uma.Utility.IParameters IAppParameters.Parameters => this;

            public string Get(string name) => _values.TryGetValue(name, out var v) ? v : null;
        }

        /// <summary>
        /// A fake user with no person id; ReloadUserInfo does nothing, and only the two installed
        /// flags are set by the test.
        /// </summary>
        private class User : IUser
        {
            public string PersonId => null;
            public string InstalledPrjrep { get; set; }
            public string InstalledWo { get; set; }
            public void ReloadUserInfo() { }
        }

        /// <summary>
        /// Checks exact string matching: lowercase y leaves project reporting off while Y turns
        /// work-order reporting on, a missing flag is off, a non-numeric forward count becomes 0, a
        /// missing backward count defaults to 6, and the installed flags accept 1 but not Y.
        /// </summary>
        [Fact]
        public void FlagsAndMonthCountsParseStrictly()
        {
            new User { InstalledPrjrep = "1", InstalledWo = "1" }.InitUser();
            new Parameters(new() { ["ENABLE_PROJECT_TIME_REPORTING"] = "y", ["ENABLE_WO_TIME_REPORTING"] = "Y", ["NO_OF_MONTHS_FORWARD"] = "x" }).InitAppParameters();
            Assert.False(AppParameterExtensions.IsProjectReportingEnabled);
            Assert.True(AppParameterExtensions.IsWorkOrderReportingEnabled);
            Assert.False(AppParameterExtensions.IsAbsenceRequestsEnabled);
            Assert.Equal(0, AppParameterExtensions.NoOfMonthsForward);
            Assert.Equal(6, AppParameterExtensions.NoOfMonthsBackward);
            Assert.Throws<ArgumentNullException>(() => ((IAppParameters)null).InitAppParameters());

            new User { InstalledPrjrep = "Y", InstalledWo = "1" }.InitUser();
            Assert.False(UserExtension.IsInstalledPRJREP);
            Assert.True(UserExtension.IsInstalledWO);
        }
    }
}
