/*
 * Drives the device app, in its own process, through scripted commands against a hub server to
 * check launch routing, partner ID entry, forms and SSO sign-in, the encrypted user database,
 * configuration loading, onboarding, logout and the guard against an app that is not ready. Each
 * test starts its own DeviceHarness, so every test gets a fresh copy of the hub data and an empty
 * phone folder. Several tests call RunDevice more than once on one harness, and each later run
 * starts from the phone state the earlier run left. A screens array holds the opening screen at
 * index 0 and the screen after command n at index n, so indices count the five sign-in commands
 * that Then puts in front. Results are read from screen text, from what the hub received, from the
 * phone's preference files and from the database opened with the hub's storage key.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using SQLite;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// Start-up, sign-in, session, onboarding, logout and the session guard, run on the
    /// device against the hub server started here.
    /// </summary>
    public class SessionJobsTests
    {
        /// <summary>The shared sign-in up to the login button, before onboarding.</summary>
        private static readonly string[] SignIn = DeviceHarness.SignIn.TakeWhile(command => command != "wait OnboardingActivity").ToArray();

        /// <summary>
        /// Puts the five commands of the partial sign-in in front of the given ones. With
        /// Then("wait OnboardingActivity", "back") the back command is the seventh, so its screen
        /// is screens[7].
        /// </summary>
        private static string[] Then(params string[] commands)
        {
            return SignIn.Concat(commands).ToArray();
        }

        private static string Preferences(DeviceHarness harness, string name)
        {
            return File.ReadAllText(Path.Combine(harness.Folder, "phone", "shared_prefs", name + ".xml"));
        }

        /// <summary>Opens the user's database with the storage key the hub hands out; the key is not kept in plain text.</summary>
        private static async Task<SQLiteConnection> OpenDatabase(DeviceHarness harness)
        {
            // StorageKeyAsync asks the hub for the key using the token saved on the phone, so this
            // works only while the phone still holds a session.
            Assert.DoesNotContain(await harness.StorageKeyAsync(), Preferences(harness, "com.velocity.demo.jdoe.settings"));
            return await harness.OpenDatabaseAsync();
        }

        [Fact]
        public async Task LaunchRoutesToPartnerIdWithoutASessionAndToTheLastActivityWithOne()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Nine commands, so screens[^1] is screens[9], the screen after the splash is started
            // again with a saved session.
            string[] screens = harness.RunDevice("launch", Then("wait OnboardingActivity", "tap textbox_skip", "tap main_nav_button_more_", "start SplashActivity"));
            Assert.StartsWith("[PartnerIdActivity]", screens[0]);
            Assert.StartsWith("[MoreActivity]", screens[^1]);
        }

        [Fact]
        public async Task PartnerIdFindsTheServerRefusesBadIdsAndBlocksAnOldVersion()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] screens = harness.RunDevice("partner", "tap PartnerID_LoginButton",
                "type PartnerID_Textbox nosuch", "tap PartnerID_LoginButton",
                "type PartnerID_Textbox old", "tap PartnerID_LoginButton", "dialog Yes", "back",
                "network off", "type PartnerID_Textbox demo", "tap PartnerID_LoginButton", "network on", "tap PartnerID_LoginButton");
            // Tapping the login button with an empty ID gives the toast on screens[1]. The ID
            // "old" brings up the update dialog on screens[5], and its Yes hands out the store
            // link on screens[6].
            Assert.Contains("#PartnerID_LoginButton Button \"Log in\"", screens[0]);
            Assert.Contains("toast: Please enter your partner ID.", screens[1]);
            Assert.Contains("toast: This partner ID is not valid.", screens[3]);
            Assert.Contains("dialog: AlertDialog \"Update required\"", screens[5]);
            Assert.Contains("handed out: store: market://details?id=com.prinevan.prinevan", screens[6]);
            // The ID is typed while offline, so the tap on screens[10] fails. After the network
            // comes back on, the same tap on screens[12] reaches forms login.
            Assert.Contains("toast: No network connection.", screens[10]);
            Assert.StartsWith("[FormsLoginActivity]", screens[12]);
        }

        [Fact]
        public async Task FormsLoginRefusesEmptyFieldsAndAWrongPasswordThenSignsIn()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] screens = harness.RunDevice("forms", "type PartnerID_Textbox demo", "tap PartnerID_LoginButton", "tap button_FormsLogin_Login",
                "type edittext_FormsLogin_Username jdoe", "type edittext_FormsLogin_Password wrong", "tap button_FormsLogin_Login",
                "type edittext_FormsLogin_Password secret", "tap button_FormsLogin_Login", "wait OnboardingActivity", "alarms");
            // screens[2] is the forms login screen right after the partner ID is accepted, before
            // any field is filled.
            Assert.Contains("#button_FormsLogin_Login Button \"Log in\"\n  #button_FormsLogin_Back TextView \"Change partner ID\"", screens[2]);
            Assert.Contains("toast: Please enter your user name and password.", screens[3]);
            Assert.StartsWith("[FormsLoginActivity]", screens[6]);
            Assert.Contains("toast: An error occurred while logging in.", screens[6]);
            Assert.StartsWith("[OnboardingActivity]", screens[9]);
            // The failed attempt on screens[6] is reported to the hub as a statistic that names
            // the user.
            Assert.Contains("\"Name\":\"User Login Failed\",\"Context\":\"Username: jdoe\"", harness.Received("statistic"));
        }

        [Fact]
        public async Task SsoLoginOpensTheIdentityProviderAndSignsInFromItsRedirect()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Both parts are absolute paths, so the endpoint's base path is dropped and only its
            // scheme, host and port are kept.
            string start = new Uri(new Uri(harness.Endpoint), "/idp/demo-sso/start").ToString();
            string redirect;
            // Redirects are turned off so that the Location header, the app redirect the identity
            // provider sends back, can be replayed on the device.
            using (HttpClient browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                redirect = (await browser.GetAsync(start)).Headers.Location.OriginalString;
            }
            // The same redirect is opened twice: at step 4, after the denied sign-in has ended,
            // and at step 8, after a new tap on the login button. Only the second one signs in.
            string[] screens = harness.RunDevice("sso", "type PartnerID_Textbox demo-sso", "tap PartnerID_LoginButton",
                "open com.prinevan.prinevan://sso?error=access_denied", "open " + redirect, "tap PartnerID_LoginButton",
                "open com.prinevan.prinevan://sso?identity=jdoe&authtoken=expired", "tap PartnerID_LoginButton", "open " + redirect,
                "wait OnboardingActivity", "tap textbox_skip");
            Assert.Contains("handed out: custom tab (com.android.chrome): " + start, screens[2]);
            Assert.StartsWith("[PartnerIdActivity]", screens[3]);
            Assert.Contains("toast: An error occurred while logging in.", screens[3]);
            // A redirect is taken only for a sign-in that the app began, and only once.
            Assert.StartsWith("[PartnerIdActivity]", screens[4]);
            Assert.Contains("toast: An error occurred while logging in.", screens[4]);
            // A token that the hub refuses also returns to partner ID entry.
            Assert.StartsWith("[PartnerIdActivity]", screens[6]);
            Assert.Contains("toast: An error occurred while logging in.", screens[6]);
            Assert.StartsWith("[OnboardingActivity]", screens[9]);
            Assert.StartsWith("[HomeActivity]", screens[10]);
        }

        [Fact]
        public async Task SessionOpensTheEncryptedDatabaseAndARevokedSessionReturnsToPartnerId()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] screens = harness.RunDevice("session", Then("wait OnboardingActivity", "tap textbox_skip", "tap main_nav_button_settings"));
            // Nine commands, so screens[^1] is the settings screen, which shows the database
            // version.
            Assert.Contains("#settings_textviewDatabaseVersion TextView \"10\"", screens[^1]);
            Assert.DoesNotContain("! exception", string.Join("\n", screens));
            // Opened without a key, the file does not read as an SQLite database, which shows that
            // its contents are encrypted.
            using (SQLiteConnection plain = new SQLiteConnection(Path.Combine(harness.Folder, "phone", "files", "ehs_demo_jdoe.db")))
            {
                Assert.Equal(SQLite3.Result.NonDBFile, Assert.Throws<SQLiteException>(() => plain.Execute("SELECT count(*) FROM sqlite_master")).Result);
            }
            using (SQLiteConnection database = await OpenDatabase(harness))
            {
                Assert.True(database.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master") > 0);
            }

            harness.RevokeSessions();
            // A run with no commands returns only its opening screen. With the session cleared at
            // the hub, launch ends at partner ID entry.
            Assert.StartsWith("[PartnerIdActivity]", harness.RunDevice("revoked")[0]);
        }

        [Fact]
        public async Task ConfigurationLoadsTheFormsAndTheReferenceDataOfEveryModel()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] screens = harness.RunDevice("configuration", Then("wait OnboardingActivity", "tap textbox_skip", "alarms"));
            Assert.Contains("\"Incident (1)\"", screens[^1]);
            Assert.Contains("\"Inspection (0)\"", screens[^1]);
            string statistics = harness.Received("statistic");
            int loading = statistics.IndexOf("Activity Loaded: ConfigurationLoadingActivity", StringComparison.Ordinal);
            // Both checks pass only if the loading screen's statistic exists and comes before the
            // Home statistic. If Home never loaded, its IndexOf is -1 and the range is empty.
            Assert.InRange(loading, 0, statistics.IndexOf("Activity Loaded: HomeActivity", StringComparison.Ordinal));
            using SQLiteConnection database = await OpenDatabase(harness);
            foreach (string csv in Directory.GetFiles(Path.Combine(harness.HubData, "modeldata"), "*.csv"))
            {
                // One line of each CSV is the header. For example, a Checklist.csv with a header
                // and three rows must give three rows in the checklist table.
                int rows = File.ReadAllLines(csv).Count(l => l.Trim().Length > 0) - 1;
                Assert.Equal(rows, database.ExecuteScalar<int>("SELECT count(*) FROM " + Path.GetFileNameWithoutExtension(csv).ToLowerInvariant()));
            }
            // The faq table has no CSV in modeldata, so it is only checked for not being empty.
            Assert.True(database.ExecuteScalar<int>("SELECT count(*) FROM faq") > 0);
        }

        [Fact]
        public async Task OnboardingIsShownOnceAfterTheFirstReadyState()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // Back leaves the app: the sign-in screens are cleared when the configuration loads.
            Assert.StartsWith("[launcher]", harness.RunDevice("onboarding", Then("wait OnboardingActivity", "back"))[7]);
            // In this second run onboarding appears again after it was left with back, and its
            // next button reads Done.
            string[] screens = harness.RunDevice("onboarding again", "wait OnboardingActivity", "tap nextButton");
            Assert.StartsWith("[OnboardingActivity]", screens[1]);
            Assert.Contains("#nextButton Button \"Done\"", screens[1]);
            Assert.Contains("#textbox_skip TextView \"Skip\"", screens[1]);
            Assert.StartsWith("[HomeActivity]", screens[2]);
            // In a third run, after onboarding was finished, the app opens straight at Home.
            Assert.StartsWith("[HomeActivity]", harness.RunDevice("next start")[0]);
        }

        [Fact]
        public async Task LogoutClearsTheTokenStopsServicesAndKeepsTheUsageEvents()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The services scheduled at Ready run first (the phone's alarms fire them a moment later), so none runs during the logout.
            string[] screens = harness.RunDevice("logout", Then("wait OnboardingActivity", "tap textbox_skip", "tap main_nav_button_settings", "alarms", "tap settings_buttonLogout", "alarms", "back"));
            // Command 10 is the logout. The partner ID field still holds "demo", and the alarms
            // fired at command 11 show none left scheduled.
            Assert.StartsWith("[PartnerIdActivity]", screens[10]);
            Assert.StartsWith("[launcher]", screens[12]);
            Assert.Contains("#PartnerID_Textbox EditText \"demo\"", screens[10]);
            Assert.Contains("fired 0 alarm(s)", screens[11]);
            Assert.DoesNotContain("name=\"Token\"", Preferences(harness, "com.prinevan.prinevan_preferences"));

            // The events persisted at logout are queued in the user's database and sent once they sign in again.
            Assert.DoesNotContain("User Logged Out", harness.Received("statistic"));
            // Only the password is typed. Partner ID entry and the user name come from the earlier
            // sign-in, and onboarding is not shown again, so Home is on again[3].
            string[] again = harness.RunDevice("again", "tap PartnerID_LoginButton", "type edittext_FormsLogin_Password secret", "tap button_FormsLogin_Login");
            Assert.StartsWith("[PartnerIdActivity]", again[0]);
            Assert.StartsWith("[HomeActivity]", again[3]);
            Assert.Contains("\"Name\":\"User Logged Out\"", harness.Received("statistic"));
        }

        [Fact]
        public async Task GuardSendsAnUnreadyAppToSplashAndASecondFatalErrorShowsTheDialog()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            // The hub fails to serve the forms: every configuration load ends in OnApplicationDeath.
            File.Delete(Path.Combine(harness.HubData, "forms.xml"));
            // Command 1 starts Home before any sign-in, and screens[1] lands on partner ID entry.
            // The second login tap is command 6, where the configuration load fails and its dialog
            // shows.
            string[] screens = harness.RunDevice("guard", new[] { "start HomeActivity" }.Concat(Then("dialog OK")).ToArray());
            Assert.StartsWith("[PartnerIdActivity]", screens[1]);
            Assert.StartsWith("[ConfigurationLoadingActivity]", screens[6]);
            Assert.Contains("dialog: AlertDialog Something went wrong and the app has to close.", screens[6]);
            // Dismissing the fatal dialog returns to partner ID entry.
            Assert.StartsWith("[PartnerIdActivity]", screens[7]);
            Assert.DoesNotContain("! exception", string.Join("\n", screens));
        }
    }
}
