/*
 * Takes a selfie and a photo of a licence or ID with the camera, keeps each as a Base64 string on
 * the shared TennantApplication state, and sends both with the logged-in tenant's record to
 * request verification. Both capture handlers check camera permission, asking for it if needed,
 * before opening the camera, then refresh the page through EnableButtons. EnableButtons enables
 * verification once both images exist; after a request it hides the button, shows the label and
 * reloads both images from the stored strings.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using PlatformTools.Permissions;
using ValdeVo.Bll;
using ValdeVo.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Tennant = ValdeVo.Bll.Tennant;

namespace ValdeVo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyQRAccessPage : ContentPage
    {
        public VerifyQRAccessPage()
        {
            InitializeComponent();

            // Pixel width divided by density gives device-independent units, and each image takes
            // a third of that. For example, 1080 pixels at density 3 gives 360 units, so each
            // image is 120 wide.
            ImgLicence.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 3;
            ImgProfile.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 3;
        }

        private async void btnSelfie_Clicked(object sender, EventArgs e)
        {
            var status = await TennantApplication.Device.Permissions.CheckPermissionStatusAsync(Permission.Camera);

            if (status != PermissionStatus.Granted)
            {
                // The status from the request replaces the checked one, so if the user refuses, no
                // branch below runs and nothing happens.
                var results = await TennantApplication.Device.Permissions.RequestPermissionsAsync(Permission.Camera);
                status = results[Permission.Camera];
            }

            if (status == PermissionStatus.Granted)
            {
                // Cancelled captures are ignored quietly, and any other failure only shows an
                // alert.
                try
                {
                    var result = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { Title = "Take a selfie" });
                    // A null result means the user left the camera without a photo, so the stored
                    // selfie is kept.
                    if (result == null)
                        return;

                    MemoryStream mStream = new MemoryStream();

                    using (var photo = await result.OpenReadAsync())
                        await photo.CopyToAsync(mStream);

                    // Storing the photo as Base64 lets EnableButtons rebuild the image later and
                    // lets btnVerify send it.
                    TennantApplication.Profile = System.Convert.ToBase64String(mStream.ToArray());

                    // The factory builds a fresh stream over the encoded bytes each time, so the
                    // image can be reloaded any number of times.
                    ImgProfile.Source = ImageSource.FromStream(() => new MemoryStream(mStream.ToArray()));
                    EnableButtons();
                }
                catch (TaskCanceledException) { }
                catch (Exception)
                {
                    await DisplayAlert("Error", "Something went wrong, please try again later", "Ok");
                }
            }
        }
        private async void btnVerify_Clicked(object sender, EventArgs e)
        {
            using (var api = new TennantApi())
            {
                try
                {
                    Tennant model = TennantApplication.LoggedInUser;
                    // The stored images are copied onto the logged-in user's record before it is
                    // sent.
                    model.Profile = TennantApplication.Profile;
                    model.Licence = TennantApplication.Licence;

                    // The busy popup is pushed before the call and popped on both the success path
                    // and the error path.
                    await Navigation.PushModalAsync(new BusyPopup("Please wait while requesting verification"));
                    await api.RequestVerification(model);
                    // Requested is set only after the call returns, so after a failure the button
                    // stays and the user can retry.
                    TennantApplication.Requested = true;
                    await Navigation.PopModalAsync();
                    await DisplayAlert("Success", "You will be notified when your account is verified", "Ok");
                    // With Requested now true, this switches the page to its requested state.
                    EnableButtons();
                }
                catch (Exception)
                {
                    await Navigation.PopModalAsync();
                    await DisplayAlert("Error", "Something went wrong, please try again later", "Ok");
                }
            }


        }
        private async void btnLicence_Clicked(object sender, EventArgs e)
        {
            var status = await TennantApplication.Device.Permissions.CheckPermissionStatusAsync(Permission.Camera);

            if (status != PermissionStatus.Granted)
            {
                var results = await TennantApplication.Device.Permissions.RequestPermissionsAsync(Permission.Camera);
                status = results[Permission.Camera];
            }

            if (status == PermissionStatus.Granted)
            {
                try
                {
                    var result = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions() { Title = "Take a photo of your licence or id" });
                    if (result == null)
                        return;

                    MemoryStream mStream = new MemoryStream();

                    using (var photo = await result.OpenReadAsync())
                        await photo.CopyToAsync(mStream);

                    // Works the same way as the selfie capture, but fills the licence slot.
                    TennantApplication.Licence = System.Convert.ToBase64String(mStream.ToArray());

                    ImgLicence.Source = ImageSource.FromStream(() => new MemoryStream(mStream.ToArray()));
                    EnableButtons();
                }
                catch (TaskCanceledException) { }
                catch (Exception)
                {
                    await DisplayAlert("Error", "Something went wrong, please try again later", "Ok");
                }
            }
        }
        protected override void OnAppearing()
        {
            // This runs on every appearance, so a page opened after an earlier request shows the
            // requested state at once.
            EnableButtons();
            base.OnAppearing();
        }
        private void EnableButtons()
        {
            if (!TennantApplication.Requested)
            {
                // Both images must be non-blank. Otherwise this method leaves the button as it is.
                if (!string.IsNullOrWhiteSpace(TennantApplication.Licence) && !string.IsNullOrWhiteSpace(TennantApplication.Profile))
                {
                    btnVerify.IsEnabled = true;
                    return;
                }
            }
            else
            {
                lblVerify.IsVisible = true;
                btnVerify.IsVisible = false;

                // The images are rebuilt from the stored strings, so they show even if this page
                // instance did not capture them.
                ImgLicence.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(TennantApplication.Licence)));
                ImgProfile.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(TennantApplication.Profile)));
            }

        }
    }
}
