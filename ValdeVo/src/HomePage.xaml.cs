/*
 * Home screen for the logged-in tenant. At construction it sizes the logo and profile picture from
 * the display metrics and shows or hides the QR and support buttons from
 * `TennantApplication.LoggedInUser`. Each time the page appears it awaits `App.RefreshAccount`.
 * Each button handler pushes another page onto the navigation stack; the QR button chooses its
 * page from the user's verification state. Logging out replaces the whole main page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdeVo.Views;
using ValdeVo.Bll;
using Xamarin.Essentials;

namespace ValdeVo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Pixels divided by density gives device-independent units, so 1080 px at density 3 yields
        /// 360. The value is computed once, when the type is first used.
        /// </summary>
        public static double ScreenWidth { get; } = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

        public static double ScreenHeight { get; } = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;

        /// <summary>
        /// The bound is inclusive, so the 360-unit example above counts as small.
        /// </summary>
        public static bool IsSmallScreen { get; } = ScreenWidth <= 360;

        public double ItemSize { get; set; }

        public HomePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            ItemSize = ScreenWidth;

            // `LoggedInUser` must be set before this page is built, because its flags are
            // dereferenced below.
            Tennant loginUser = TennantApplication.LoggedInUser;

            // On narrow displays the logo and profile picture are reduced to 30 by 30.
            if (IsSmallScreen)
            {
                ImgLogo.WidthRequest = 30;
                ProfilePicture.WidthRequest = 30;
                ImgLogo.HeightRequest = 30;
                ProfilePicture.HeightRequest = 30;
            }

            // Visibility is fixed here from the flags at construction; `OnAppearing` does not
            // re-read them.
            btnQr.IsVisible = loginUser.QRCodeEnabled;
            btnSupportEnabled.IsVisible = loginUser.SupportEnabled;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            await App.RefreshAccount();
        }

        /// <summary>
        /// This handler opens the same page as `btnIssue_Clicked`.
        /// </summary>
        private async void FBIssue_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ReportEstateIssuesPage());
        }

        private async void FBSnag_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ReportSnagsPage());
        }

        private async void FBTerms_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new TACPage());
        }

        private async void BtnEmergency_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ViewEmergencyPage());
        }

        private async void BtnPin_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ViewPins());
        }

        private async void BtnProfile_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ChangePasswordPage());
        }

        async void btnQr_Clicked_1(System.Object sender, System.EventArgs e)
        {
            // Verified users go straight to QR access. Users who can verify go to verification
            // when `Licence` is empty, or to QR access otherwise. If the user is neither verified
            // nor able to verify, the tap does nothing.
            if (TennantApplication.LoggedInUser.Verified)
            {
                await Navigation.PushAsync(new AccessByQr());
            }
            else if (TennantApplication.LoggedInUser.CanVerify && TennantApplication.LoggedInUser.Licence == "")
            {
                await Navigation.PushAsync(new VerifyQRAccessPage());
            }
            else if (TennantApplication.LoggedInUser.CanVerify && TennantApplication.LoggedInUser.Licence != "")
            {
                await Navigation.PushAsync(new AccessByQr());
            }
        }

        async void BtnLogout_Clicked(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert("Log Out ?", "Are you sure you want to return to the login screen", "Yes", "No");
            if (answer == true)
            {
                // Setting a new `MainPage` discards the current navigation stack, so Back cannot
                // return to this page.
                App.Current.MainPage= new NavigationPage(new Login());
            }
        }

        private async void BtnHelp_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new HelpScreen());
        }

        async void btnAbout_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new FAQPage());
        }

        async void btnNotifications_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new NotificationsPage());
        }

        async void btnIssue_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ReportEstateIssuesPage());
        }
    }
}
