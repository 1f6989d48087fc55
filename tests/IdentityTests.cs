/*
 * End-to-end tests of a tenant's identity features, each run on a fresh Phone logged in as a
 * seeded tenant. They cover the access QR page, the verification request with its two photos, and
 * the location map driven by GPS fixes and permissions. Steps go through screen text and device
 * commands. Results are checked from the screen, the decoded QR image, the server's stored record
 * and the intents the handset started.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android;
using Xamarin.Forms;
using Xunit;

namespace ValdeVo.Tests
{
    public class IdentityTests
    {
        [Fact]
        public async Task AVerifiedTenantsQrHoldsTheirDetailsAndIsRenewedWhileShown()
        {
            // await using disposes the phone at the end, which stops its server and deletes its
            // data folder.
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Tap("My QR code");
            var screen = await phone.Show();
            Assert.Contains("== Acces QR Code ==", screen);
            Assert.DoesNotContain("WAITING FOR VERIFICATION", screen);

            var page = Phone.Visible;
            // The page's Barcode image is decoded. Its text is expected to be JSON that starts
            // with the type and Ticks and ends with the tenant's company, user id, name and id
            // number.
            var qr = await Phone.QrText(page, "Barcode");
            Assert.StartsWith("{\"Type\":\"Resident\",\"Ticks\":", qr);
            Assert.EndsWith("\"CompanyId\":1,\"UserId\":1,\"Name\":\"Anna Mokoena\",\"IdNumber\":\"8001015009087\"}", qr);

            // The same page object is read again after 5.6 seconds, and its code is expected to
            // have changed while it stayed shown.
            await Task.Delay(5600);
            Assert.NotEqual(qr, await Phone.QrText(page, "Barcode"));
        }

        [Fact]
        public async Task VerificationTakesTwoPhotosAndThenWaits()
        {
            // Temporary files serve as the selfie and the licence photo. Their bytes 1,2,3 and 4,5
            // are expected back from the server as base64 "AQID" and "BAU=".
            var selfie = Path.GetTempFileName();
            var licence = Path.GetTempFileName();
            File.WriteAllBytes(selfie, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(licence, new byte[] { 4, 5 });
            await using var phone = await Phone.Start("newcomer@example.com", "secret2");
            await phone.Tap("My QR code");
            Assert.Contains("== Request Verification ==", await phone.Show());

            // With the camera denied, the tap is expected to open no camera, so no camera title is
            // recorded.
            await phone.Do("deny camera");
            await phone.Tap("Take or upload a photo");
            Assert.Null(Handset.CameraTitle);
            await phone.Do("allow camera");

            await phone.Tap("Take or upload a photo");
            Assert.Equal("Take a selfie", Handset.CameraTitle);
            // The selfie is cancelled and only the licence photo is taken, which keeps the request
            // button disabled; both photos are needed.
            await phone.Do("camera cancel");
            await phone.Tap("Take a photo of Lisence/ID");
            await phone.Do("camera " + licence);
            Assert.Contains("button \"Request Verification\" (disabled)", await phone.Show());

            await phone.Tap("Take or upload a photo");
            await phone.Do("camera " + selfie);
            await phone.Tap("Request Verification");
            Assert.Contains("You will be notified when your account is verified", await phone.Show());
            await phone.Answer("Ok");
            var screen = await phone.Show();
            Assert.Contains("waiting for verification", screen);
            Assert.DoesNotContain("\"Request Verification\"", screen);

            // Logs in straight against the server to read the record it stored.
            var tenant = await phone.Post("Login", new { Email = "newcomer@example.com", Password = "secret2" });
            Assert.Equal(("AQID", "BAU="), ((string)tenant["Profile"], (string)tenant["Licence"]));

            // Going back and opening the QR page again is expected to show the waiting notice
            // instead of a code.
            await phone.Do("back");
            await phone.Tap("My QR code");
            Assert.Contains("WAITING FOR VERIFICATION", await phone.Show());
        }

        [Fact]
        public async Task TheMapFollowsTheGpsAndSaveStoresTheLinkThatASharedPinCarries()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Open(() => new NavigationPage(new MainPage()));
            Assert.Contains("Please update location", await phone.Show());
            await phone.Tap("Update Location");
            Assert.Contains("map: no region", await phone.Show());
            // Save is tapped before there is any fix. The Success alert is expected only after the
            // gps command supplies one.
            await phone.Tap("toolbar \"Save\"");
            await phone.Do("gps -26.2 28.1");
            Assert.Contains("!! alert \"Success\": Location Updated", await phone.Show());
            await phone.Answer("Ok");

            await phone.Tap("Update Location");
            await phone.Do("gps -26.1 28.05");
            // The map is expected to centre on the new fix with a 100 m radius.
            Assert.Contains("map: -26.1, 28.05 (100 m)", await phone.Show());
            await phone.Tap("toolbar \"Save\"");
            Assert.Contains("!! alert \"Success\": Location Updated", await phone.Show());
            await phone.Answer("Ok");
            Assert.DoesNotContain("Please update location", await phone.Show());

            await phone.Tap("PINS");
            await phone.Tap("row: 48213");
            await phone.Tap("Share");
            // The one started intent wraps another under ExtraIntent, as a chooser does. The inner
            // intent's text is expected to end with a maps link built from the saved coordinates.
            var send = (Android.Content.Intent)Assert.Single(Handset.Started).Extras[Android.Content.Intent.ExtraIntent];
            Assert.EndsWith("\nhttps://www.google.com/maps/place/-26.1,28.05", send.GetStringExtra(Android.Content.Intent.ExtraText));
        }

        [Fact]
        public async Task WithoutLocationPermissionTheMapDoesNotOpen()
        {
            await using var phone = await Phone.Start("resident@example.com", "secret1");
            await phone.Open(() => new NavigationPage(new MainPage()));
            // Both location permissions are denied, so tapping Update Location is expected to show
            // no map at all.
            await phone.Do("deny ACCESS_FINE_LOCATION");
            await phone.Do("deny ACCESS_COARSE_LOCATION");
            await phone.Tap("Update Location");
            Assert.DoesNotContain("map:", await phone.Show());
        }
    }
}
