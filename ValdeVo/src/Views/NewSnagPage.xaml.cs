/*
 * Fills a snag report with the logged-in user's company, ID and the current time, then binds it to
 * the page. On click it sends the report, shows the returned ID and closes the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewSnagPage : ContentPage
    {
        Bll.TennantSnag snag = new Bll.TennantSnag();

        public NewSnagPage()
        {
            InitializeComponent();

            var user = Bll.TennantApplication.LoggedInUser;

            snag.CompanyID = user.CompanyID;
            snag.TennantID = user.ID;
            snag.DateReported = DateTime.Now;
            BindingContext = snag;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                using (var client = new Bll.TennantApi())
                {
                    // The field now holds the returned snag; its ID forms the alert title, so ID
                    // 42 shows "T00042".
                    snag = await client.ReportSnag(snag);
                    await DisplayAlert($"T{snag.ID:00000}", "Thank you for reporting", "Ok");

                    await Navigation.PopAsync();
                }

            }
            catch (Exception)
            {
                // Any exception, including one from the alert or navigation, ends here and leaves
                // the page open for another try.
                await DisplayAlert("Failed", "Could not log your request, please try again", "Ok");
            }
        }
    }
}
