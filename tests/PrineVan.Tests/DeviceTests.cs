using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace PrineVan.Tests
{
    /// <summary>
    /// The app as a new user meets it: the device starts it from the launcher against the hub
    /// server started here.
    /// </summary>
    public class DeviceTests
    {
        [Fact]
        public async Task NewUserReachesHomeAndTheNextStartResumesTheSession()
        {
            await using DeviceHarness harness = await DeviceHarness.StartAsync();
            string[] screens = harness.RunDevice("login", DeviceHarness.SignIn);
            Assert.StartsWith("[PartnerIdActivity]", screens[0]);
            Assert.StartsWith("[FormsLoginActivity]", screens[2]);
            Assert.StartsWith("[HomeActivity]", screens[7]);
            Assert.Contains("\"Incident (1)\"", screens[7]);
            Assert.Contains("\"Inspection (0)\"", screens[7]);

            // Same phone storage: the saved session and the key store's key reopen the encrypted database.
            string[] again = harness.RunDevice("again");
            Assert.StartsWith("[HomeActivity]", again[0]);
            Assert.Contains("\"Incident (1)\"", again[0]);
            Assert.DoesNotContain("! exception", string.Join("\n", screens.Concat(again)));
        }
    }
}
