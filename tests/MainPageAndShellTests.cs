/*
 * End-to-end tests of the main tabbed page and the app shell, each run on a fresh Phone logged in
 * as a seeded tenant. The MainPage tests place it in a NavigationPage through Open, which replaces
 * the app's main page. The shell tests start from AppShell and go through each home button, each
 * flyout item and the logout menu, coming back home after each. Results are read from the screen
 * text. For issued pins they are also read from the server's in-memory store.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ValdeVo.Bll;
using ValdeVo.Pages;
using Xamarin.Forms;
using Xunit;

namespace ValdeVo.Tests
{
    public class MainPageTests
    {
        [Fact]
        public async Task ItsTabsListThePinsAndARowOpensThePin()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Open(() => new NavigationPage(new MainPage()));
            var details = await phone.Show();
            Assert.Contains("== Alrofen - Valde Estate ==", details);
            Assert.Contains("Anna Mokoena", details);
            await phone.Tap("PINS");
            var pins = await phone.Show();
            // Rows show the pin value and the time left; pin 50917 is expected to have one day
            // left, and the welcome text is not expected on the pins tab.
            Assert.Contains("row: 50917 / Time left: 1 day", pins);
            Assert.DoesNotContain("Welcome to Soteria", pins);
            // Rows are found by pin value, and tapping 48213 is expected to open its details page.
            await phone.Tap("row: 48213");
            Assert.Contains("== Visitor Pin Details ==", await phone.Show());
        }

        [Fact]
        public async Task TheAdvancedPanelFollowsHasExitAndIssuesPins()
        {
            // The basic tenant's company is expected to lack the exit feature, so Exit Pin Only is
            // absent. Cancel is expected to close the panel before the entries prompt appears.
            await using (var phone = await Phone.Start("basic@example.com", "secret3"))
            {
                await phone.Open(() => new NavigationPage(new MainPage()));
                await phone.Tap("PINS");
                await phone.Tap("GENERATE PIN");
                Assert.DoesNotContain("Exit Pin Only", await phone.Show());
                await phone.Tap("Cancel");
                Assert.DoesNotContain("How many Entries ?", await phone.Show());
            }
            // Each phone builds its own server from the seed file, so this block starts again from
            // the seeded data.
            await using (var phone = await Phone.Start("resident@example.com", "secret1"))
            {
                await phone.Open(() => new NavigationPage(new MainPage()));
                await phone.Tap("PINS");
                await phone.Tap("GENERATE PIN");
                // The first "+" and then the second one are expected to end at two entries over
                // two days. The message shows the minute before the day after tomorrow, and the
                // stored pin has Quantity 2.
                await phone.Tap("\"+\"");
                await phone.Tap("\"+\"", 1);
                await phone.Tap("\"Generate\"");
                Assert.Contains($"This pin will expire {DateTime.Today.AddDays(2).AddMinutes(-1):yyyy-MM-dd HH:mm}", await phone.Show());
                await phone.Answer("Ok");
                // Last is the newest pin, since the store appends each added record with the next
                // ID.
                var pin = phone.Store.Table("Pins").Last();
                Assert.Equal((2L, "Vehicle"), ((long)pin["Quantity"], (string)pin["Type"]));
                // After issuing, the pins tab is expected to list three rows.
                Assert.Equal(3, (await phone.Show()).Split('\n').Count(l => l.Contains("row:")));

                await phone.Tap("GENERATE PIN");
                // Exit Pin Only is expected to issue a pin straight away, stored with Type "Exit
                // Only".
                await phone.Tap("Exit Pin Only");
                await phone.Answer("Ok");
                Assert.Equal("Exit Only", (string)phone.Store.Table("Pins").Last()["Type"]);
            }
        }

        /// <summary>
        /// The verified resident is expected to see the QR access entry and the newcomer the verify
        /// entry, never both.
        /// </summary>
        [Theory]
        [InlineData("resident@example.com", "secret1", "Access by QR Code", "Verify QR Access")]
        [InlineData("newcomer@example.com", "secret2", "Verify QR Access", "Access by QR Code")]
        public async Task AccessByQrOrVerifyFollowTheTenantsFlags(string email, string password, string shown, string hidden)
        {
            await using var phone = await Phone.Start(email, password);
            await phone.Open(() => new NavigationPage(new MainPage()));
            var screen = await phone.Show();
            Assert.Contains(shown, screen);
            Assert.DoesNotContain(hidden, screen);
        }

        [Fact]
        public async Task LogOutForgetsTheUser()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Open(() => new NavigationPage(new MainPage()));
            await phone.Tap("Log Out");
            Assert.Contains("== Login ==", await phone.Show());
            // Launching the app again is expected to stay on the login page, so the logout
            // outlasts a restart.
            await phone.Launch();
            Assert.Contains("== Login ==", await phone.Show());
        }
    }

    public class ShellTests
    {
        /// <summary>
        /// Home buttons are found by their icon names. Each one is expected to open its page, and
        /// back is expected to return to Home.
        /// </summary>
        [Theory]
        [InlineData("\"ic_dialpad\"", "== Access QR/ Pin ==")]
        [InlineData("\"ic_notifications_big\"", "== Notifications ==")]
        [InlineData("\"ic_report\"", "== ReportEstateIssuesPage ==")]
        [InlineData("\"ic_error_outline\"", "== Emergency Contact Numbers ==")]
        [InlineData("\"ic_vpn_key\"", "== Change Password ==")]
        public async Task TheHomeButtonsOpenTheirRoutes(string button, string title)
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Open(() => new AppShell());
            var home = await phone.Show();
            Assert.Contains("Valde Estate", home);
            Assert.Contains("Anna Mokoena", home);
            await phone.Tap(button);
            Assert.Contains(title, await phone.Show());
            await phone.Do("back");
            Assert.Contains("== Home ==", await phone.Show());
        }

        /// <summary>
        /// Each flyout item is expected to show its content, such as a seeded snag row or the
        /// privacy web view. Choosing Home afterwards is expected to return to the home page.
        /// </summary>
        [Theory]
        [InlineData("flyout \"Snags\"", "row: Reported 2026-11-20 at 09:15 / Kitchen tap leaks")]
        [InlineData("flyout \"Notifications\"", "row: Water outage")]
        [InlineData("flyout \"Privay Policy\"", "web view: https://login.tenant-portal.example/privacy.html")]
        public async Task TheFlyoutItemsOpenTheirPages(string item, string shown)
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Open(() => new AppShell());
            await phone.Tap(item);
            Assert.Contains(shown, await phone.Show());
            await phone.Tap("flyout \"Home\"");
            Assert.Contains("== Home ==", await phone.Show());
        }

        [Fact]
        public async Task LogoutReturnsToLogin()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Open(() => new AppShell());
            await phone.Tap("menu \"Logout\"");
            Assert.Contains("== Login ==", await phone.Show());
            // LoggedInUser is read on the main looper, as Open also changes app state there, and
            // is expected to be null after logout.
            Assert.Null(await Android.OS.Looper.MainLooper.RunAsync(() => Task.FromResult(TennantApplication.LoggedInUser)));
        }
    }
}
