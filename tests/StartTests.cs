/*
 * Checks start-up and login: which page opens with or without a stored user, the alerts for
 * missing or wrong login input, the forgot-password reply, and what the home page shows and opens.
 * Starting with credentials lands on the home page, and starting with none stays on login; each
 * test relies on that for its first screen. The quick-action theory runs once per action and
 * checks that back returns home every time.
 */
using System.Threading.Tasks;
using Xunit;

namespace ValdeVo.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task WithNoStoredUserTheAppOpensLogin()
        {
            await using var phone = await Phone.Start();
            var screen = await phone.Show();
            Assert.Contains("== Login ==", screen);
            Assert.Contains("button \"Log in\"", screen);
        }

        [Fact]
        public async Task AStoredUserOpensTheHomePageAndStartingPostsTheDeviceType()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            // Launching with a user already stored must go straight to the home page.
            await phone.Launch();
            Assert.Contains("Quick actions", await phone.Show());
            // Logging in again returns the tenant record, so the DeviceType sent at start can be
            // read back.
            var tenant = await phone.Post("Login", new { Email = "resident@example.com", Password = "secret1" });
            Assert.Equal("Android", (string)tenant["DeviceType"]);
        }

        [Fact]
        public async Task LoginRefusesAMissingEmailOrPasswordAndWrongCredentials()
        {
            await using var phone = await Phone.Start();
            // Missing fields are reported one at a time, email before password.
            await phone.Tap("Log in");
            Assert.Contains("!! alert \"Error\": Email is required", await phone.Show());
            await phone.Answer("Ok");

            await phone.Type("Username", "resident@example.com");
            await phone.Tap("Log in");
            Assert.Contains("!! alert \"Error\": Password is required", await phone.Show());
            await phone.Answer("Ok");

            await phone.Type("Password", "wrong");
            await phone.Tap("Log in");
            var screen = await phone.Show();
            Assert.Contains("!! alert \"Error\": Incorrect Credentials", screen);
            // The busy indicator must be gone once the failed-login alert is up.
            Assert.DoesNotContain(".. busy", screen);
        }

        [Fact]
        public async Task ASeededTenantLogsInToTheHomePage()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            Assert.Contains("== HomePage ==", await phone.Show());
        }

        [Fact]
        public async Task ForgotPasswordNeedsAnEmailAndThenAlwaysSaysTheSame()
        {
            await using var phone = await Phone.Start();
            await phone.Tap("Forgot Password?");
            Assert.Contains("Email is required", await phone.Show());
            await phone.Answer("Ok");

            await phone.Type("Username", "nobody@example.com");
            await phone.Tap("Forgot Password?");
            // An unknown address gets the same success text, so the reply does not reveal whether
            // the account exists.
            Assert.Contains("!! alert \"Success\": Should the email exist on our system you will get an email", await phone.Show());
        }
    }

    public class HomePageTests
    {
        [Fact]
        public async Task QrAndSosAreShownOnlyByTheTenantsFlags()
        {
            await using (var phone = await Phone.Start("resident@example.com", "secret1"))
            {
                var screen = await phone.Show();
                Assert.Contains("My QR code", screen);
                Assert.Contains("SOS Emergency", screen);
            }
            await using (var phone = await Phone.Start("basic@example.com", "secret3"))
            {
                var screen = await phone.Show();
                Assert.DoesNotContain("My QR code", screen);
                Assert.DoesNotContain("SOS Emergency", screen);
            }
        }

        /// <summary>
        /// Each InlineData pair is a quick-action label and the title its page must show.
        /// </summary>
        [Theory]
        [InlineData("Visitor access", "== Access QR/ Pin ==")]
        [InlineData("Report issue", "== ReportEstateIssuesPage ==")]
        [InlineData("Notifications", "== Notifications ==")]
        [InlineData("About Alrofen Solutions", "== About Brightwall Security ==")]
        [InlineData("My QR code", "== Acces QR Code ==")]
        [InlineData("SOS Emergency", "== Emergency Contact Numbers ==")]
        public async Task EachQuickActionOpensItsPage(string action, string title)
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap(action);
            Assert.Contains(title, await phone.Show());
            // Back must return to the home page, whose quick actions are checked again.
            await phone.Do("back");
            Assert.Contains("Quick actions", await phone.Show());
        }
    }
}
