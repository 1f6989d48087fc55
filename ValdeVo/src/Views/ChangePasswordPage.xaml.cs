/*
 * Lets the logged-in tenant set a new password: entries bind to a LoginModel, two bound values
 * must match and not be blank, then the password and the logged-in user's ID go through TennantApi
 * and the reply replaces the cached user.
 */
using ValdeVo.Bll;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        LoginModel model = new LoginModel();
        public ChangePasswordPage()
        {
            InitializeComponent();
            BindingContext = model;
        }

        private async void BtnChange_Clicked(object sender, EventArgs e)
        {
            // Matching is checked before blankness, so two equal empty or whitespace values pass
            // here and are rejected by the next branch.
            if (model.Password != model.Email)
            {
                await DisplayAlert("Error", "Password does not match", "Ok");
            }
            else if (string.IsNullOrWhiteSpace(model.Password))
            {
                await DisplayAlert("Error", "Password cannot be empty", "Ok");
            }
            else
            {
                using (TennantApi api = new TennantApi())
                {
                    try
                    {
                        ChangePasswordModel changePassword = new ChangePasswordModel();
                        changePassword.Password = model.Password;
                        changePassword.ID = TennantApplication.LoggedInUser.ID;
                        // The returned user replaces the shared logged-in user; if any step
                        // throws, it stays unchanged and the page stays open.
                        TennantApplication.LoggedInUser = await api.ChangePassword(changePassword);
                        await DisplayAlert("Success", "Password updated successfully", "Ok");
                        await Navigation.PopAsync();
                    }
                    catch (Exception)
                    {
                        await DisplayAlert("Error", "Password have not been updated", "Ok");
                    }
                }
            }
        }
    }
}
