/*
 * Code-behind for an info page that shrinks its header text on narrow displays and sends button
 * taps to an external site, a mail client, two pushed pages, or a logout that replaces the app's
 * root page.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAQPage : ContentPage
    {

        /// <summary>
        /// Width in device-independent units is raw pixels divided by density, so 1080 px at
        /// density 3 gives 360.
        /// </summary>
        public static double ScreenWidth { get; } = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        public static double ScreenHeight { get; } = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
        /// <summary>
        /// Computed once at type initialization, so it ignores later rotation; 360 units or
        /// narrower counts as small.
        /// </summary>
        public static bool IsSmallScreen { get; } = ScreenWidth <= 360;


        public FAQPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the named elements exist only after the
            // XAML loads.
            if (IsSmallScreen)
            {
                Img.HeightRequest = 20;
                lblHeading.FontSize = 20;
                lblSubHeading.FontSize = 20;
                lblIntro.FontSize = 12;
            }

        }

        private void Button_Clicked(object sender, EventArgs e)
        {

        }

        async void btnWebsite_Clicked(System.Object sender, System.EventArgs e)
        {
            await Launcher.OpenAsync(new Uri("https://www.brightwallsecurity.example"));
        }

        async void btnReportBug_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ReportSnagsPage());
        }

        async void btnTac_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new TACPage());
        }

        async void btnEmail_Clicked(System.Object sender, System.EventArgs e)
        {
            await Launcher.OpenAsync(new Uri("mailto:support@brightwallsecurity.example"));
        }

        void BtnLogout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replacing MainPage discards the navigation stack, so Back cannot return to this
            // page.
            Application.Current.MainPage = new NavigationPage(new Login());
        }
    }
}
