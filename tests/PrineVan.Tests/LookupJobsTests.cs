/*
 * Drives the app end to end through DeviceHarness against hub data files. Each run returns one
 * screen dump per command, so s[i] is the screen after the i-th command and s[^1] is the last.
 * Tests edit the hub's form, record and delay files before a run. Two of them also change files
 * mid-run from a background task that waits until the app reports a given activity. Assertions
 * search the dumps for widget ids, texts, list items and toasts.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Lookups and the add-another group in a form, the records of a category, and the record-locked
    /// screen, run on the device against the hub server.
    /// </summary>
    public class LookupJobsTests
    {
        /// <summary>Waits until the app has opened the activity (the last activity it keeps in its settings).</summary>
        private static async Task Opened(DeviceHarness harness, string activity, CancellationToken token)
        {
            // The app's shared preferences file on the emulated phone, where the last opened
            // activity is stored.
            string settings = Path.Combine(harness.Folder, "phone", "shared_prefs", "com.velocity.settings.xml");
            // The file may not exist yet, so existence is checked first. The trailing "<" makes
            // the activity name match only in full, not as a prefix of a longer name. Cancelling
            // the token ends the loop by making Task.Delay throw.
            while (!(File.Exists(settings) && File.ReadAllText(settings).Contains("name=\"LastAndroidActivity\">" + activity + "<")))
            {
                await Task.Delay(20, token);
            }
        }

        /// <summary>Writes a record of the hub, assigned to jdoe.</summary>
        private static void WriteRecord(DeviceHarness harness, int id, string title, string state, string date)
        {
            // A yyyy-MM-dd date gets "T00:00:00" appended, giving midnight on that day.
            JsonObject record = new JsonObject
            {
                ["Id"] = id, ["EntityName"] = "Incident", ["PartnerId"] = "demo", ["CreatedBy"] = "msmith", ["AssignedTo"] = new JsonArray("jdoe"),
                ["StateName"] = state, ["Version"] = 1, ["Values"] = new JsonObject { ["Title"] = title, ["IncidentDate"] = date + "T00:00:00" }
            };
            // Written as records/Incident/<id>.json under the hub data folder, overwriting any
            // file with the same id.
            File.WriteAllText(Path.Combine(harness.HubData, "records", "Incident", id + ".json"), record.ToJsonString());
        }

        [Fact]
        public async Task LookupsPickFromDialogsTheTreeAndSuggestionsAndTheWitnessGroupKeepsItsLimits()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The incident report with just its lookups and the witness group, which keeps one to two witnesses.
            string forms = Path.Combine(harness.HubData, "forms.xml");
            XDocument document = XDocument.Load(forms);
            XElement report = document.Root.Elements("MobileForm").First();
            string[] lookups = { "Title", "Incident Type", "Location", "Reported By", "Agencies Notified", "Spill Unit", "Witnesses" };
            // Pruning works from the inside out: data points outside the list go first, then
            // components left empty, then user interfaces left empty. Each later filter sees
            // emptiness only after the earlier removal.
            report.Descendants("Component").Elements("DataPoint").Where(d => !lookups.Contains((string)d.Attribute("Name"))).Remove();
            report.Descendants("Component").Where(c => !c.Elements("DataPoint").Any()).Remove();
            report.Elements("UserInterface").Where(u => !u.Elements("Component").Any()).Remove();
            // Single requires exactly one Settings element for the Witness entity.
            XElement witness = report.Descendants("Settings").Single(e => (string)e.Attribute("EntityName") == "Witness");
            witness.SetAttributeValue("Minimum", 1);
            witness.SetAttributeValue("Maximum", 2);
            document.Save(forms);
            // The dumps line up with these commands: s[1] is the opened form, s[2] the type
            // dialog, s[4] the multi-select list and s[10] the location tree. s[15] and s[16]
            // follow the two typed prefixes, s[21] follows adding a witness and s[22] follows
            // discarding one.
            string[] s = harness.SignInAndRun("tap main_nav_button_add", "dialog Report Incident",
                "tap @4", "dialog Near Miss", "tap @10", "dialog Fire Department, County", "dialog Occupational Safety and Health Administration", "dialog OK",
                "tap @12", "dialog kg", "tap @6", "back", "tap South Plant", "tap Loading Dock",
                "tap @8", "type autoSuggestEditText ma", "type autoSuggestEditText smi", "tap Mary Smith",
                "tap @15", "type autoSuggestEditText Bob Builder", "menu Done", "tap Add Witness", "tap @21", "type @2 Lookup check", "tap Save");
            // Defaults: the lookup's default filters, and the user's primary location.
            Assert.Contains("@4 FormEditText \"Injury\"", s[1]);
            Assert.Contains("@6 FormEditText \"Warehouse 1\"", s[1]);
            Assert.Contains("@8 FormEditText \"John Doe\"", s[1]);
            Assert.Contains("item 3: Near Miss", s[2]);
            Assert.Contains("@4 FormEditText \"Near Miss\"", s[3]);
            Assert.Contains("item 0: Environmental Protection Agency", s[4]);
            Assert.DoesNotContain("Former Regional Board", s[4]);
            // Both selections appear in one field, joined with ", ".
            Assert.Contains("@10 FormEditText \"Fire Department, County, Occupational Safety and Health Administration\"", s[7]);
            Assert.Contains("@12 FormEditText \"kg\"", s[9]);
            // The tree opens at the selected location's level; up, then down another branch.
            Assert.Contains("#TreeParentTextView TextView \"North Plant\"", s[10]);
            Assert.Contains("#Selector_TextView TextView \"Warehouse 1\"", s[10]);
            Assert.Contains("#Selector_TextView TextView \"South Plant\"", s[11]);
            Assert.DoesNotContain("Warehouse 1", s[11]);
            Assert.Contains("#Selector_TextView TextView \"Loading Dock\"", s[12]);
            Assert.DoesNotContain("North Plant", s[12]);
            Assert.Contains("@6 FormEditText \"Loading Dock\"", s[13]);
            // Suggestions from the third letter on.
            Assert.DoesNotContain("row_identifier_primary", s[15]);
            Assert.Equal(1, DeviceHarness.Count(s[16], "row_identifier_primary TextView \"Mary Smith\""));
            Assert.Equal(1, DeviceHarness.Count(s[16], "row_identifier_primary"));
            Assert.Contains("@8 FormEditText \"Mary Smith\"", s[17]);
            // A name typed without picking a suggestion is kept after Done.
            Assert.Contains("@15 FormEditText \"Bob Builder\"", s[20]);
            // One witness at the minimum (no remove), two at the maximum (no add).
            Assert.Contains("ImageView [velocity_discard] (hidden)", s[1]);
            // The trailing newline rules out "(hidden)". At two witnesses, the maximum, discard
            // shows and Add Witness is gone. Discarding one in s[22] hides the icon again and
            // brings back the Add button.
            Assert.Contains("@21 ImageView [velocity_discard]\n", s[21]);
            Assert.DoesNotContain("Add Witness", s[21]);
            Assert.Contains("ImageView [velocity_discard] (hidden)", s[22]);
            Assert.Contains("TextView \"Add Witness\"", s[22]);
            Assert.Contains("toast: Saved", s[^1]);

            // After reopening, the category count includes the saved record, and the form is
            // opened from the list by its title.
            string form = harness.RunDevice("reopen", "tap Incident (2)", "tap Lookup check")[^1];
            Assert.Contains("@4 FormEditText \"Near Miss\"", form);
            // The regexes let the two agencies appear in either order after reloading.
            Assert.Matches("@10 FormEditText \"[^\"]*Occupational Safety and Health Administration", form);
            Assert.Matches("@10 FormEditText \"[^\"]*Fire Department, County", form);
            Assert.Contains("@12 FormEditText \"kg\"", form);
            Assert.Contains("@6 FormEditText \"Loading Dock\"", form);
            Assert.Contains("@8 FormEditText \"Mary Smith\"", form);
            // Only one witness remains after the discard, hence one relationship header.
            Assert.Equal(1, DeviceHarness.Count(form, "TextView \"Relationship\""));
            Assert.Contains("@15 FormEditText \"Bob Builder\"", form);
        }

        [Fact]
        public async Task CategoryRecordsPageByAHundredFilterByStateRefreshAndOpen()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Writes ids 1001 to 1150. Every tenth round (10, 20, …, 150) is Draft, giving 15
            // Drafts, and each round's date is one day after the previous one.
            for (int i = 1; i <= 150; i++)
            {
                WriteRecord(harness, 1000 + i, "Round " + i.ToString("D3"), i % 10 == 0 ? "Draft" : "Submitted", new System.DateTime(2024, 1, 1).AddDays(i).ToString("yyyy-MM-dd"));
            }
            // Once the list is open, the hub has one more record for the user.
            using CancellationTokenSource done = new CancellationTokenSource();
            // Runs beside the device session and adds record 1200 only once the list screen is
            // open, so it arrives through the refresh checked in s[1].
            Task assign = Task.Run(async () =>
            {
                await Opened(harness, "CategoryRecordsActivity", done.Token);
                WriteRecord(harness, 1200, "Late arrival", "Submitted", "2025-03-01");
            });
            // The count of 151 is the 150 rounds plus the record already in the hub data, which
            // s[2] shows after scrolling.
            string[] s = harness.SignInAndRun("tap Incident (151)", "pull recyclerViewCategoryRecords", "scroll recyclerViewCategoryRecords",
                "tap control_header_filter", "dialog Draft", "tap Round 140");
            // Stops the background wait if the list never opened. The task itself is not awaited.
            done.Cancel();
            // The first page holds 100 rows, with Round 150 on it and Round 050 not. Scrolling
            // loads the rest, including Round 001.
            Assert.Equal(100, DeviceHarness.Count(s[0], "#RecordNameTextView"));
            Assert.Contains("#RecordNameTextView TextView \"Round 150\"", s[0]);
            Assert.DoesNotContain("\"Round 050\"", s[0]);
            Assert.Contains("#RecordNameTextView TextView \"Late arrival\"", s[1]);
            Assert.Contains("#RecordNameTextView TextView \"Round 001\"", s[2]);
            Assert.Contains("#RecordNameTextView TextView \"Forklift struck a rack in Warehouse 1\"", s[2]);
            Assert.Contains("item 0: Any\n  item 1: Draft\n  item 2: Submitted", s[3]);
            // Filtering by Draft leaves exactly the 15 Draft rounds.
            Assert.Equal(15, DeviceHarness.Count(s[4], "#RecordStatusTextView TextView \"Draft\""));
            Assert.Equal(15, DeviceHarness.Count(s[4], "#RecordNameTextView"));
            // Round 140 is a Draft (140 % 10 == 0), so its form opens in that state.
            Assert.StartsWith("[FormActivity] Report Incident (Draft)", s[5]);
            Assert.Contains("FormEditText \"Round 140\"", s[5]);
        }

        [Fact]
        public async Task ARecordLockedByItsPullOpensTheLockedScreenThenTheFormOnceSynced()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Once the list is open the record changes on the hub, which is slow to send records
            // until the locked screen has been open a while.
            using CancellationTokenSource done = new CancellationTokenSource();
            // Delay settings for the hub. entitydata is given 60000 while the record is locked,
            // and the file is reset to {} later.
            string delays = Path.Combine(harness.HubData, "delays.json");
            Task slowHub = Task.Run(async () =>
            {
                await Opened(harness, "CategoryRecordsActivity", done.Token);
                File.WriteAllText(delays, "{\"entitydata\": 60000}");
                string record = Path.Combine(harness.HubData, "records", "Incident", "900.json");
                // Bumps record 900 from version 1 to 2 and changes its title to "Forklift struck a
                // rack (checked)". The Replace depends on the file's exact "Version": 1 spacing.
                File.WriteAllText(record, File.ReadAllText(record).Replace("\"Version\": 1", "\"Version\": 2").Replace("in Warehouse 1\"", "(checked)\""));
                // The delay is cleared only after the locked screen has been open for two seconds,
                // so the form can then load the new version.
                await Opened(harness, "RecordLockedActivity", done.Token);
                await Task.Delay(2000, done.Token);
                File.WriteAllText(delays, "{}");
            });
            // s[3], after the wait, shows the sync spinner. s[4] is the locked screen from tapping
            // the record, and s[5] follows the long settle.
            string[] s = harness.SignInAndRun("tap Incident (1)", "settle 500", "pull recyclerViewCategoryRecords", "wait 1000",
                "tap Forklift struck a rack in Warehouse 1", "settle 30000");
            done.Cancel();
            Assert.Contains("#RecordInProgressSyncSpinner ProgressBar\n", s[3]);
            Assert.StartsWith("[RecordLockedActivity]", s[4]);
            // The first line of s[5] is skipped, because the form header is on the second.
            Assert.StartsWith("[FormActivity] Report Incident (Submitted)", s[5].Substring(s[5].IndexOf('\n') + 1));
            // The form shows the title written at version 2.
            Assert.Contains("\"Forklift struck a rack (checked)\"", s[5]);
        }
    }
}
