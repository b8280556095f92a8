using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using PrineVan.Stubs.HubServer;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// The app as a new user meets it: the device (stubs/Device, in its own process, driven by a
    /// command script) starts it from the launcher against the hub server started here.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public async Task NewUserReachesHomeAndTheNextStartResumesTheSession()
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
            try
            {
                string endpoint = server.Urls.First() + HubServerApp.BasePath;
                string[] screens = RunDevice(endpoint, folder, "login",
                    "type PartnerID_Textbox demo",
                    "tap PartnerID_LoginButton",
                    "type edittext_FormsLogin_Username jdoe",
                    "type edittext_FormsLogin_Password secret",
                    "tap button_FormsLogin_Login",
                    "wait OnboardingActivity",
                    "tap textbox_skip");
                Assert.StartsWith("[PartnerIdActivity]", screens[0]);
                Assert.StartsWith("[FormsLoginActivity]", screens[2]);
                Assert.StartsWith("[HomeActivity]", screens[7]);
                Assert.Contains("\"Incident (1)\"", screens[7]);
                Assert.Contains("\"Inspection (0)\"", screens[7]);

                // Same phone storage: the saved session and the key store's key reopen the encrypted database.
                string[] again = RunDevice(endpoint, folder, "again");
                Assert.StartsWith("[HomeActivity]", again[0]);
                Assert.Contains("\"Incident (1)\"", again[0]);
                Assert.DoesNotContain("! exception", string.Join("\n", screens.Concat(again)));
            }
            finally
            {
                await server.StopAsync();
            }
        }

        /// <summary>Runs the device on the folder's phone storage with the commands; returns the screens it showed (the first, then one per command).</summary>
        private static string[] RunDevice(string endpoint, string folder, string name, params string[] commands)
        {
            string script = Path.Combine(folder, name + ".txt");
            File.WriteAllLines(script, commands);
            string dotnet = Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet" ? Environment.ProcessPath : "dotnet";
            ProcessStartInfo start = new ProcessStartInfo(dotnet) { RedirectStandardOutput = true };
            foreach (string argument in new[] { Path.Combine(AppContext.BaseDirectory, "Device.dll"), "--set", "EndpointUrl=" + endpoint, "--data", Path.Combine(folder, "phone"), "--script", script })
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
    }
}
