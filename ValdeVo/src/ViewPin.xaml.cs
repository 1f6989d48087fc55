/*
 * Shows an access pin on a page and lets the user share it. When the logged-in user can verify,
 * the constructor serialises a payload to JSON, Base64-encodes it, renders it as a PNG QR code and
 * keeps the bytes in qrcode, which both the on-screen image and SharePin reuse. SharePin needs
 * storage permission, writes any QR bytes to the cache directory, and passes text, title, optional
 * location URL and file to the IShare service.
 */
using ButtonCircle.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using PeachWebApi;
using Plugin.Geolocator;
using PlatformTools.Permissions;
using QRCoder;
using Rg.Plugins.Popup.Pages;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using ValdeVo.Bll;
using ValdeVo.SharePlugin;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace ValdeVo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewPin : ContentPage
	{
		/// <summary>
		/// Stays null when the user cannot verify, so SharePin then shares text without an
		/// attachment.
		/// </summary>
		byte[] qrcode;
		public ViewPin(PinDates pin)
		{
			InitializeComponent();
			Pin = pin;
			BindingContext = pin;
			Barcode.IsVisible = TennantApplication.LoggedInUser.CanVerify;
            if (Barcode.IsVisible)
            {
                qrcode = GenerateQR(Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    Prefix = "Visitor",
                    Code = pin.Key,
                    ValidTo = pin.ValidTo,
                    CompanyID = TennantApplication.LoggedInUser.CompanyID,
                    TennantID = TennantApplication.LoggedInUser.ID
                }));
                // The factory builds a fresh MemoryStream on each call, so every read of the image
                // starts at position zero.
                Barcode.Source = ImageSource.FromStream(() => new MemoryStream(qrcode));
            }
			ToolbarItems.Add(new ToolbarItem { Text = "Share", Command = new Command(SharePin) });
		}
		public PinDates Pin { get; }
		private byte[] GenerateQR(string codeValue)
		{
			QRCodeGenerator qrGenerator = new QRCodeGenerator();
			// The QR holds Base64 text rather than raw JSON, so a scanner must decode Base64
			// before parsing the JSON.
			QRCodeData qrCodeData = qrGenerator.CreateQrCode(Base64Encode(codeValue), QRCodeGenerator.ECCLevel.L);
			PngByteQRCode qrCode = new PngByteQRCode(qrCodeData);
			// Each QR module is drawn 20 pixels wide, with the border margin included.
			return qrCode.GetGraphic(20, drawQuietZones: true);
		}
		public static string Base64Encode(string plainText)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(plainText));
		}

		private async void SharePin()
		{
			PermissionStatus status = await TennantApplication.Device.Permissions.CheckPermissionStatusAsync(Permission.Storage);
			if (status != PermissionStatus.Granted)
			{

				var results = await TennantApplication.Device.Permissions.RequestPermissionsAsync(new[] { Permission.Storage });
				status = results[Permission.Storage];
			}
			// If the request was also refused, the method returns without sharing or telling the
			// user.
			if (status != PermissionStatus.Granted)
			{
				return;
			}

			// For a numeric key the 00000 format zero-pads to five digits, so 42 gives 00042.png.
			var filePath = Path.Combine(FileSystem.CacheDirectory, $"{Pin.Key:00000}.png");
			var tennant = TennantApplication.LoggedInUser;
			IShare share = DependencyService.Get<IShare>();
			string unit = "";
			if (!string.IsNullOrWhiteSpace(tennant.UnitNo))
			{
				unit = " - #" + tennant.UnitNo;
			}
			var message = new ShareMessage
			{
				Text = $"Upon arrival present ID/DL and your Access Code: {Pin.Key:00000}",
				Title = $"Good day, you have been invited to visit {tennant.Estate}{unit} on from {Pin.ValidFrom:yyyy-MM-dd} until {Pin.ValidTo:yyyy-MM-dd HH:mm}."
			};
			if (TennantApplication.LongLatUrl != null)
			{
				message.Url = TennantApplication.LongLatUrl;
			}

			if (qrcode != null)
			{
				File.WriteAllBytes(filePath, qrcode);
				message.FilePath = filePath;
			}
			try
			{
				await share.Share(message, new ShareOptions { ChooserTitle = "Share Access Pin" });
			}
			catch (Exception ex)
			{
				// Errors thrown by the share service surface as an alert.
				await DisplayAlert("Error", "Unable to share:\n" + ex.Message, "Ok");
			}
		}

		private void Share_Clicked(object sender, EventArgs e)
		{
			SharePin();
		}
	}
}
