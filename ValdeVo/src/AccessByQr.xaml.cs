/*
 * Shows the logged-in user's profile picture and, once the user is verified, a QR code that is
 * rebuilt every five seconds while the page is visible. Each code holds a JSON payload with the
 * resident's company, user ID, name, ID number and a two-minute expiry. The JSON is Base64-encoded
 * and then rendered to PNG bytes. A timer started in OnAppearing and stopped in OnDisappearing
 * drives the refresh. Unverified users see only the wait label.
 */
using System;
using System.IO;
using System.Timers;
using ValdeVo.Bll;
using QRCoder;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccessByQr : ContentPage
    {
        public AccessByQr()
        {
            InitializeComponent();
            // The profile is stored as a Base64 string, so it is decoded into a stream for the
            // image.
            this.Profile.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(TennantApplication.LoggedInUser.Profile)));
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed off the UI thread, so NewQR is marshalled to the
            // main thread before it touches Barcode.
            Device.BeginInvokeOnMainThread(NewQR);
        }
        private Timer timer;
        protected override void OnAppearing()
        {
            if (TennantApplication.LoggedInUser.Verified)
            {
                lblWait.IsVisible = false;
                this.NewQR();
                // The first code is drawn at once, and the timer then replaces it every 5000 ms.
                this.timer = new Timer(5000);
                this.timer.Elapsed += Timer_Elapsed;
                this.timer.Start();

            }
            else
            {
                lblWait.IsVisible = true;
            }

            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Stopping and clearing the timer stops refreshes while the page is hidden.
            // OnAppearing creates a new timer each time the page shows.
            this.timer?.Stop();
            this.timer = null;
            base.OnDisappearing();
        }

        private void NewQR()
        {
            // Ticks changes on every call, so each payload differs. ValidUptil is two minutes
            // after the current local time.
            var code = new
            {
                Type = "Resident",
                Ticks = DateTime.Now.Ticks,
                ValidUptil = DateTime.Now.AddMinutes(2),
                CompanyId = TennantApplication.LoggedInUser.CompanyID,
                UserId = TennantApplication.LoggedInUser.ID,
                Name = TennantApplication.LoggedInUser.Name + " " + TennantApplication.LoggedInUser.LastName,
                IdNumber =TennantApplication.LoggedInUser.IDNumber
            };

            var codeJson = JsonConvert.SerializeObject(code);
            var qrcode = this.GenerateQR(codeJson);
            this.Barcode.Source = ImageSource.FromStream(() => new MemoryStream(qrcode));
        }
        private byte[] GenerateQR(string codeValue)
        {
            var qrGenerator = new QRCodeGenerator();
            // The QR code holds the Base64 text rather than the raw JSON, and uses the lowest
            // error-correction level, L.
            var qrCode = qrGenerator.CreateQrCode(Base64Encode(codeValue), QRCodeGenerator.ECCLevel.L);
            var qrCodeImage = new PngByteQRCode(qrCode);
            // The image is drawn at 20 pixels per QR module.
            return qrCodeImage.GetGraphic(20);
        }

        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
    }
}
