using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using PrineVan.Mobile.Core.Storage.SQLite;
using PrineVan.Stubs.HubServer;
using SQLite;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// A hub server started here on a loopback port with a copy of the seed data, and the device
    /// (stubs/Device, in its own process, driven by a command script) on a phone storage folder.
    /// </summary>
    public sealed class DeviceHarness : IAsyncDisposable
    {
        /// <summary>Partner id and forms login as jdoe, then the first-run onboarding skipped: Home.</summary>
        public static readonly string[] SignIn =
        {
            "type PartnerID_Textbox demo",
            "tap PartnerID_LoginButton",
            "type edittext_FormsLogin_Username jdoe",
            "type edittext_FormsLogin_Password secret",
            "tap button_FormsLogin_Login",
            "wait OnboardingActivity",
            "tap textbox_skip",
        };

        /// <summary>Settings, then the ten toolbar taps that turn diagnostics on.</summary>
        public static readonly string[] Diagnostics = new[] { "tap main_nav_button_settings" }.Concat(Enumerable.Repeat("tap toolbar", 10)).ToArray();

        /// <summary>Diagnostics on, then the command queue.</summary>
        public static readonly string[] CommandQueue = Diagnostics.Concat(new[] { "tap settings_buttonCommandQueue" }).ToArray();

        private readonly WebApplication server;

        public string Folder { get; }

        /// <summary>The server's copy of the seed data; editing it changes what the server serves.</summary>
        public string HubData { get; }

        public string Endpoint => server.Urls.First() + HubServerApp.BasePath;

        /// <summary>More options the device starts with, e.g. --network off (a phone started offline).</summary>
        public string[] DeviceOptions { get; set; } = new string[0];

        private DeviceHarness(string folder, WebApplication server)
        {
            Folder = folder;
            HubData = Path.Combine(folder, "hub");
            this.server = server;
        }

        public static async Task<DeviceHarness> StartAsync()
        {
            string folder = Directory.CreateTempSubdirectory("prinevan-device").FullName;
            string hubData = Path.Combine(folder, "hub");
            foreach (string file in Directory.GetFiles(HubServerApp.DefaultDataFolder, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(hubData, Path.GetRelativePath(HubServerApp.DefaultDataFolder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            WebApplication server = HubServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" }, hubData);
            await server.StartAsync();
            return new DeviceHarness(folder, server);
        }

        /// <summary>
        /// Runs the device on the folder's phone storage with the commands; returns the screens it
        /// showed (the first, then one per command).
        /// </summary>
        public string[] RunDevice(string name, params string[] commands)
        {
            string script = Path.Combine(Folder, name + ".txt");
            File.WriteAllLines(script, commands);
            string dotnet = Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet" ? Environment.ProcessPath : "dotnet";
            ProcessStartInfo start = new ProcessStartInfo(dotnet) { RedirectStandardOutput = true };
            foreach (string argument in new[] { Path.Combine(AppContext.BaseDirectory, "Device.dll"), "--set", "EndpointUrl=" + Endpoint, "--data", Path.Combine(Folder, "phone"), "--script", script }.Concat(DeviceOptions))
            {
                start.ArgumentList.Add(argument);
            }
            using (Process device = Process.Start(start))
            {
                Task<string> output = device.StandardOutput.ReadToEndAsync();
                bool exited = device.WaitForExit(120000);
                if (!exited)
                {
                    device.Kill();
                }
                Assert.True(exited, "the device did not finish its commands");
                return ("\n" + output.Result).Split("\n> ").Select(s => s.Substring(s.IndexOf('\n') + 1)).ToArray();
            }
        }

        /// <summary>Signs in, then runs the commands; returns the screen after each of them.</summary>
        public string[] SignInAndRun(params string[] commands)
        {
            return RunDevice("jobs", SignIn.Concat(commands).ToArray()).Skip(SignIn.Length + 1).ToArray();
        }

        /// <summary>How many lines of the screen hold the text.</summary>
        public static int Count(string screen, string text)
        {
            return screen.Split('\n').Count(line => line.Contains(text));
        }

        /// <summary>What the hub has received of a kind (feedback, logentry, statistic), one JSON line each; empty when nothing.</summary>
        public string Received(string kind)
        {
            string path = Path.Combine(HubData, "received", kind + ".jsonl");
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        /// <summary>The hub revokes every session (an administrator's edit of its state file).</summary>
        public void RevokeSessions()
        {
            string state = Path.Combine(HubData, "state.json");
            JsonNode hub = JsonNode.Parse(File.ReadAllText(state));
            hub["Sessions"] = new JsonObject();
            File.WriteAllText(state, hub.ToJsonString());
        }

        /// <summary>The storage key the hub hands out for the phone's saved session.</summary>
        public async Task<string> StorageKeyAsync()
        {
            string preferences = File.ReadAllText(Path.Combine(Folder, "phone", "shared_prefs", "com.prinevan.prinevan_preferences.xml"));
            using HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Token " + Regex.Match(preferences, "name=\"Token\">([^<]*)<").Groups[1].Value);
            return JsonNode.Parse(await client.GetStringAsync(Endpoint + "syncinformation"))["StorageKey"].GetValue<string>();
        }

        /// <summary>Opens the user's encrypted database on the phone with that key.</summary>
        public async Task<SQLiteConnection> OpenDatabaseAsync()
        {
            return new SQLCipherConnection(Path.Combine(Folder, "phone", "files", "ehs_demo_jdoe.db"), await StorageKeyAsync());
        }

        public async ValueTask DisposeAsync()
        {
            await server.StopAsync();
        }
    }
}
