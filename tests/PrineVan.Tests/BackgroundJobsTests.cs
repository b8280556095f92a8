/*
 * Drives the phone app through DeviceHarness against the hub server, and changes the hub's data
 * files (forms, records, status and delay scripts) or the phone's stored user settings before a
 * run or while it runs. This lets tests cover failures, reloads, assignment changes and revoked
 * sessions. Screens come back one per command, and the tests check them with text or regex
 * assertions and also read what the hub received. The last test runs CommandQueueServiceJob
 * directly on a temporary SQLite store, using a scripted command type whose handler returns preset
 * results. That test checks order, retries and stopping through the order of handler calls and the
 * stored states.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PrineVan.Mobile.Core;
using PrineVan.Mobile.Core.CommandQueue;
using PrineVan.Mobile.Core.CommandQueue.Command;
using PrineVan.Mobile.Core.CommandQueue.Handler;
using PrineVan.Mobile.Core.Service.Job;
using PrineVan.Mobile.Core.Setting;
using PrineVan.Mobile.Core.Storage.Orm;
using PrineVan.Mobile.Core.Storage.Orm.Entity;
using PrineVan.Mobile.Core.Storage.SQLite;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Background services, the command queue and its commands, run on the device
    /// against the hub server, and the queue's order and retry rules through the core's own job.
    /// </summary>
    public class BackgroundJobsTests
    {
        /// <summary>A form with a title, an action of a type the app does not know, and Submit (then History).</summary>
        private const string QuickReport = "<MobileForm Name=\"Quick Report\" Title=\"Quick Report\"><Settings EntityName=\"Incident\" StateNames=\"Draft;Submitted\"/>"
            + "<UserInterface Name=\"Incident\" Title=\"Incident\"><Component Name=\"General\" Title=\"General\"><DataPoint Name=\"Title\" Title=\"Title\">"
            + "<FormField Name=\"Title\"><Settings FieldType=\"Text\" Length=\"255\"/></FormField></DataPoint></Component></UserInterface>"
            + "<Action Name=\"Print\" Title=\"Print\"><Settings Category=\"Primary\" ActionType=\"Print\"/></Action>"
            + "<Action Name=\"Submit\" Title=\"Submit\"><Settings Category=\"Primary\" ActionType=\"Submit\" Argument=\"Submitted\">"
            + "<Setting Key=\"ExitToView\" Value=\"History\"/></Settings></Action></MobileForm></Forms>";

        private static void AddQuickReport(DeviceHarness harness)
        {
            string forms = Path.Combine(harness.HubData, "forms.xml");
            // QuickReport itself ends with "</Forms>", so swapping the closing tag appends the
            // form and puts the closing tag back.
            File.WriteAllText(forms, File.ReadAllText(forms).Replace("</Forms>", QuickReport));
        }

        private static string UserSettingsFile(DeviceHarness harness)
        {
            return Path.Combine(harness.Folder, "phone", "shared_prefs", "com.velocity.demo.jdoe.settings.xml");
        }

        /// <summary>Sets one of the user's date settings in the phone's storage while the app is not running.</summary>
        private static void SetUserDate(DeviceHarness harness, string name, string value)
        {
            string file = UserSettingsFile(harness);
            // Group 1 keeps the name="X"> part, and everything after it up to the next "<" is
            // replaced. So name="LastConnected">anything becomes name="LastConnected">2000-01-01
            // 12:00 AM.
            File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "(name=\"" + name + "\">)[^<]*", "${1}" + value));
        }

        /// <summary>Edits a record the hub keeps.</summary>
        private static void EditRecord(DeviceHarness harness, int id, Action<JsonNode> edit, int? asId = null)
        {
            string folder = Path.Combine(harness.HubData, "records", "Incident");
            JsonNode record = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, id + ".json")));
            edit(record);
            File.WriteAllText(Path.Combine(folder, (asId ?? id) + ".json"), record.ToJsonString());
        }

        /// <summary>Runs the edit (of the hub's data) once the phone's user settings say the text, while the device goes on.</summary>
        private static Task EditWhen(DeviceHarness harness, string text, Action edit, CancellationToken cancel)
        {
            return Task.Run(async () =>
            {
                // Polls every 50 ms until the settings file exists and holds the text. Cancelling
                // makes Task.Delay throw, so the task ends cancelled instead of running the edit.
                while (!(File.Exists(UserSettingsFile(harness)) && File.ReadAllText(UserSettingsFile(harness)).Contains(text)))
                {
                    await Task.Delay(50, cancel);
                }
                edit();
            }, cancel);
        }

        private static string Row(string command, string state)
        {
            // Builds a regex, not a literal: the quoted command name, a newline, any spaces, then
            // the highlighted row text starting with the state. The command names used contain no
            // regex metacharacters.
            return "\"" + command + "\"\n *#view_velocity_row_text_highlighted TextView \"" + state;
        }

        [Fact]
        public async Task QueueRetriesTimeoutsHoldsACommandTheHubFailedUntilTheNextStartAndMarksFailures()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The hub times out five times on the first pull, and fails the first record pull.
            string statuses = Path.Combine(harness.HubData, "statuses.json");
            // The assertion at 320 shows that each listed status is used up by one request. Five
            // 504s exhaust the responsibilities pull, which ends Failed, and the single 500 leaves
            // the record pull in Running.
            File.WriteAllText(statuses, "{\"entityresponsibilities\":[504,504,504,504,504],\"entitydata\":[500]}");
            // [^1] is the screen after the last command, which is the command queue view.
            string queue = harness.RunDevice("queue", DeviceHarness.SignIn.Concat(DeviceHarness.CommandQueue).ToArray())[^1];
            Assert.Matches(Row("PullResponsibilitiesCommand", "Failed"), queue);
            Assert.Matches(Row("PullRecordCommand", "Running"), queue);
            Assert.Equal("{\"entityresponsibilities\":[],\"entitydata\":[]}", File.ReadAllText(statuses));

            // Started again, the app runs the held pull anew; the record reaches Home.
            string[] next = harness.RunDevice("next", DeviceHarness.CommandQueue);
            Assert.Contains("\"Incident (1)\"", next[0]);
            Assert.Matches(Row("PullRecordCommand", "Succeeded"), next[^1]);
            Assert.DoesNotContain("\"Running\"", next[^1]);
        }

        [Fact]
        public async Task TheFourServicesAreScheduledOnceTheAppIsReadyAndRunWhenTheirAlarmsFire()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The first "alarms" comes before sign-in, so nothing is scheduled yet (0 fired);
            // after sign-in and opening More, four fire.
            string[] s = harness.RunDevice("alarms", new[] { "alarms" }.Concat(DeviceHarness.SignIn).Concat(new[] { "tap main_nav_button_more_", "alarms" }).ToArray());
            Assert.Contains("fired 0 alarm(s)", s[1]);
            Assert.Contains("fired 4 alarm(s)", s[^1]);
            // The log persisting service, fired by its alarm, sent what happened since it last ran.
            Assert.Contains("\"Name\":\"Activity Loaded: MoreActivity\"", harness.Received("statistic"));
        }

        [Fact]
        public async Task TheConfigurationCheckAfterAFormsChangeReloadsThroughTheLoadingScreenAndOffersTheNewForm()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            harness.RunDevice("signin", DeviceHarness.SignIn.Concat(new[] { "alarms" }).ToArray());
            // A check is one a minute (its command names the minute); the next one comes in a later minute.
            DateTime restart = DateTime.UtcNow;
            // Waits until the next whole minute. For example, starting at second 42 waits 18 s, so
            // the check below falls in a different minute than the one made at sign-in.
            await Task.Delay(TimeSpan.FromSeconds(60 - restart.Second));

            // Two hours later the hub's forms have changed; the hub cannot answer the start's own check.
            AddQuickReport(harness);
            // A next-check date in the past makes the check due right away.
            SetUserDate(harness, "ConfigurationVersionNextCheck", "2000-01-01 12:00 AM");
            // The one 500 fails the check made at start, so the new form at s[2] can only come
            // from the check run by the alarm at s[1].
            File.WriteAllText(Path.Combine(harness.HubData, "statuses.json"), "{\"configurationupdated\":[500]}");
            string[] s = harness.RunDevice("check", "alarms", "tap main_nav_button_add", "dialog cancel", "alarms");
            Assert.StartsWith("[HomeActivity]", s[0]);
            Assert.Contains("item 2: Quick Report", s[2]);
            // Scheduled again once the reloaded app is ready; the start and the reload each showed the loading screen.
            Assert.Contains("fired 4 alarm(s)", s[4]);
            // Only events after restart count, which leaves out the loading screen shown at
            // sign-in; one comes from the start and one from the reload.
            Assert.Equal(2, harness.Received("statistic").Split('\n').Where(l => l.Length > 0).Select(l => JsonNode.Parse(l))
                .Count(e => e["Name"].GetValue<string>() == "Activity Loaded: ConfigurationLoadingActivity" && e["EventDate"].GetValue<DateTime>() > restart));
        }

        [Fact]
        public async Task PullsBringNewlyAssignedAndChangedRecordsAndRemoveOnesNoLongerAssigned()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            using CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromMinutes(2));
            // Each time the user flips the notifications switch, the hub's administrator changes the assignments.
            Task assign = EditWhen(harness, "name=\"AllowPushNotifications\" value=\"false\"", () =>
            {
                EditRecord(harness, 900, r => { r["Id"] = 902; r["Values"]["Title"] = "Spill in aisle 4"; r["Records"] = new JsonObject(); }, 902);
                EditRecord(harness, 900, r => { r["Version"] = 2; r["Values"]["Title"] = "Rack struck (reviewed)"; });
            }, cancel.Token);
            // Chained so that watching for "true" begins only after the first edit. An unchained
            // watch would unassign 900 too early if the settings already said true before the
            // first flip.
            Task unassign = assign.ContinueWith(t => EditWhen(harness, "name=\"AllowPushNotifications\" value=\"true\"",
                () => EditRecord(harness, 900, r => r["AssignedTo"] = new JsonArray()), cancel.Token), cancel.Token).Unwrap();
            // Each flip changes the stored setting that the watches wait for, then fires the
            // responsibilities pull alarm so the hub's edits are fetched.
            string[] flip = { "tap main_nav_button_settings", "tap settings_switchPushNotifications", "wait 500", "tap main_nav_button_home", "alarms PullResponsibilitiesService" };
            string[] s = harness.RunDevice("pulls", DeviceHarness.SignIn.Concat(flip).Concat(new[] { "tap Incident (2)", "back" }).Concat(flip)
                .Concat(new[] { "tap main_nav_button_history", "tap main_nav_button_home", "tap Incident (1)" }).ToArray());
            await Task.WhenAll(assign, unassign);
            // Offsets count from the first command after sign-in: five flip steps, the tap and
            // back, five more, then History, Home and the Incident tap.
            int at = DeviceHarness.SignIn.Length;
            Assert.Contains("\"Incident (1)\"", s[at]);
            Assert.Contains("\"Incident (2)\"", s[at + 5]);
            Assert.Contains("#RecordNameTextView TextView \"Spill in aisle 4\"", s[at + 6]);
            Assert.Contains("#RecordNameTextView TextView \"Rack struck (reviewed)\"", s[at + 6]);
            // Home shows the removal once it is opened again.
            Assert.Contains("\"Incident (1)\"", s[at + 14]);
            Assert.Contains("#RecordNameTextView TextView \"Spill in aisle 4\"", s[^1]);
            Assert.DoesNotContain("Rack struck", s[^1]);
        }

        [Fact]
        public async Task ARevokedTokenLogsOutAtTheNextCheckAndTheServicesStop()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            harness.RunDevice("signin", DeviceHarness.SignIn);
            // The hub revokes the session; the phone starts offline, so its start checks nothing remotely.
            harness.RevokeSessions();
            // The options apply to the next RunDevice, so the app starts offline and cannot find
            // out about the revocation when it starts.
            harness.DeviceOptions = new[] { "--network", "off" };
            // Once the network is back, the token check alarm logs out to PartnerIdActivity, and
            // the last "alarms" fires 0 because the services have stopped.
            string[] s = harness.RunDevice("revoked", "network on", "alarms TokenVerficiationService", "alarms");
            Assert.StartsWith("[HomeActivity]", s[0]);
            Assert.Contains("\n[PartnerIdActivity]", s[2]);
            Assert.Contains("fired 0 alarm(s)", s[3]);
        }

        [Fact]
        public async Task LogsAndStatisticsReachTheHubASyncNotificationOpensHistoryALocaleChangeReloadsAndTheNetworkIsNoted()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            AddQuickReport(harness);
            string[] s = harness.RunDevice("logs", DeviceHarness.SignIn.Concat(new[] { "tap main_nav_button_add", "dialog Quick Report", "type @2 Trip", "tap Print",
                "tap Submit", "tap main_nav_button_home", "notification Record sent", "locale fr", "alarms LogPersistingService", "locale en" }).ToArray());
            int at = DeviceHarness.SignIn.Length;
            Assert.StartsWith("[HistoryActivity]", s[at + 5]);
            Assert.Contains("notification 0: Report Incident - Trip - Record sent", s[at + 5]);
            Assert.StartsWith("[HomeActivity]", s[at + 6]);
            Assert.StartsWith("[HistoryActivity]", s[at + 7]);
            // The new language's configuration was loaded, from History back to Home.
            Assert.Contains("\n[HomeActivity]", s[at + 8]);
            Assert.Matches("\"Severity\":\"WARN\"[^\n]*Empty Action Control was called", harness.Received("logentry"));
            Assert.Contains("\"Name\":\"User Logged In\"", harness.Received("statistic"));

            // The phone, offline since long ago, notes the connection when the network comes back.
            SetUserDate(harness, "LastConnected", "2000-01-01 12:00 AM");
            harness.DeviceOptions = new[] { "--network", "off" };
            harness.RunDevice("network", "wait 1000", "network on");
            Assert.Matches("name=\"LastConnected\">" + DateTime.Now.Year, File.ReadAllText(UserSettingsFile(harness)));
        }

        /// <summary>A command whose handler answers the scripted results in turn (S success, T timeout, W waiting), by name.</summary>
        private sealed class ScriptedCommand : BaseCommand<string>
        {
            private readonly string script;

            public ScriptedCommand(string script)
            {
                this.script = script;
            }

            /// <summary>
            /// The provider uses this type name to pick ScriptedHandler.
            /// </summary>
            public override string CommandType => "ScriptedCommand";

            protected override string GenerateParameters()
            {
                // The stored parameters are the whole script, "name:letters", which the handler
                // splits at the colon.
                return script;
            }
        }

        private sealed class ScriptedHandler : BaseCommandHandler
        {
            /// <summary>
            /// Shared by every handler instance. The number of earlier entries with the same name
            /// is that command's attempt index.
            /// </summary>
            public static readonly List<string> Ran = new List<string>();

            public ScriptedHandler(CommandEntity command, IApplication application) : base(command, application)
            {
            }

            protected override CommandHandlerResult ExecuteCommand(CancellationToken cancellation)
            {
                string[] parts = Command.Parameters.Split(':');
                // Reads the letter at the attempt index. For "late:TTS", the runs give T, T and
                // then S. An attempt past the last letter would throw IndexOutOfRangeException.
                char result = parts[1][Ran.Count(r => r == parts[0])];
                Ran.Add(parts[0]);
                // Any letter other than S or T, such as W, means WaitingForResponse.
                return result == 'S' ? CommandHandlerResult.Success : result == 'T' ? CommandHandlerResult.TimedOut : CommandHandlerResult.WaitingForResponse;
            }
        }

        private sealed class ScriptedProvider : ICommandHandlerProvider
        {
            public bool TryGetCommandHandler(IRegisteredCommand command, IApplication application, out ICommandHandler handler)
            {
                // The provider claims only ScriptedCommand; returning false leaves other types to
                // other providers.
                handler = command.CommandType == "ScriptedCommand" ? new ScriptedHandler((CommandEntity)command, application) : null;
                return handler != null;
            }
        }

        private static CommandState State(int commandId)
        {
            // Reads the state back from the repository by id, so it reflects what the job stored.
            return ((IRegisteredCommand)Repository.GetSingle<CommandEntity, int>(commandId)).State;
        }

        [Fact]
        public void TheQueueRunsByPriorityThenAgeRetriesATimeoutUpToFiveTimesAndStopsAtACommandLeftWaiting()
        {
            // A new temporary database for each run; it is deleted once the using block has
            // disposed the storage.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            using (SQLiteApplicationStorage storage = new SQLiteApplicationStorage(path, "k", EmptySettingProvider.Instance))
            {
                // The Repository and the handler provider are set for the whole process, and the
                // job and State() both use them.
                Repository.Context = storage;
                CommandUtilities.RegisterCommandHandlerProvider(new ScriptedProvider());
                // DispatchProxy builds an IApplication backed by HostApplication; setting its
                // Storage gives the handlers the same database.
                IApplication application = DispatchProxy.Create<IApplication, CommandRegistrarTests.HostApplication>();
                ((CommandRegistrarTests.HostApplication)(object)application).Storage = storage;

                int late, wait, slow, next, first, never;
                // Registered in this order: late, slow and next share Normal priority, so their
                // registration order decides their run order.
                CommandRegistrar.RegisterCommand(new ScriptedCommand("late:TTS"), Priority.Normal, out late);
                CommandRegistrar.RegisterCommand(new ScriptedCommand("wait:WS"), Priority.Low, out wait);
                CommandRegistrar.RegisterCommand(new ScriptedCommand("slow:TTTTTS"), Priority.Normal, out slow);
                CommandRegistrar.RegisterCommand(new ScriptedCommand("next:TS"), Priority.Normal, out next);
                CommandRegistrar.RegisterCommand(new ScriptedCommand("first:S"), Priority.High, out first);
                CommandRegistrar.RegisterCommand(new ScriptedCommand("never:S"), Priority.Low, out never);
                // Expected: first (High), then late (T, T, S), then slow (five T's, so Failed and
                // its S is never reached), next (T, S), and wait (W). Wait stays Running and stops
                // the queue, so never is still Pending.
                new CommandQueueServiceJob().PerformJob(application);

                Assert.Equal(new[] { "first" }.Concat(Enumerable.Repeat("late", 3)).Concat(Enumerable.Repeat("slow", 5)).Concat(new[] { "next", "next", "wait" }), ScriptedHandler.Ran);
                Assert.Equal(CommandState.Succeeded, State(first));
                Assert.Equal(CommandState.Failed, State(slow));
                // The timeouts of a failed command do not count against the next one.
                Assert.Equal(CommandState.Succeeded, State(next));
                Assert.Equal(CommandState.Succeeded, State(late));
                Assert.Equal(CommandState.Running, State(wait));
                Assert.Equal(CommandState.Pending, State(never));
            }
            File.Delete(path);
        }
    }
}
