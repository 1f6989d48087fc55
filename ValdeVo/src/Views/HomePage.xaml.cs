/*
 * Shows the logged-in user's home page. The constructor copies the user's text and estate into
 * properties, sizes items from the screen width, then binds the page to itself. Each button
 * handler navigates to another page through Shell.
 */
using ValdeVo.Bll;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public double ItemSize { get; set; }

        public string UserText { get; set; }
        public string SiteName { get; set; }

        public HomePage()
        {
            var user = TennantApplication.LoggedInUser;
            UserText = user.UserText;
            SiteName = user.Estate;

            InitializeComponent();
            // Width in device-independent units split into 4.5 parts; e.g. 1080 pixels at density
            // 3 gives 360 / 4.5 = 80.
            ItemSize = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / 4.5;


            // The properties raise no change notifications, so they are filled before this line
            // and bindings read them only here.
            BindingContext = this;
        }

        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // Unlike the other handlers, this route is a literal, so it must match the registered
            // name exactly.
            await Shell.Current.GoToAsync("ViewPins");
        }
        async void BtnNotifications_Clicked(System.Object sender, System.EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(NotificationsPage));
        }
        async void BtnChangePwd_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(ChangePasswordPage));
        }
        async void BtnEmergency_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(ViewEmergencyPage));
        }
        async void BtnIssue_Clicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync(nameof(ReportEstateIssuesPage));
        }
    }
}
