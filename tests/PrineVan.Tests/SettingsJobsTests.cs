/*
 * Drives the Settings and More screens through the harness's sign-in runner and its named device
 * runs, checking screen dumps, toasts, notifications, links handed to other apps, and hub files
 * such as records and received messages. Several tests edit the hub's forms.xml or workflows.xml
 * first, or from a background task while the device runs, to change the configuration the app
 * loads. Runs on one harness share the device's state: a switch changed in one run is still
 * changed in the next, so the order of the runs within a test matters.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Settings, diagnostics and the More menu, run on the device against the hub server.
    /// </summary>
    public class SettingsJobsTests
    {
        [Fact]
        public async Task SettingsShowTheAccountAndTheirSwitchesPersistAndRuleSyncAndNotifications()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // A form with just a title, so that a record is submitted in a few taps.
            string forms = Path.Combine(harness.HubData, "forms.xml");
            // Adds a form with a single Title field and a Submit action before the closing Forms
            // tag, so each record below needs four commands.
            File.WriteAllText(forms, File.ReadAllText(forms).Replace("</Forms>",
                "<MobileForm Name=\"Quick Report\" Title=\"Quick Report\"><Settings EntityName=\"Incident\" StateNames=\"Draft;Submitted\"/>"
                + "<UserInterface Name=\"Incident\" Title=\"Incident\"><Component Name=\"General\" Title=\"General\"><DataPoint Name=\"Title\" Title=\"Title\">"
                + "<FormField Name=\"Title\"><Settings FieldType=\"Text\" Length=\"255\"/></FormField></DataPoint></Component></UserInterface>"
                + "<Action Name=\"Submit\" Title=\"Submit\"><Settings Category=\"Primary\" ActionType=\"Submit\" Argument=\"Submitted\"/></Action></MobileForm></Forms>"));
            // The bare type command is completed with a title by each run, giving the records
            // distinct titles.
            string[] quickReport = { "tap main_nav_button_add", "dialog Quick Report", "type @2 ", "tap Submit" };

            // The push notifications switch starts on, and this tap turns it off for the Quick
            // Report submitted next in the same run.
            string[] first = harness.SignInAndRun(new[] { "tap main_nav_button_settings", "tap settings_switchPushNotifications" }
                .Concat(quickReport.Select(c => c == "type @2 " ? c + "Trip" : c)).ToArray());
            Assert.Matches("#settings_textviewPartnerID TextView \"demo\"[^#]*#settings_textviewUsername TextView \"jdoe\"[^#]*#settings_textviewPrimaryLocation TextView \"Warehouse 1\"", first[0]);
            Assert.Matches("#settings_textviewLastConnected TextView \"\\d{4}-\\d\\d-\\d\\d ", first[0]);
            Assert.Contains("#settings_textviewAppVersion TextView \"1.0.0.0\"", first[0]);
            Assert.Contains("#settings_textviewDeviceModel TextView \"Stand-in device\"", first[0]);
            Assert.Contains("#settings_textviewDatabaseVersion TextView \"10\"", first[0]);
            Assert.Contains("#settings_switchSyncOnWifi Switch \"Sync over Wi-Fi only\" [off]", first[0]);
            // This dump is from before the tap, so the switch still shows on.
            Assert.Contains("#settings_switchPushNotifications Switch \"Push notifications\" [on]", first[0]);
            // Notifications off: the record is sent, and no notification is posted.
            Assert.Contains(Directory.GetFiles(Path.Combine(harness.HubData, "records", "Incident")), f => File.ReadAllText(f).Contains("Trip"));
            Assert.DoesNotContain("notification", first[^1]);

            // The switch left off by the first run is tapped back on, and Wi-Fi only is turned on
            // for the next run.
            string[] second = harness.RunDevice("notify", new[] { "tap main_nav_button_settings", "tap settings_switchPushNotifications", "tap settings_switchSyncOnWifi" }
                .Concat(quickReport.Select(c => c == "type @2 " ? c + "Fall" : c)).ToArray());
            Assert.Contains("#settings_switchPushNotifications Switch \"Push notifications\" [off]", second[1]);
            // With notifications on again, sending the record posts one.
            Assert.Contains("notification 0: Report Incident - Fall - Record sent", second[^1]);

            // Wi-Fi only: mobile data alone counts as offline; Wi-Fi next to mobile data is online.
            string[] third = harness.RunDevice("wifi", "tap main_nav_button_settings", "network mobile", "tap main_nav_button_more_", "tap BtnMoreActivity_Contact",
                "tap contactActivity_feedbackSubject", "dialog Other", "type contactActivityFeedbackText Hello",
                "tap contactActivity_button_sendFeedback", "network both", "tap contactActivity_button_sendFeedback");
            Assert.Contains("#settings_switchSyncOnWifi Switch \"Sync over Wi-Fi only\" [on]", third[1]);
            Assert.Contains("toast: A network connection is required.", third[8]);
            Assert.Contains("toast: Thank you, your message has been sent.", third[10]);
            // Joining every screen of the three runs makes any exception marker fail the test.
            Assert.DoesNotContain("! exception", string.Join("\n", first.Concat(second).Concat(third)));
        }

        [Fact]
        public async Task TenToolbarTapsShowDiagnosticsAndTheForcedCheckReloadsAChangedConfiguration()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Once diagnostics are on (the app's settings say so), the server's forms change.
            string preferences = Path.Combine(harness.Folder, "phone", "shared_prefs", "com.velocity.settings.xml");
            using CancellationTokenSource done = new CancellationTokenSource();
            Task change = Task.Run(async () =>
            {
                while (!(File.Exists(preferences) && File.ReadAllText(preferences).Contains("name=\"DiagnosticMode\" value=\"true\"")))
                {
                    await Task.Delay(50, done.Token);
                }
                string forms = Path.Combine(harness.HubData, "forms.xml");
                File.WriteAllText(forms, File.ReadAllText(forms).Replace("<Forms Version=\"2024.1\">", "<Forms Version=\"2024.2\">"));
            });
            // The wait gives the background task time to rewrite forms.xml before the forced
            // check, and the last Settings visit shows what that check loaded.
            string[] s = harness.SignInAndRun(DeviceHarness.Diagnostics.Concat(new[] { "wait 1000", "tap main_nav_button_home", "tap main_nav_button_settings",
                "tap settings_buttonConfigurationCheckVersionButton", "wait HomeActivity", "tap main_nav_button_settings" }).ToArray());
            done.Cancel();
            // The configuration area stays hidden until diagnostics are on.
            Assert.Contains("#settings_configurationArea LinearLayout (hidden)", s[0]);
            // The countdown toast starts only after several taps and counts down to the tap that
            // turns diagnostics on in s[10].
            Assert.DoesNotContain("toast", s[4]);
            Assert.Contains("toast: 5 more taps to turn on diagnostics", s[5]);
            Assert.Contains("toast: 1 more taps to turn on diagnostics", s[9]);
            Assert.Contains("toast: Diagnostics are on", s[10]);
            Assert.Contains("#settings_textviewConfigurationVersion TextView \"2024.1\"", s[10]);
            Assert.Matches("#settings_textviewConfigurationLastModified TextView \"\\d{4}-\\d\\d-\\d\\d ", s[10]);
            Assert.Contains("#settings_buttonUsage TextView \"Usage\"", s[10]);
            // Back on Settings later, diagnostics are still on.
            Assert.Contains("#settings_configurationArea LinearLayout\n", s[13]);
            Assert.Contains("#settings_textviewConfigurationVersion TextView \"2024.2\"", s[^1]);
        }

        [Fact]
        public async Task UsageListsTheMonitorsEventsNewestFirst()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // No commands, so this run only signs in and prepares the device for the next run.
            harness.SignInAndRun();
            // The log persisting service empties the monitor once the app is ready; then two screens load.
            string[] s = harness.RunDevice("usage", new[] { "wait 2000" }.Concat(DeviceHarness.Diagnostics).Concat(new[] { "tap settings_buttonUsage" }).ToArray());
            string usage = s[^1];
            Assert.StartsWith("[UsageActivity]", usage);
            // If the Settings event is missing, this index is -1 and the range below cannot hold.
            int settings = usage.IndexOf("\"Activity Loaded: SettingsActivity\"");
            // The Usage event must come before the Settings event, showing the newer one first.
            Assert.InRange(usage.IndexOf("\"Activity Loaded: UsageActivity\""), 0, settings);
        }

        [Fact]
        public async Task CommandQueueListsNewestFirstLoadsMoreOnScrollFiltersAndRefreshes()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Each screen loaded becomes a statistic pushed through the queue when the logs are persisted.
            string[] s = harness.SignInAndRun(Enumerable.Range(0, 26).SelectMany(i => new[] { "tap main_nav_button_settings", "tap main_nav_button_more_" })
                .Concat(new[] { "alarms" }).Concat(DeviceHarness.CommandQueue).Concat(new[] { "scroll RecyclerViewCommandQueue",
                    "tap FilterText", "dialog PullResponsibilitiesCommand", "alarms" }).ToArray());
            string[] statistics = s[^5].Split('\n').SkipWhile(l => !l.Contains("\"StatisticEntityPushDataSyncCommand\"")).Take(6).ToArray();
            Assert.Contains("\"Succeeded\"", statistics[1]);
            // The first row's quoted number must exceed the second's, so newer commands are listed
            // first.
            Assert.True(int.Parse(statistics[2].Split('"')[1]) > int.Parse(statistics[5].Split('"')[1]), "newest first");
            Assert.Equal(50, DeviceHarness.Count(s[^5], "#view_velocity_row_text_primary"));
            Assert.True(DeviceHarness.Count(s[^4], "#view_velocity_row_text_primary") > 50, "more rows after the scroll");
            int pulls = DeviceHarness.Count(s[^2], "#view_velocity_row_text_primary");
            // After the filter, every listed row is a pull.
            Assert.Equal(pulls, DeviceHarness.Count(s[^2], "\"PullResponsibilitiesCommand\""));
            // The alarms step adds exactly one pull to the filtered list.
            Assert.Equal(pulls + 1, DeviceHarness.Count(s[^1], "\"PullResponsibilitiesCommand\""));
        }

        [Fact]
        public async Task DesignGuideShowsTheDisplayMetrics()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] s = harness.SignInAndRun(DeviceHarness.Diagnostics.Concat(new[] { "tap settings_buttonDesignGuide" }).ToArray());
            Assert.StartsWith("[DesignGuideActivity]", s[^1]);
            // The dump shows the display metrics the device reports.
            Assert.Contains("#metricDescription TextView \"Display Metric Density: 320, DPI: 320x320, Pixels: 720x1280\"", s[^1]);
        }

        [Fact]
        public async Task FaqListsTheQuestionsOfTheConfiguredModulesInOrderAndATapExpandsTheAnswer()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Without the inspection workflow the configuration has no Audit module.
            string workflows = Path.Combine(harness.HubData, "workflows.xml");
            // Single fails unless exactly one Inspection workflow exists; removing it drops the
            // Audit module and its questions.
            XDocument document = XDocument.Load(workflows);
            document.Root.Elements("WorkflowEntity").Single(e => (string)e.Attribute("Name") == "Inspection").Remove();
            document.Save(workflows);
            string[] s = harness.SignInAndRun("tap main_nav_button_more_", "tap LayoutFAQ", "tap Can I add photos?");
            Assert.Contains("#LayoutFAQ TextView \"FAQ\"", s[0]);
            // Each question is the first quoted text on its row line.
            string[] questions = s[1].Split('\n').Where(l => l.Contains("#view_velocity_faq_row_question")).Select(l => l.Split('"')[1]).ToArray();
            Assert.Equal(8, questions.Length);
            Assert.Equal("Can I use the app offline?", questions[0]);
            Assert.Equal("What happens when I submit?", questions[7]);
            Assert.DoesNotContain("\"Can I run an audit offline?\"", s[1]);
            // Before the tap the answer is present but hidden; after it the line ends at the
            // quote, with no hidden marker.
            Assert.Contains("#view_velocity_faq_row_answer TextView \"Yes. Use Add attachment in the form.\" (hidden)", s[1]);
            Assert.Contains("#view_velocity_faq_row_answer TextView \"Yes. Use Add attachment in the form.\"\n", s[2]);
        }

        [Fact]
        public async Task ContactNeedsSubjectBodyAndConnectionAndTheMessageReachesTheServer()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Screens: s[2] subject chooser, s[4] send with no message, s[7] send offline, s[9]
            // the successful send.
            string[] s = harness.SignInAndRun("tap main_nav_button_more_", "tap BtnMoreActivity_Contact", "tap contactActivity_feedbackSubject", "dialog Other",
                "tap contactActivity_button_sendFeedback", "type contactActivityFeedbackText Sync stops", "network off",
                "tap contactActivity_button_sendFeedback", "network on", "tap contactActivity_button_sendFeedback");
            Assert.Contains("item 0: EHS audits", s[2]);
            Assert.Contains("item 1: Other", s[2]);
            Assert.Contains("toast: Please enter a subject and a message.", s[4]);
            Assert.Contains("toast: A network connection is required.", s[7]);
            Assert.Contains("toast: Thank you, your message has been sent.", s[9]);
            // After a successful send, the subject and message are cleared back to their empty and
            // hint states.
            Assert.Contains("#contactActivitySubjectText TextView\n", s[9]);
            Assert.Contains("#contactActivityFeedbackText EditText hint", s[9]);
            string feedback = harness.Received("feedback");
            Assert.Contains("\"Category\":\"TechnicalSupport\"", feedback);
            // The doubled backslashes match the escaped line breaks in the JSON the server
            // received.
            Assert.Contains("Subject:\\r\\nOther\\r\\nMessage:\\r\\nSync stops", feedback);
            Assert.Contains("PartnerID: demo\\r\\nUsername: jdoe\\r\\nDevice: Stand-in device", feedback);
        }

        [Fact]
        public async Task FeedbackSentOfflineWaitsInTheQueue()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Screens: s[2] subject chooser, s[6] send while offline; the queue screens follow the
            // final back.
            string[] s = harness.SignInAndRun(new[] { "tap main_nav_button_more_", "tap BtnMoreActivity_Feedback", "tap contactActivity_feedbackSubject",
                "dialog Performance", "type contactActivityFeedbackText Lists load slowly", "network off", "tap contactActivity_button_sendFeedback", "network on", "back" }
                .Concat(DeviceHarness.CommandQueue).ToArray());
            Assert.Contains("item 0: General", s[2]);
            Assert.Contains("item 2: Accessibility", s[2]);
            // Offline, the send still reports success and clears the form, because the message
            // waits in the queue.
            Assert.Contains("toast: Thank you, your message has been sent.", s[6]);
            Assert.Contains("#contactActivityFeedbackText EditText hint", s[6]);
            // The queued message command is pending and delayed instead of sent.
            Assert.Matches("\"MessageEntityPushDataSyncCommand\"\n\\s*#view_velocity_row_text_highlighted TextView \"Pending - Delayed until ", s[^1]);
            // No feedback file on the hub proves nothing reached the server.
            Assert.False(File.Exists(Path.Combine(harness.HubData, "received", "feedback.jsonl")));
        }

        [Fact]
        public async Task LicencesListTheSixNotices()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] s = harness.SignInAndRun("tap main_nav_button_more_", "tap layout_more_list_licensing");
            // The names come from the first quoted text on each row, in the order shown.
            string[] names = s[1].Split('\n').Where(l => l.Contains("#view_license_section_row_software_name")).Select(l => l.Split('"')[1]).ToArray();
            Assert.Equal(new[] { "Android", "Mono", "OpenSSL", "SQL Cipher", "SQLite-net", "SQLiteNET-PCL" }, names);
            // Each of the six license texts begins with a web address in parentheses.
            Assert.Equal(6, DeviceHarness.Count(s[1], "#view_license_section_row_license_text TextView \"(http"));
        }

        [Fact]
        public async Task TermsRateAndShareHandTheirLinksToOtherApps()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Screens: s[1] Terms, s[3] rating with the store present, s[6] rating after the store
            // is turned off, s[8] share.
            string[] s = harness.SignInAndRun("tap main_nav_button_more_", "tap BtnMoreActivity_Terms", "back", "tap BtnMoreActivity_PlayStore", "back",
                "store off", "tap BtnMoreActivity_PlayStore", "back", "tap BtnMoreActivity_ShareAndEarn");
            Assert.Contains("#BtnMoreActivity_PlayStore TextView \"Rate the app\"\n  #BtnMoreActivity_ShareAndEarn TextView \"Share the app\"", s[0]);
            Assert.Contains("handed out: browser: https://www.company.example/wp-content/uploads/2017/07/Terms-and-Conditions.txt", s[1]);
            Assert.Contains("handed out: store: market://details?id=com.prinevan.prinevan", s[3]);
            // Without the store, rating falls back to the browser with a web address for the same
            // app.
            Assert.Contains("handed out: browser: http://play.google.com/store/apps/details?id=com.prinevan.prinevan", s[6]);
            Assert.Contains("handed out: share: Try this app | \\nI use this app for incident reports and inspections.\\n\\nhttps://www.company.example/mobile-app-starter-kit/", s[8]);
        }
    }
}
