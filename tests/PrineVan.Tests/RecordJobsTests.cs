/*
 * Drives the app on a device through DeviceHarness with scripted tap, type, dialog and back
 * commands, then checks the text dumps of the screens it returns, the hub server's record files
 * under HubData and the phone's SQLite database. Each test starts its own harness and disposes it
 * asynchronously when the test ends. SignInAndRun puts the harness's sign-in commands first and
 * drops their screens, so the tests can index screens by their own commands. Some tests edit the
 * hub's files before the run, or from a background task while the device runs, to control what the
 * server hands out.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Home, new records, filling, saving, submitting and deleting, run
    /// on the device against the hub server started here.
    /// </summary>
    public class RecordJobsTests
    {
        /// <summary>A new incident report (the fields are numbered as on a blank form's first tab).</summary>
        private static readonly string[] NewIncident = { "tap main_nav_button_add", "dialog Report Incident" };

        /// <summary>Signs in, then runs the commands; returns Home, then the screen after each of them.</summary>
        private static string[] SignInAndRun(DeviceHarness harness, params string[] commands)
        {
            // Skipping SignIn.Length entries drops the screens of the sign-in steps. Entry 0 is
            // then the screen once signing in is done, and entry i follows the i-th given command;
            // every index in the tests below relies on this.
            return harness.RunDevice("jobs", DeviceHarness.SignIn.Concat(commands).ToArray()).Skip(DeviceHarness.SignIn.Length).ToArray();
        }

        /// <summary>
        /// Binds the arguments to the ? placeholders in order and reads the first column of the
        /// first row as an int, which is what the count(*) queries here need.
        /// </summary>
        private static int Count(SQLiteConnection database, string sql, params object[] arguments)
        {
            return database.ExecuteScalar<int>(sql, arguments);
        }

        [Fact]
        public async Task HomeCountsTheFormsCategoriesPullsOnRefreshAndItsAddButtonsOpenABlankForm()
        {
            // await using disposes the harness even when an assertion throws, so each test stops
            // the server and device it started.
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // No record for the user at first, and one form (an odd number of categories adds the add tile).
            string assigned = Path.Combine(harness.HubData, "records", "Incident", "900.json");
            File.Move(assigned, Path.Combine(harness.Folder, "900.json"));
            string forms = Path.Combine(harness.HubData, "forms.xml");
            // Singleline lets .*? run across newlines, and the lazy match stops at the first
            // closing tag, so only the Inspection form is removed and the chooser in s[1] lists a
            // single item.
            File.WriteAllText(forms, Regex.Replace(File.ReadAllText(forms), "<MobileForm Name=\"Inspection\".*?</MobileForm>", string.Empty, RegexOptions.Singleline));
            // Once the draft is saved, the hub assigns the user a record, which only a pull brings.
            using CancellationTokenSource done = new CancellationTokenSource();
            // Polls the phone's database every 200 ms and, once a Saved event exists, moves the
            // record back into the hub, so it reaches the phone only through the later pull.
            Task assign = Task.Run(async () =>
            {
                while (true)
                {
                    await Task.Delay(200, done.Token);
                    try
                    {
                        using SQLiteConnection database = await harness.OpenDatabaseAsync();
                        // The database or server can be briefly unavailable while the app uses
                        // them; those errors are swallowed and the next tick tries again.
                        if (Count(database, "SELECT count(*) FROM RecordEventEntity WHERE Title = ?", "Saved") > 0)
                        {
                            File.Move(Path.Combine(harness.Folder, "900.json"), assigned);
                            return;
                        }
                    }
                    catch (Exception e) when (e is IOException || e is SQLiteException || e is HttpRequestException)
                    {
                    }
                }
            });

            // Screens: s[1] chooser, s[2] blank form, s[4] save prompt, s[5] Home after saving,
            // s[6] chooser again, s[^1] after the pull. The 2000 ms wait gives the poller time to
            // see the Saved event before the refresh.
            string[] s = SignInAndRun(harness, "tap BtnHomeAdd", "dialog Report Incident", "type @4 Trip", "back", "dialog Yes",
                "tap Add new", "dialog cancel", "wait 2000", "pull swipeRefreshHome");
            // Stops the poller if it is still waiting, so it cannot outlive the harness.
            done.Cancel();
            // With no records, the category list is hidden and the empty layout carries the add
            // button.
            Assert.Matches("#LayoutCategories LinearLayout \\(hidden\\)\n  #LayoutNoRecords RelativeLayout\n    #BtnHomeAdd", s[0]);
            Assert.Matches("dialog: AlertDialog \"Choose a form\"\n  item 0: Report Incident$", s[1]);
            Assert.StartsWith("[FormActivity] Report Incident (Draft)", s[2]);
            Assert.Contains("@4 FormEditText \"\"\n", s[2]);
            // One record after saving the draft and before any pull; the pull in s[^1] then adds
            // the assigned one, making two.
            Assert.Matches("\"Incident \\(1\\)\"\n.*\n.*\"Add new\"", s[5]);
            Assert.Contains("dialog: AlertDialog \"Choose a form\"", s[6]);
            Assert.True(assign.IsCompletedSuccessfully, "the hub assigned the record before the refresh");
            Assert.Contains("\"Incident (2)\"", s[^1]);
            using SQLiteConnection phone = await harness.OpenDatabaseAsync();
            // A pull when the app is ready, one per empty Home shown and one for the refresh: an empty Home pulls once, not on and on.
            Assert.InRange(Count(phone, "SELECT count(*) FROM CommandEntity WHERE CommandType = ?", "PullResponsibilitiesCommand"), 3, 5);
        }

        [Fact]
        public async Task FormSwitchesTabsTakesEveryFieldTypeShowsExpressionsBlocksAnIncompleteSubmitAndRecoversChanges()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            // Screens: s[3] Photos tab, s[4] back on Incident, s[6] date picker, s[8] time picker,
            // s[17] after the last value, s[18] after the switch, s[19] Submit, s[21] back, s[22]
            // Cancel, s[^1] after saving on leave.
            string[] s = SignInAndRun(harness, NewIncident.Concat(new[] { "tap Photos", "tap Incident", "type @4 Fall",
                "tap @10", "dialog 2024-05-01", "tap @12", "dialog 09:30", "tap @34", "dialog 2024-05-02", "dialog 10:15",
                "tap @22", "dialog Not required", "dialog OK", "type @24 3", "type @26 12.50", "tap @16",
                "tap Submit", "dialog OK", "back", "dialog Cancel", "back", "dialog Yes" }).ToArray());
            string form = s[2];
            // Defaults: #TODAY, #NOW (read-only), #IDENTITY; the off-premises field shows only when the switch is off.
            Assert.Matches("@10 FormEditText \"(" + today + "|" + DateTime.Now.ToString("yyyy-MM-dd") + ")\"", form);
            Assert.Matches("@14 FormReadOnlyTextView \"\\d{4}-\\d\\d-\\d\\d \\d+:\\d\\d [AP]M\"", form);
            Assert.Contains("@20 FormEditText \"John Doe\"", form);
            Assert.Contains("@16 Switch [on]", form);
            Assert.DoesNotContain("Where did it happen?", form);
            Assert.DoesNotContain("\"Add attachment\"", form);
            // The attachment button belongs to the Photos tab only, and Title comes back once the
            // Incident tab is chosen again.
            Assert.Contains("\"Add attachment\"", s[3]);
            Assert.DoesNotContain("\"Title\"", s[3]);
            Assert.Contains("\"Title\"", s[4]);
            Assert.Contains("dialog: DatePickerDialog", s[6]);
            Assert.Contains("dialog: TimePickerDialog", s[8]);
            string filled = s[17];
            Assert.Contains("@4 FormEditText \"Fall\"", filled);
            Assert.Contains("@10 FormEditText \"2024-05-01\"", filled);
            // Entered as 09:30, the time shows in 12-hour form without a leading zero.
            Assert.Contains("@12 FormEditText \"9:30 AM\"", filled);
            // This field takes a date dialog and then a time dialog, and shows both joined in one
            // value.
            Assert.Contains("@34 FormEditText \"2024-05-02 10:15 AM\"", filled);
            Assert.Contains("@22 FormEditText \"Not required\"", filled);
            Assert.Contains("@24 FormEditText \"3\"", filled);
            Assert.Contains("@26 FormEditText \"12.50\"", filled);
            // Turning the switch off reveals the location question that was absent from the blank
            // form.
            Assert.Contains("@16 Switch [off]", s[18]);
            Assert.Contains("\"Where did it happen?\"", s[18]);
            // Every shown field is required: an empty one blocks the submit with its message.
            Assert.StartsWith("[FormActivity]", s[19]);
            // Submit stays on the form and names the unanswered fields, here the description and
            // the location.
            Assert.Matches("dialog: AlertDialog \"Please complete\"\n.*What happened\\?.*Where did it happen\\?", s[19]);
            Assert.Contains("dialog: AlertDialog Save your changes before leaving?", s[21]);
            // Cancel on the leave prompt keeps the form open with no dialog left.
            Assert.StartsWith("[FormActivity]", s[22]);
            Assert.DoesNotContain("dialog:", s[22]);
            Assert.StartsWith("[HomeActivity]", s[^1]);
            Assert.Contains("\"Incident (2)\"", s[^1]);

            // A change left unsaved (the app ends) is offered back when the record is opened again.
            harness.RunDevice("edit", "tap Incident (2)", "tap Fall", "type @6 Slipped", "type @4 Fall");
            // Screen 2 follows opening the record and shows the recovery prompt; screen 3 follows
            // Yes and shows the restored values.
            string[] again = harness.RunDevice("recover", "tap Incident (2)", "tap Fall", "dialog Yes");
            Assert.Contains("dialog: AlertDialog Recover unsaved changes?", again[2]);
            Assert.Contains("@6 FormEditText \"Slipped\"", again[3]);
            Assert.Contains("@28 FormEditText \"12.50\"", again[3]);
        }

        [Fact]
        public async Task SaveKeepsTheDraftWithASavedEventAndPushesARecordPastDraft()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Screens: s[4] Save, s[7] Home after leaving without saving again, s[8] the Incident
            // list, s[11] Save on the hub's record.
            string[] s = SignInAndRun(harness, NewIncident.Concat(new[] { "type @4 Trip", "tap Save", "dialog OK", "back", "dialog No",
                "tap Incident (2)", "tap Forklift struck a rack in Warehouse 1", "type @6 Rack replaced", "tap Save", "dialog OK" }).ToArray());
            Assert.Contains("toast: Saved", s[4]);
            Assert.StartsWith("[HomeActivity]", s[7]);
            Assert.Contains("\"Incident (2)\"", s[7]);
            // The saved draft is listed with its title and is still in Draft.
            Assert.Matches("#RecordNameTextView TextView \"Trip\"\n *#RecordStatusTextView TextView \"Draft\"", s[8]);
            Assert.Contains("toast: Saved", s[11]);
            // Only the save of the submitted record is sent: the hub holds the change as its next version.
            JsonNode record = JsonNode.Parse(File.ReadAllText(Path.Combine(harness.HubData, "records", "Incident", "900.json")));
            // The hub's copy of the record holds the new description and has moved to version 2.
            Assert.Equal("Rack replaced", record["Values"]["Description"].GetValue<string>());
            Assert.Equal(2, record["Version"].GetValue<int>());
            using SQLiteConnection phone = await harness.OpenDatabaseAsync();
            // Saving a draft adds exactly one Saved event to it.
            Assert.Equal(1, Count(phone, "SELECT count(*) FROM RecordEventEntity e JOIN RecordEntity r ON r.RecordId = e.RecordId WHERE r.Title = ? AND e.Title = ?", "Trip", "Saved"));
            // One push in all, from the save on the record that came from the hub; the draft's
            // save queues none.
            Assert.Equal(1, Count(phone, "SELECT count(*) FROM CommandEntity WHERE CommandType = ?", "PushRecordCommand"));
        }

        [Fact]
        public async Task SubmitSendsTheRecordWithItsChildRowsKeepsItsServerIdAndRedirectsToHistory()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] s = SignInAndRun(harness, NewIncident.Concat(new[] { "type @4 Slip in hall", "type @6 Wet floor", "tap @12", "dialog 09:30",
                "tap @22", "dialog Required", "dialog OK", "type @26 12.50", "type @30 1.5", "tap @18", "tap North Plant", "tap Warehouse 1",
                "tap @28", "dialog Fire Department, County", "dialog OK", "tap @32", "dialog l",
                "tap Add Witness", "tap @37", "type autoSuggestEditText Mar", "tap Mary Smith", "tap Submit" }).ToArray());
            // A successful submit leaves the form for History, which lists the new record.
            Assert.StartsWith("[HistoryActivity]", s[^1]);
            Assert.Contains("#RecordNameTextView TextView \"Slip in hall\"", s[^1]);
            // Single requires exactly one new record file beside the assigned one; zero or several
            // fail the test.
            string file = Directory.GetFiles(Path.Combine(harness.HubData, "records", "Incident")).Single(f => Path.GetFileName(f) != "900.json");
            JsonNode record = JsonNode.Parse(File.ReadAllText(file));
            Assert.Equal("Submitted", record["StateName"].GetValue<string>());
            Assert.Equal("Wet floor", record["Values"]["Description"].GetValue<string>());
            // ToString compares the node's text, so the stored value must keep its two decimals.
            Assert.Equal("12.50", record["Values"]["EstimatedCost"].ToString());
            Assert.True(record["Values"]["MedicalTreatment"].GetValue<bool>());
            // The witness child row stores the person picked from the suggestions by id, not by
            // name.
            Assert.Equal("76281dcf-d7bf-4058-a19b-6cb26f4b57e1", record["Records"]["Witness"][0]["Values"]["WitnessPerson"].GetValue<string>());
            using SQLiteConnection phone = await harness.OpenDatabaseAsync();
            // Single also proves the phone holds exactly one local row with this title.
            RecordEntityRow row = phone.Query<RecordEntityRow>("SELECT SyncId, SyncVersion, WorkflowEntityStateName FROM RecordEntity WHERE Title = ?", "Slip in hall").Single();
            // The phone keeps the hub's id and version, which tie its copy to the server record.
            Assert.Equal(record["Id"].GetValue<int>(), row.SyncId);
            Assert.Equal(record["Version"].GetValue<int>(), row.SyncVersion);
            Assert.Equal("Submitted", row.WorkflowEntityStateName);
        }

        [Fact]
        public async Task DeleteAsksThenRemovesANewDraftOrMarksASavedOneDeletedAndSendsNothing()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Screens: s[3] delete prompt, s[4] after No, s[6] Home after deleting the unsaved
            // draft, s[^1] Home after deleting the saved one.
            string[] s = SignInAndRun(harness, NewIncident.Concat(new[] { "tap Delete", "dialog No", "tap Delete", "dialog Yes" })
                .Concat(NewIncident).Concat(new[] { "type @4 Trip", "tap Save", "dialog OK", "tap Delete", "dialog Yes" }).ToArray());
            Assert.Contains("dialog: AlertDialog Delete this Report Incident?", s[3]);
            Assert.StartsWith("[FormActivity]", s[4]);
            Assert.DoesNotContain("dialog:", s[4]);
            Assert.StartsWith("[HomeActivity]", s[6]);
            Assert.Contains("\"Incident (1)\"", s[6]);
            Assert.StartsWith("[HomeActivity]", s[^1]);
            Assert.Contains("\"Incident (1)\"", s[^1]);
            // Neither deletion reaches the hub: only the assigned record remains there.
            Assert.Equal(new[] { "900.json" }, Directory.GetFiles(Path.Combine(harness.HubData, "records", "Incident")).Select(Path.GetFileName));
            using SQLiteConnection phone = await harness.OpenDatabaseAsync();
            // The unsaved draft is gone; the saved one stays inactive with its events.
            Assert.Equal(1, Count(phone, "SELECT count(*) FROM RecordEntity WHERE SyncId IS NULL"));
            Assert.Equal(0, Count(phone, "SELECT count(*) FROM RecordEntity WHERE Title = ? AND Active", "Trip"));
            // Events listed in EventId order, so the deletion must follow the save.
            Assert.Equal("Saved,Deleted", string.Join(",", phone.QueryScalars<string>("SELECT e.Title FROM RecordEventEntity e JOIN RecordEntity r ON r.RecordId = e.RecordId WHERE r.Title = ? ORDER BY e.EventId", "Trip")));
            Assert.Equal(0, Count(phone, "SELECT count(*) FROM CommandEntity WHERE CommandType = ?", "PushRecordCommand"));
        }

        /// <summary>The sync columns of a stored record.</summary>
        private class RecordEntityRow
        {
            /// <summary>
            /// Nullable, so a row without sync columns reads as null rather than failing.
            /// </summary>
            public int? SyncId { get; set; }

            public int? SyncVersion { get; set; }

            public string WorkflowEntityStateName { get; set; }
        }
    }
}
