/*
 * Exercises reporting estate issues and snags, the notifications list, emergency requests,
 * password change, and the about and help screens through the same scripted phone session. Where
 * possible each action is checked twice: in the text of the rendered screen and in the rows the
 * session's Store keeps. Checking both means a screen that only looks right still fails. Alert
 * titles are matched exactly as shown, and the estate issue reference is built from today's year
 * and month.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android;
using ValdeVo.Views;
using Xamarin.Forms;
using Xunit;

namespace ValdeVo.Tests
{
    public class ReportTests
    {
        [Fact]
        public async Task AReportedEstateIssueShowsItsReferenceAndJoinsTheList()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("Report issue");
            // An existing issue is already listed before anything is added, so the later check
            // shows an added row rather than the only one.
            Assert.Contains("row: Reported 2026-11-28 at 19:40 / Street light at block C is out", await phone.Show());
            await phone.Tap("toolbar \"Report Issue\"");
            Assert.Contains("== Report an Issue ==", await phone.Show());
            await phone.Type("", "Pool gate is broken");
            await phone.Tap("Submit");
            // The reference is EI, then the current year and month as yyMM, then a five-digit
            // counter. The date part follows the clock, while the counter here is 00002.
            Assert.Contains($"!! alert \"EI{DateTime.Today:yyMM}00002\": Thank you for reporting", await phone.Show());
            await phone.Answer("Ok");
            Assert.Contains("/ Pool gate is broken", await phone.Show());
        }

        [Fact]
        public async Task AReportedSnagShowsItsReferenceAndJoinsTheList()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("About Alrofen Solutions");
            await phone.Tap("Report a bug");
            Assert.Contains("row: Reported 2026-11-20 at 09:15 / Kitchen tap leaks", await phone.Show());
            await phone.Tap("toolbar \"Report Snag\"");
            await phone.Type("", "Bedroom window sticks");
            await phone.Tap("Submit");
            // Snag references carry no date part, only T and the five-digit counter.
            Assert.Contains("!! alert \"T00002\": Thank you for reporting", await phone.Show());
            await phone.Answer("Ok");
            Assert.Contains("/ Bedroom window sticks", await phone.Show());
        }

        [Fact]
        public async Task EmptyReportsFail()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("Report issue");
            await phone.Tap("toolbar \"Report Issue\"");
            // Submitting with nothing typed must fail with an alert rather than log an empty
            // request.
            await phone.Tap("Submit");
            Assert.Contains("!! alert \"Failed\": Could not log your request, please try again", await phone.Show());
            await phone.Answer("Ok");
            // Two back steps leave the form and then the issue list, so the About entry can be
            // tapped again.
            await phone.Do("back");
            await phone.Do("back");
            await phone.Tap("About Alrofen Solutions");
            await phone.Tap("Report a bug");
            await phone.Tap("toolbar \"Report Snag\"");
            await phone.Tap("Submit");
            Assert.Contains("!! alert \"Failed\"", await phone.Show());
            // The failed snag adds no row, so the Snags table still holds exactly one.
            Assert.Single(phone.Store.Table("Snags"));
        }

        [Fact]
        public async Task NotificationsListTheTenantsOwnOrTheEmptyView()
        {
            // The first tenant has notifications. The second has none and must get the empty view
            // instead of an empty list.
            await using (var phone = await Phone.Start("resident@example.com", "secret1"))
            {
                await phone.Tap("Notifications");
                var screen = await phone.Show();
                // A notification row shows title, body and timestamp, separated by slashes.
                Assert.Contains("row: Water outage / Water will be off on Friday from 9:00 to 12:00 / 2026-12-01 08:00", screen);
                Assert.Contains("row: Gate service", screen);
            }
            await using (var phone = await Phone.Start("newcomer@example.com", "secret2"))
            {
                await phone.Tap("Notifications");
                Assert.Contains("No Notification", await phone.Show());
            }
        }

        [Fact]
        public async Task EachEmergencyTypeIsConfirmedAndSentOrCancelled()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("SOS Emergency");
            // Each pair maps a button text to the Type value the stored emergency must carry.
            var types = new[] { ("Request an ambulance", "Medical"), ("Request police assistance", "Police"), ("Request Fire department", "Fire Department"), ("Request security", "Security") };
            foreach (var (text, type) in types)
            {
                await phone.Tap(text);
                var confirm = await phone.Show();
                Assert.Contains("== Confirm ==", confirm);
                // Requiring "] " before the text and a newline after it ties the match to the
                // confirm page's own line for that request.
                Assert.Contains($"] {text}\n", confirm);
                await phone.Tap("Send Request");
                Assert.Contains("!! alert \"Success\": Request have been sent to security control room", await phone.Show());
                await phone.Answer("Ok");
                var sent = phone.Store.Table("Emergencies").Last();
                // Every request stores the signed-in tenant's user ID, name and unit number
                // alongside its type.
                Assert.Equal((type, 1L, "Anna", "12"), ((string)sent["Type"], (long)sent["UserID"], (string)sent["Name"], (string)sent["UnitNo"]));
                // Back returns to the contact list so the next type can be tapped.
                await phone.Do("back");
            }
            // The fifth request is cancelled, so the count stays at four, one per sent type.
            await phone.Tap("Request security");
            await phone.Tap("Cancel");
            Assert.Contains("== Emergency Contact Numbers ==", await phone.Show());
            Assert.Equal(4, phone.Store.Table("Emergencies").Count);
        }

        [Fact]
        public async Task ChangingThePasswordChecksBothEntriesThenLogsInWithTheNewOne()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            // The password page is pushed directly through the main looper rather than reached
            // from a menu.
            await Looper().RunAsync(() => Phone.Visible.Navigation.PushAsync(new ChangePasswordPage()));
            await phone.Tap("CHANGE PASSWORD");
            Assert.Contains("Password cannot be empty", await phone.Show());
            await phone.Answer("Ok");
            await phone.Type("", "new-pass");
            // Index 1 targets the second entry, the confirmation field, so the two values differ.
            await phone.Type("", "other", 1);
            await phone.Tap("CHANGE PASSWORD");
            Assert.Contains("Password does not match", await phone.Show());
            await phone.Answer("Ok");
            await phone.Type("", "new-pass", 1);
            await phone.Tap("CHANGE PASSWORD");
            Assert.Contains("!! alert \"Success\": Password updated successfully", await phone.Show());
            await phone.Answer("Ok");
            Assert.Contains("Quick actions", await phone.Show());

            // After the change, the old password gets null back from Login, while the new one
            // returns the tenant with ID 1.
            Assert.Null(await phone.Post("Login", new { Email = "resident@example.com", Password = "secret1" }));
            Assert.Equal(1L, (long)(await phone.Post("Login", new { Email = "resident@example.com", Password = "new-pass" }))["ID"]);
        }

        /// <summary>
        /// Shortcut to the main looper, used when pushing the password page.
        /// </summary>
        static Android.OS.Looper Looper() => Android.OS.Looper.MainLooper;
    }

    /// <summary>
    /// Covers the about page's external links and sign-out, and the standalone help screen.
    /// </summary>
    public class AboutTests
    {
        [Fact]
        public async Task AboutOpensTheWebsiteEmailTermsAndSignsOut()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("About Alrofen Solutions");
            Assert.Contains("== About Brightwall Security ==", await phone.Show());
            await phone.Tap("Visit our website");
            await phone.Tap("Email Us");
            // Website and email leave the app, so they are checked in Handset.Opened, in tap
            // order, rather than on screen.
            Assert.Equal(new[] { "https://www.brightwallsecurity.example/", "mailto:support@brightwallsecurity.example" }, Handset.Opened);

            await phone.Tap("View Terms and conditions");
            // The terms open in an in-app web view, and back returns to the about page for Sign
            // Out.
            Assert.Contains("web view: https://login.tenant-portal.example/privacy.html", await phone.Show());
            await phone.Do("back");
            await phone.Tap("Sign Out");
            Assert.Contains("== Login ==", await phone.Show());
        }

        [Fact]
        public async Task TheHelpScreenShowsItsLegend()
        {
            await using var phone = await Phone.Start();
            // With no user signed in, the help screen is opened directly inside a NavigationPage.
            await phone.Open(() => new NavigationPage(new HelpScreen()));
            var screen = await phone.Show();
            Assert.Contains("button \"md-error-outline\"", screen);
            Assert.Contains("Sends an emergency to the security control room", screen);
            Assert.Contains("Sign in with a different user", screen);
        }
    }
}
