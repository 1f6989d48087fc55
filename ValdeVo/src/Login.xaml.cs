/*
 * Signs a user in, or requests a password reset, by validating the page's bound LoginModel and
 * sending it to TennantApi.Login. Both handlers share one model instance, and the Reset flag tells
 * the two requests apart. Each handler shows a busy indicator around the call and turns timeouts,
 * HTTP failures and ConnectionException into alerts. A non-null login result is stored in
 * TennantApplication.LoggedInUser and replaces the app's root page with HomePage.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdeVo.Bll;
using System.Net.Http;
using PeachWebApi;
using Xamarin.Essentials;

namespace ValdeVo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        /// <summary>
        /// This instance is the page's binding context, so values bound in the XAML land here and
        /// both handlers read them.
        /// </summary>
        LoginModel model = new LoginModel();

        public Login()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = model;
        }

        private async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            using (var api = new TennantApi())
            {
                try
                {
                    // Email is checked before password, so with both empty only the email alert
                    // appears. Returning here comes before ShowBusy, so no indicator needs hiding.
                    if (string.IsNullOrWhiteSpace(model.Email))
                    {
                        await DisplayAlert("Error", "Email is required", "Ok");
                        return;
                    }
                    else if (string.IsNullOrWhiteSpace(model.Password))
                    {
                        await DisplayAlert("Error", "Password is required", "Ok");
                        return;
                    }

                    TennantApplication.Device.ShowBusy("Please Wait!");

                    // Reset must be cleared because the forgot-password handler sets it to true on
                    // the same model, and a later sign-in would otherwise repeat that request.
                    model.Reset = false;
                    model.Width = DeviceDisplay.MainDisplayInfo.Width;
                    model.Height = DeviceDisplay.MainDisplayInfo.Height;
                    model.Density = DeviceDisplay.MainDisplayInfo.Density;

                    // A null result means the credentials were rejected. HideBusy runs before the
                    // branch, so it covers both outcomes.
                    var RsTennant = await api.Login(model);
                    TennantApplication.Device.HideBusy();
                    if (RsTennant != null)
                    {
                        TennantApplication.LoggedInUser = RsTennant;

                        // Replacing MainPage rather than pushing a page drops Login from the
                        // navigation stack, so back navigation cannot return to it.
                        Application.Current.MainPage = new NavigationPage(new HomePage())
                        {
                            BarBackgroundColor = Color.FromHex("08143E")
                        };


                    }
                    else
                        await DisplayAlert("Error", "Incorrect Credentials", "Ok");

                }
                catch (TaskCanceledException ex)
                {
                    TennantApplication.Device.HideBusy();
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                catch (HttpRequestException ex)
                {
                    TennantApplication.Device.HideBusy();
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                catch (ConnectionException ex)
                {
                    TennantApplication.Device.HideBusy();
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
            }

        }

        private async void BtnForgot_Clicked(object sender, EventArgs e)
        {
            using (var api = new TennantApi())
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(model.Email))
                    {
                        await DisplayAlert("Error", "Email is required", "Ok");
                        return;
                    }

                    TennantApplication.Device.ShowBusy("Please Wait!");

                    // The result of Login is ignored and the same message follows, so the alert
                    // does not reveal whether the email is registered.
                    model.Reset = true;

                    await api.Login(model);

                    TennantApplication.Device.HideBusy();

                    await DisplayAlert("Success", "Should the email exist on our system you will get an email", "Ok");
                }
                catch (TaskCanceledException ex)
                {
                    TennantApplication.Device.HideBusy();
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                catch (HttpRequestException ex)
                {
                    TennantApplication.Device.HideBusy();
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                catch (ConnectionException ex)
                {
                    TennantApplication.Device.HideBusy();
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                finally
                {
                    // This hides the indicator on every path, including exceptions that none of
                    // the catch blocks above handle.
                    TennantApplication.Device.HideBusy();
                }
            }
        }
    }
}
