using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SQLite;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// The checklist lookup, filling an inspection checklist, My Checklists and adding to it, run on
    /// the device against the hub server.
    /// </summary>
    public class ChecklistJobsTests
    {
        /// <summary>
        /// Lists one more checklist (id and root 44) at the locations, served as the seed checklist with
        /// its questions renumbered, or as the content given.
        /// </summary>
        private static void AddChecklist(DeviceHarness harness, string locationIds, string content = null)
        {
            string folder = Path.Combine(harness.HubData, "checklists");
            File.WriteAllText(Path.Combine(folder, "44.json"), content ?? Renumber(File.ReadAllText(Path.Combine(folder, "42.json")), 400));
            File.AppendAllText(Path.Combine(harness.HubData, "modeldata", "Checklist.csv"), "Audit,44,44,9400,Inspection,Inspection,Dock Safety Audit,DSA-1,\"" + locationIds + "\",1,1,0\n");
        }

        private static string Renumber(string checklist, int offset)
        {
            return Regex.Replace(checklist, "\"QuestionID\": (\\d+)", m => "\"QuestionID\": " + (int.Parse(m.Groups[1].Value) + offset));
        }

        /// <summary>The questions stored on the phone under the root question (read with the storage key of the phone's session).</summary>
        private static async Task<int> StoredQuestions(DeviceHarness harness, int rootQuestionId)
        {
            using SQLiteConnection database = await harness.OpenDatabaseAsync();
            return database.ExecuteScalar<int>("SELECT COUNT(*) FROM question WHERE RootQuestionId = ?", rootQuestionId);
        }

        [Fact]
        public async Task ChecklistLookupListsTheChecklistsOfTheLocationAndItsAncestorsAndShowsTheirDownloadState()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The dock's checklist cannot be read when it is downloaded.
            AddChecklist(harness, "5", "null");
            string[] s = harness.SignInAndRun("tap main_nav_button_add", "dialog Inspection", "tap @6", "tap North Plant", "tap Warehouse 1",
                "tap @9", "dialog Cancel", "tap @6", "back", "tap South Plant", "tap Loading Dock", "tap @9", "dialog Dock Safety Audit",
                "dialog cancel", "network off", "tap @9", "dialog Warehouse Safety Inspection");
            // Warehouse 1 lies under North Plant (2), the dock under South Plant (5).
            Assert.Contains("dialog: AlertDialog \"Checklist\"\n  item 0: Warehouse Safety Inspection\n  buttons: [Cancel]", s[5]);
            Assert.Contains("item 0: Dock Safety Audit\n  item 1: Warehouse Safety Inspection\n", s[11]);
            // The chosen checklist's download fails, then one is chosen offline.
            Assert.Contains("TextView \"Dock Safety Audit\"", s[12]);
            Assert.Contains("#android:text1 TextView \"The checklist could not be downloaded.\"", s[12]);
            Assert.Contains("#android:text1 TextView \"Connect to download the checklist.\"", s[16]);
            Assert.DoesNotContain("! exception", string.Join("\n", s));
        }

        [Fact]
        public async Task InspectionChecklistIsFilledThroughItsLevelsFilteredValidatedAndItsAnswersAreSubmittedWithTheRecord()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The second checklist's Housekeeping category has no bulk answer type.
            AddChecklist(harness, "2,5", Renumber(File.ReadAllText(Path.Combine(harness.HubData, "checklists", "42.json")), 400)
                .Replace("\"BulkAnswerQuestionType\": \"SCORE\"", "\"BulkAnswerQuestionType\": null"));
            string overdue = System.DateTime.Today.AddDays(-5).ToString("yyyy-MM-dd"), due = System.DateTime.Today.AddDays(10).ToString("yyyy-MM-dd");
            string[] s = harness.SignInAndRun("tap main_nav_button_add", "dialog Inspection", "type @2 Dock walkthrough", "tap @6", "tap North Plant",
                "tap Warehouse 1", "tap @9", "dialog Warehouse Safety Inspection", "network off", "tap @9", "dialog Dock Safety Audit", "back", "back",
                "dialog Yes", "tap Inspection (1)", "tap Dock walkthrough", "network on", "pull sync_refresh", "tap @9", "dialog Warehouse Safety Inspection",
                "tap Fire safety 0/3 answered", "tap #answer_yes", "tap Are the extinguishers inspected and tagged?", "tap #answer_no",
                "type @7 Replace the exit sign", "tap @9", "dialog " + overdue, "tap Add Action", "type @12 Repaint the floor marks", "tap @15", "dialog " + due,
                "back", "tap #FilterControl", "dialog Yes", "back", "tap Filter", "dialog Overdue", "tap Fire safety 1/3 overdue", "back", "tap Filter", "dialog Due",
                "tap Submit", "dialog OK", "tap Filter", "dialog Missing answers", "tap Fire safety 1/3 unanswered", "tap #answer_score_spinner",
                "dialog 3 - Fair", "back", "tap Housekeeping 3/3 unanswered", "tap #answer_score_spinner", "dialog 5 - Good", "tap #answer_yes",
                "type #answer_text Pallets stacked too high", "back", "tap Filter", "dialog Show all", "tap Submit");
            // A new inspection shows the picked checklist's questions at once.
            Assert.Contains("TextView \"Warehouse Safety Inspection\"\n      @13 TextView \"0/6 answered\"", s[7]);
            Assert.Contains("#question_title_textview TextView \"Fire safety 0/3 answered\"", s[7]);
            // Offline another checklist's download waits in the queue; a pull downloads it and shows its question tree.
            Assert.Contains("#sync_refresh SwipeRefreshLayout\n        #workflow_title TextView \"Waiting for Inspection to sync\"", s[15]);
            Assert.Contains("TextView \"Dock Safety Audit\"\n      @13 TextView \"0/6 answered\"", s[17]);
            Assert.Contains("#question_title_textview TextView \"Housekeeping 0/3 answered\"", s[17]);
            // Picking the first again rebinds its questions in the same list.
            Assert.Contains("TextView \"Warehouse Safety Inspection\"\n      @13 TextView \"0/6 answered\"", s[19]);
            Assert.Equal(1, DeviceHarness.Count(s[19], "\"Fire safety 0/3 answered\""));
            // A level: Yes/No with N/A (the settings include it) and Score; a No asks for its action.
            Assert.Contains("#answer_na ImageView\n", s[20]);
            Assert.Contains("#answer_score_spinner Spinner", s[20]);
            Assert.Contains("#answer_add_details TextView \"Add details\"", s[20]);
            Assert.Contains("#CategoryProgressTextView TextView \"1/3 answered\"", s[21]);
            Assert.Matches("TextView \"Findings\"[^#]*TextView \"Recommendations\"[^#]*TextView \"Corrective Actions\"", s[23]);
            Assert.Contains("#CategoryProgressTextView TextView \"2/3 answered\"", s[31]);
            Assert.Contains("#answer_add_details TextView \"View details\"", s[31]);
            // The Yes filter keeps the question answered Yes.
            Assert.Contains("#CategoryProgressTextView TextView \"1/3 \"", s[33]);
            Assert.Contains("\"Are the extinguishers inspected and tagged?\"", s[33]);
            Assert.DoesNotContain("\"Are the exits clear and marked?\"", s[33]);
            // The question with an action due five days ago is overdue, and with one due in ten days it is due; the others are neither.
            foreach (string filtered in new[] { s[36], s[40] })
            {
                Assert.DoesNotContain("Housekeeping", filtered);
            }
            Assert.Contains("TextView \"1/6 overdue\"", s[36]);
            Assert.Contains("\"Are the exits clear and marked?\"", s[37]);
            Assert.DoesNotContain("\"Are the extinguishers inspected and tagged?\"", s[37]);
            Assert.Contains("#question_title_textview TextView \"Fire safety 1/3 due\"", s[40]);
            // Unanswered questions block the submit; the Missing answers filter narrows the list.
            Assert.Contains("dialog: AlertDialog \"Please complete\"", s[41]);
            Assert.Contains("• Checklist", s[41]);
            Assert.Contains("\"Fire safety 1/3 unanswered\"", s[44]);
            Assert.Contains("\"Housekeeping 3/3 unanswered\"", s[44]);
            Assert.Contains("\"Rate the condition of the sprinkler heads\"", s[45]);
            Assert.DoesNotContain("\"Are the exits clear and marked?\"", s[45]);
            Assert.DoesNotContain("Fire safety", s[48]);
            Assert.Contains("TextView \"6/6 answered\"", s[56]);
            Assert.StartsWith("[HistoryActivity]", s[57]);

            // The answers went up with the record, the actions under their answer.
            JsonArray answers = JsonNode.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(harness.HubData, "records", "Inspection")).Single()))["Records"]["Answers"].AsArray();
            Assert.Equal(6, answers.Count);
            JsonNode exits = answers.Single(a => (int)a["Values"]["QuestionId"] == 9102);
            Assert.Equal(0, (int)exits["Values"]["YesNoOther"]);
            Assert.Equal("Replace the exit sign", (string)exits["Records"]["Task"][0]["Values"]["Title"]);
            Assert.Equal(2, exits["Records"]["Task"].AsArray().Count);
            Assert.Equal(2, (int)answers.Single(a => (int)a["Values"]["QuestionId"] == 9103)["Values"]["Score"]);
            Assert.Equal("Pallets stacked too high", (string)answers.Single(a => (int)a["Values"]["QuestionId"] == 9203)["Values"]["Text"]);
            Assert.DoesNotContain("! exception", string.Join("\n", s));
        }

        [Fact]
        public async Task MyChecklistsShowTheirDownloadsDropAFailedOneFetchANewVersionAndRemoveOnRequest()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            AddChecklist(harness, "2,5", "null");
            File.WriteAllText(Path.Combine(harness.HubData, "delays.json"), "{\"checklist\": 1500}");
            string[] s = harness.SignInAndRun("tap main_nav_button_settings", "tap My checklists", "tap Add checklist",
                "tap Warehouse Safety Inspection", "tap Dock Safety Audit", "settle 300", "menu Save", "settle 30000");
            Assert.Contains("#settings_myChecklistsArea LinearLayout\n      #settings_myChecklists TextView \"My checklists\"", s[0]);
            Assert.Contains("#ChecklistSelection TextView \"Dock Safety Audit\"\n      #ChecklistSyncProgressSpinner ProgressBar\n", s[6]);
            Assert.Contains("#ChecklistSelection TextView \"Warehouse Safety Inspection\"\n      #ChecklistSyncProgressSpinner ProgressBar\n", s[6]);
            // The failed download leaves the list; the other is on the phone.
            Assert.DoesNotContain("Dock Safety Audit", s[7]);
            Assert.Contains("#ChecklistSelection TextView \"Warehouse Safety Inspection\"\n      #ChecklistSyncProgressSpinner ProgressBar (hidden)", s[7]);

            // A new published version of the favourite arrives with the next configuration.
            File.Delete(Path.Combine(harness.HubData, "delays.json"));
            File.WriteAllText(Path.Combine(harness.HubData, "checklists", "43.json"), Renumber(File.ReadAllText(Path.Combine(harness.HubData, "checklists", "42.json")), -1000)
                .Replace("\"Warehouse Safety Inspection\"", "\"Warehouse Safety Inspection v2\""));
            File.AppendAllText(Path.Combine(harness.HubData, "modeldata", "Checklist.csv"), "Audit,43,42,8000,Inspection,Inspection,Warehouse Safety Inspection v2,WSI-2,\"2,5\",1,1,0\n");
            string[] r = harness.RunDevice("restart", "network off", "tap main_nav_button_settings", "tap My checklists", "tap RemoveChecklistIcon", "dialog Remove");
            Assert.Equal(9, await StoredQuestions(harness, 8000));
            Assert.Contains("#ChecklistSelection TextView \"Warehouse Safety Inspection v2\"", r[3]);
            Assert.Contains("dialog: AlertDialog Remove this checklist from My Checklists?\n  buttons: [Cancel] [Remove]", r[4]);
            Assert.DoesNotContain("#ChecklistSelection", r[5]);
            Assert.DoesNotContain("! exception", string.Join("\n", s.Concat(r)));
        }

        [Fact]
        public async Task AddChecklistsStartsAtTheSingleRootThenTheLastSiteAndSavesOnlyWithSave()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // jdoe's primary location is not on the phone, so the single root is the default site.
            string users = Path.Combine(harness.HubData, "users.json");
            File.WriteAllText(users, File.ReadAllText(users).Replace("\"PrimaryLocation\": 3", "\"PrimaryLocation\": 99"));
            AddChecklist(harness, "5");
            string[] s = harness.SignInAndRun("tap main_nav_button_settings", "tap My checklists", "tap Add checklist", "tap TxtLocationFilter",
                "tap South Plant", "tap Loading Dock", "tap Dock Safety Audit", "menu Save", "tap Add checklist", "tap Warehouse Safety Inspection", "back");
            Assert.Contains("#TxtLocationFilter TextView \"Demo Corporation\"", s[2]);
            Assert.DoesNotContain("#checklist_selection", s[2]);
            Assert.Contains("#TreeParentTextView TextView \"Demo Corporation\"", s[3]);
            Assert.Contains("#checklist_selection TextView \"Dock Safety Audit\"", s[5]);
            Assert.Contains("#checklist_selection TextView \"Warehouse Safety Inspection\"", s[5]);
            Assert.StartsWith("[MyChecklistsManageActivity]", s[7]);
            Assert.Contains("#ChecklistSelection TextView \"Dock Safety Audit\"", s[7]);
            Assert.Contains("#TxtLocationFilter TextView \"Loading Dock\"", s[8]);
            // Back discards the second choice.
            Assert.Contains("#ChecklistSelection TextView \"Dock Safety Audit\"", s[10]);
            Assert.DoesNotContain("\"Warehouse Safety Inspection\"", s[10]);
            Assert.Equal(9, await StoredQuestions(harness, 9400));
            Assert.DoesNotContain("! exception", string.Join("\n", s));
        }
    }
}
