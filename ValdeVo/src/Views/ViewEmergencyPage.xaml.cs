/*
 * Emergency screen bound to the logged-in user. Four buttons each send an emergency of a fixed
 * type to the API, stamped with the local time and the user's name, unit and ID, then show a
 * success or error alert. A separate multi-button handler opens a confirmation page with that
 * button's text and tag instead.
 */
using ValdeVo.Bll;
using ValdeVo.Templates;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewEmergencyPage : ContentPage
    {
        public ViewEmergencyPage()
        {
            InitializeComponent();

            BindingContext = TennantApplication.LoggedInUser;
        }

        private async void FBAmbulance_Clicked(object sender, EventArgs e)
        {
            await CreateEmergency("Medical");
        }

        private async void FBPolice_Clicked(object sender, EventArgs e)
        {
            await CreateEmergency("Police");
        }

        private async void FBFire_Clicked(object sender, EventArgs e)
        {
            await CreateEmergency("Fire Department");
        }

        private async void FBSecurity_Clicked(object sender, EventArgs e)
        {
            await CreateEmergency("Security");
        }

        /// <summary>
        /// Any exception, whether from building the request, the API call or the success alert, is
        /// caught here and shows the error alert instead.
        /// </summary>
        private async System.Threading.Tasks.Task CreateEmergency(string type)
        {
            try
            {
                // The client is disposed only after the success alert is dismissed, because that
                // alert is awaited inside the block.
                using (TennantApi api = new TennantApi())
                {
                    Emergency emergency = new Emergency
                    {
                        AlertDate = DateTime.Now,
                        Name = TennantApplication.LoggedInUser.Name,
                        UnitNo = TennantApplication.LoggedInUser.UnitNo,
                        UserID = TennantApplication.LoggedInUser.ID,
                        Type = type
                    };

                    await api.CreateEmergency(emergency);

                    await DisplayAlert("Success", "Request have been sent to security control room", "Ok");
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "Request could not deliver, please contact security office number", "Ok");
            }
        }

        private async void IconMultiButton_Clicked(object sender, EventArgs e)
        {
            // The cast throws if the sender is not an IconMultiButton, and Tag must be a string or
            // null for the second cast.
            IconMultiButton button = (IconMultiButton)sender;
            await Navigation.PushAsync(new ConfirmEmergencyPage(button.Text, (string)button.Tag));
        }
    }
}
