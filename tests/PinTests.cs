/*
 * Drives the visitor pin screens end to end through a scripted phone session. After each tap it
 * reads the rendered screen as text, and it also checks the rows the session's Store holds. Each
 * test opens its own session with await using, so the session is disposed when the test ends.
 * Together the tests cover listing pins, opening a pin with or without a QR image, sharing under
 * storage permissions, generating a pin with the steppers, and the exit-only option.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Xunit;

namespace ValdeVo.Tests
{
    public class PinTests
    {
        [Fact]
        public async Task PinsAreListedByCodeAndARowOpensItsWindowWithAQrCode()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("Visitor access");
            var list = await phone.Show();
            // The trailing newline makes the match stop right after "1 day", so a row reading "1
            // days" would not satisfy it.
            Assert.Contains("row: 50917 / Time left: 1 day\n", list);
            Assert.Contains("row: 48213 / Time left: 3 days", list);

            await phone.Tap("row: 48213");
            var pin = await phone.Show();
            Assert.Contains("== Visitor Pin Details ==", pin);
            Assert.Contains("From: 2030-01-02", pin);
            Assert.Contains("To: 2030-01-05 00:00", pin);
            Assert.Contains("[image]", pin);
            // The text is read from the element named Barcode on the visible page. StartsWith is
            // used, so only the leading JSON object has to match and anything after it is ignored.
            var qr = await Phone.QrText(Phone.Visible, "Barcode");
            Assert.StartsWith("{\"Prefix\":\"Visitor\",\"Code\":48213,\"ValidTo\":\"2030-01-05T00:00:00\",\"CompanyID\":1,\"TennantID\":1}", qr);
        }

        [Fact]
        public async Task ATenantWhoCannotVerifyGetsNoQrCode()
        {
            await using var phone = await Phone.Start("basic@example.com", "secret3");
            // A one-day pin is issued through GetPin before the list is opened, so the bare "row:"
            // tap has a row to hit. Its start is today, which is why From is checked against
            // DateTime.Today.
            await phone.Post("GetPin", new { TennantID = 3, CompanyID = 2, Date = DateTime.Today, Days = 1, Quantity = 1, Type = "Vehicle" });
            await phone.Tap("Visitor access");
            await phone.Tap("row:");
            var pin = await phone.Show();
            Assert.Contains("Time left: 1 day", pin);
            Assert.Contains($"From: {DateTime.Today:yyyy-MM-dd}", pin);
            // For this tenant the details still render, but without the QR image.
            Assert.DoesNotContain("[image]", pin);
        }

        [Fact]
        public async Task SharingNeedsStorageAndSendsTheQrFileWithTheInvitation()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("Visitor access");
            await phone.Tap("row: 48213");
            // With both storage permissions denied, Share must start nothing, so Handset.Started
            // stays empty.
            await phone.Do("deny READ_EXTERNAL_STORAGE");
            await phone.Do("deny WRITE_EXTERNAL_STORAGE");
            await phone.Tap("Share");
            Assert.Empty(Handset.Started);

            // Granting write alone is enough: the second Share starts exactly one activity, a
            // chooser.
            await phone.Do("allow WRITE_EXTERNAL_STORAGE");
            await phone.Tap("Share");
            var chooser = Assert.Single(Handset.Started);
            // The actual send intent sits inside the chooser under ExtraIntent, so text, subject
            // and stream are read from it and not from the chooser.
            var send = (Intent)chooser.Extras[Intent.ExtraIntent];
            Assert.Equal("Share Access Pin", chooser.GetStringExtra(Intent.ExtraTitle));
            Assert.Equal("Upon arrival present ID/DL and your Access Code: 48213", send.GetStringExtra(Intent.ExtraText));
            Assert.Equal("Good day, you have been invited to visit Valde Estate - #12 on from 2030-01-02 until 2030-01-05 00:00.", send.GetStringExtra(Intent.ExtraSubject));
            var file = send.Extras[Intent.ExtraStream].ToString().Substring("file://".Length);
            Assert.EndsWith("48213.png", file);
            Assert.True(File.Exists(file));
        }

        [Fact]
        public async Task GeneratingAPinKeepsTheSteppersInRangeAndIssuesIt()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("Visitor access");
            await phone.Tap("GENERATE PIN");
            // Six plus taps on the first stepper go past its top, yet the read-only entry shows 5,
            // so that stepper is capped at 5.
            for (var i = 0; i < 6; i++)
                await phone.Tap("\"+\"");
            Assert.Contains("entry \"\" (read-only): 5\n", await phone.Show());
            // Six minus taps bring it back down before the values under test are set.
            for (var i = 0; i < 6; i++)
                await phone.Tap("\"-\"");
            // One plus on the first stepper and two on the second (index 1) give the 2 entries and
            // 3 days that the alert reports. For example, the expiry is today plus 3 days at
            // 00:00.
            await phone.Tap("\"+\"");
            await phone.Tap("\"+\"", 1);
            await phone.Tap("\"+\"", 1);
            await phone.Tap("Generate");
            var until = DateTime.Today.AddDays(3);
            Assert.Contains($"!! alert \"Success\": Pin is valid untill {until:yyyy-MM-dd} 00:00 for 2 entries and exit per day", await phone.Show());
            await phone.Answer("Ok");

            var list = await phone.Show();
            Assert.Contains("== Access QR/ Pin ==", list);
            // Three rows: the two pins listed in the first test plus the one just issued.
            Assert.Equal(3, list.Split('\n').Count(l => l.Contains("row:")));
            // The last Pins row is taken as the new pin. Its Value, padded to five digits with
            // leading zeros, is the code shown on its row.
            var issued = phone.Store.Table("Pins").Last();
            Assert.Equal((2L, until, "Vehicle"), ((long)issued["Quantity"], (DateTime)issued["Expires"], (string)issued["Type"]));
            Assert.Contains($"row: {(long)issued["Value"]:00000} / Time left: 3 days", list);
            await phone.Tap($"row: {(long)issued["Value"]:00000}");
            var pin = await phone.Show();
            Assert.Contains($"From: {DateTime.Today:yyyy-MM-dd}", pin);
            Assert.Contains($"To: {until:yyyy-MM-dd} 00:00", pin);
        }

        [Fact]
        public async Task ExitPinOnlyFollowsTheEstatesExitAndCancelGoesBack()
        {
            // Two sessions run one after another, each in its own using block, so the first is
            // disposed before the second starts.
            await using (var phone = await Phone.Start("resident@example.com", "secret1"))
            {
                await phone.Tap("Visitor access");
                await phone.Tap("GENERATE PIN");
                await phone.Tap("Exit Pin Only");
                Assert.Contains("Pin is valid today only for 1 entry and exit", await phone.Show());
                await phone.Answer("Ok");
                // The exit-only pin is stored with type "Exit Only" and is valid today only.
                Assert.Equal("Exit Only", (string)phone.Store.Table("Pins").Last()["Type"]);
            }
            await using (var phone = await Phone.Start("basic@example.com", "secret3"))
            {
                await phone.Tap("Visitor access");
                await phone.Tap("GENERATE PIN");
                // For this tenant the exit-only option is not rendered at all.
                Assert.DoesNotContain("Exit Pin Only", await phone.Show());
                // Cancel leaves the generate form and returns to the pin list.
                await phone.Tap("Cancel");
                Assert.Contains("== Access QR/ Pin ==", await phone.Show());
            }
        }
    }
}
