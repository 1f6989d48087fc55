/*
 * Confirms and sends an emergency alert of the kind given when the page is created. Sending builds
 * an Emergency from the logged-in user's name, unit number and ID with the current local time,
 * posts it through TennantApi, then shows a success or error alert. The other button only pops the
 * page without sending anything.
 */
using System;
using ValdeVo.Bll;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmEmergencyPage : ContentPage
    {
        public string Tag { get; }

        /// <summary>
        /// The tag is kept in Tag and later becomes the emergency's Type.
        /// </summary>
        public ConfirmEmergencyPage(string title,string tag)
        {
            InitializeComponent();
            lblTitle.Text = title;
            Tag = tag;
        }

        async void Button_Clicked(object sender, EventArgs e) => await Navigation.PopAsync();

        async void btnSend_Clicked(object sender, EventArgs e) => await CreateEmergency(Tag);

        private async System.Threading.Tasks.Task CreateEmergency(string type)
        {
            try
            {
                // The API object is disposed after the request and success alert, or when an
                // exception leaves the block.
                using (var api = new TennantApi())
                {
                    var user = TennantApplication.LoggedInUser;
                    var emergency = new Emergency
                    {
                        AlertDate = DateTime.Now,
                        Name = user.Name,
                        UnitNo = user.UnitNo,
                        UserID = user.ID,
                        Type = type
                    };
                    await api.CreateEmergency(emergency);
                    await DisplayAlert("Success", "Request have been sent to security control room", "Ok");
                }
            }
            catch (Exception)
            {
                // Any failure, including a null LoggedInUser, lands here rather than escaping the
                // async void handler.
                await DisplayAlert("Error", "Request could not deliver, please contact security office number", "Ok");
            }
        }
    }
}
