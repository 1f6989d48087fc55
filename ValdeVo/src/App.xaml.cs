/*
 * Picks the first page from whether a user is logged in, and on app start and resume sends that
 * user's device platform and notification URL to the API, storing the returned user. The logger
 * path is then set each time.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValdeVo.Bll;

namespace ValdeVo
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            // No stored user means the login page; otherwise the home page opens with a dark
            // navigation bar.
            if (TennantApplication.LoggedInUser == null)
            {
                MainPage = new NavigationPage(new Login());

            }
            else
            {
                MainPage = new NavigationPage(new HomePage())
                {
                    BarBackgroundColor = Color.FromHex("08143E")
                };
            }
        }

        protected async override void OnStart()
        {
            await RefreshAccount();
        }

        protected override void OnSleep()
        {
        }

        protected async override void OnResume()
        {
            await RefreshAccount();
        }

        public static async Task RefreshAccount()
        {
            if(TennantApplication.LoggedInUser != null)
            {
                using (TennantApi api = new TennantApi())
                {
                    try
                    {
                        var tennant = TennantApplication.LoggedInUser;
                        tennant.DeviceType = Device.RuntimePlatform;
                        tennant.NotifyUrl = TennantApplication.NotiUrl;
                        // Any failure is swallowed, leaving the stored user as it was.
                        TennantApplication.LoggedInUser = await api.UpdateNotifyUrl(tennant);
                    }
                    catch (Exception) { }
                }
            }
           
            // This runs even with no logged-in user or a failed update.
            Logger.SetPath(TennantApplication.Device.FileManger.MapPath(""));

        }
    }
}
