/*
 * Builds the app's Shell after login by registering route names for detail pages, showing the
 * logged-in user's company logo in the header, and logging out from a menu item.
 */
using ValdeVo.Bll;
using ValdeVo.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {
            InitializeComponent();
            // Registering these names lets Shell navigation reach pages that are not declared in
            // the Shell's visual hierarchy.
            Routing.RegisterRoute("GeneratePin", typeof(GeneratePin));
            Routing.RegisterRoute("ViewPins", typeof(ViewPins));
            Routing.RegisterRoute("NotificationsPage", typeof(NotificationsPage));
            Routing.RegisterRoute("ViewEmergencyPage", typeof(ViewEmergencyPage));
            Routing.RegisterRoute("ChangePasswordPage", typeof(ChangePasswordPage));
            Routing.RegisterRoute("NewSnagPage", typeof(NewSnagPage));
            Routing.RegisterRoute("ReportEstateIssuesPage", typeof(ReportEstateIssuesPage));
            Routing.RegisterRoute("NewIssuePage", typeof(NewIssuePage));

            // A user must be logged in before this shell is built, since CompanyID is read without
            // a null check.
            var user = TennantApplication.LoggedInUser;

            // The logo is cached for ten days, so a replaced logo may not appear until that
            // expires.
            var header = new UriImageSource()
            {

                CachingEnabled = true,
                CacheValidity = TimeSpan.FromDays(10),
                Uri = new Uri($"http://login.example/documents/{user.CompanyID}/logo.png")


            };

            Header.Source = header;
        }

        private void MenuItem_Clicked(object sender, EventArgs e)
        {
            TennantApplication.LoggedInUser = null;
            // Replacing MainPage discards this shell and its navigation stack.
            App.Current.MainPage = new NavigationPage(new Login());
        }
    }
}
