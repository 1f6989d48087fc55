/*
 * Drives the tenant's home screen, which lists the tenant's PINs grouped into PinDates entries and
 * lets the tenant request new ones. Each time the page appears, it refreshes the account, sets
 * which QR buttons show, and calls BeginRefresh, which raises Refreshing and reloads the list
 * through TennantApi. PIN requests from the quick buttons, the exit-only button and the advanced
 * day and quantity counters all go through GeneratePin. That method hides the request panels and
 * starts another list refresh.
 */
using PlatformTools.Permissions;
using PeachWebApi;
using ValdeVo.Bll;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Bound as the list's ItemsSource in the constructor, so Clear and Add in the refresh
        /// handler update the visible list directly.
        /// </summary>
        public ObservableCollection<PinDates> Pins = new ObservableCollection<PinDates>();

        public MainPage()
        {
            var tennant = TennantApplication.LoggedInUser;
            // The logo image is cached for ten days and is keyed to the logged-in tenant's
            // CompanyID.
            var source = new UriImageSource
            {
                CachingEnabled = true,
                CacheValidity = TimeSpan.FromDays(10),
                Uri = new Uri($"http://login.tenantportal.example/documents/{tennant.CompanyID}/logo.png")
            };
            // Must run before the next lines, because ImgLogo, ListPins and the buttons are only
            // set once the XAML is loaded.
            InitializeComponent();
            ImgLogo.Source = source;
            Title = $"Alrofen - {tennant.Estate}";
            ListPins.Refreshing += ListPins_Refreshing;
            ListPins.ItemSelected += ListPins_ItemSelected;
            Generate.Clicked += Generate_Clicked;
            UpdateLocation.Clicked += UpdateLocation_Clicked;
            GateQr.Clicked += GateQr_Clicked;
            ListPins.ItemsSource = Pins;

            Logout.Clicked += Logout_Clicked;
            BtnVerify.Clicked += BtnVerify_Clicked;
        }

        private async void BtnVerify_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new VerifyQRAccessPage());
        } 

        private async void GateQr_Clicked(object sender, EventArgs e)
        { 
            await Navigation.PushAsync(new AccessByQr()); 
        }

        private async void Generate_Clicked(object sender, EventArgs e) 
        {
            try
            {
                using (var api = new TennantApi())
                {
                    var tennant = TennantApplication.LoggedInUser;
                    // Both exit-only buttons follow the API's answer. If the call throws, the
                    // exception is swallowed, the buttons keep their previous visibility, and the
                    // panel still opens.
                    BtnExitOnly.IsVisible = await api.HasExit(tennant);
                    BtnExitOnly2.IsVisible = BtnExitOnly.IsVisible;
                }

            }
            catch (Exception) { }
            PnlNewPin2.IsVisible = true;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // The user is cleared before the root is replaced, and the new NavigationPage discards
            // this page's navigation stack.
            TennantApplication.LoggedInUser = null;
            Application.Current.MainPage = new NavigationPage(new Login());
        }

        private async void ListPins_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;
            var datepin = (PinDates)e.SelectedItem;
            // Clearing the selection lets the same row be tapped again later. The null check above
            // stops the event this raises from opening a page.
            ListPins.SelectedItem = null;
            await Navigation.PushAsync(new ViewPin(datepin));
        }

        private async void UpdateLocation_Clicked(object sender, EventArgs e) 
        {
            var access = await TennantApplication.Device.Permissions.CheckPermissionStatusAsync(Permission.LocationWhenInUse);
            // A permission request is made only when the permission is not already granted, and
            // the page opens only if the final status is Granted.
            if (access != PermissionStatus.Granted)
            {
                var results = await TennantApplication.Device.Permissions.RequestPermissionsAsync(new[] { Permission.LocationWhenInUse });
                access = results[Permission.LocationWhenInUse];
            }
            if(access == PermissionStatus.Granted)
            {
                await Navigation.PushAsync(new ViewUpdateLocation());
            }
        }

        protected override async void OnAppearing()
        {
            if (TennantApplication.LongLatUrl == null)
                lblLoc.IsVisible = true;
            else
                lblLoc.IsVisible = false;
            base.OnAppearing();
            // The account is refreshed before it is bound, so the verify flags checked below come
            // from the refreshed user.
            await App.RefreshAccount();
            BindingContext = TennantApplication.LoggedInUser;
            // With CanVerify and Verified, the gate QR button shows. With CanVerify only, the
            // verify button shows. Otherwise only the verify button is hidden, and GateQr keeps
            // whatever visibility it had.
            if (TennantApplication.LoggedInUser.CanVerify && TennantApplication.LoggedInUser.Verified)
            {
                BtnVerify.IsVisible = false;
                GateQr.IsVisible = true;
            }
            else if (TennantApplication.LoggedInUser.CanVerify && !TennantApplication.LoggedInUser.Verified)
            {
                GateQr.IsVisible = false;
                BtnVerify.IsVisible = true;
            }
            else
            {
                BtnVerify.IsVisible = false;
            }
            // Raises ListPins_Refreshing, which performs the actual load.
            ListPins.BeginRefresh();
        }

        private async void ListPins_Refreshing(object sender, EventArgs e)
        {
            using (var api = new TennantApi())
            {
                try
                {
                    var tennant = TennantApplication.LoggedInUser;
                    var pins = await api.GetPinsV2(tennant);
                    pins.Reverse();
                    Pins.Clear();
                    // Each distinct Value becomes one PinDates row holding all pins with that
                    // value, in the order their groups first appear.
                    foreach (var group in pins.GroupBy(x => x.Value))
                    {
                        var dated = new PinDates(group.Key, group.ToList());
                        Pins.Add(dated);
                    }
                }
                catch (TaskCanceledException) { }
                catch (HttpRequestException ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                catch (ConnectionException ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                // The spinner is stopped after a short pause whether the load succeeded, was
                // cancelled or showed an error.
                await Task.Delay(200);
                ListPins.EndRefresh();
            }
        }

        private void OnSelectNumber(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            // The button's text is the quantity, for a one-day PIN. Non-numeric text would make
            // Convert.ToInt32 throw.
            GeneratePin(1, Convert.ToInt32(btn.Text));
        }

        private async void GeneratePin(int days, int quantity, bool exit = false)
        {
            using (var api = new TennantApi())
            {
                try
                {
                    var tennant = TennantApplication.LoggedInUser;
                    // Every catch below calls HideBusy, so the busy indicator is cleared on each
                    // handled failure path as well as on success.
                    TennantApplication.Device.ShowBusy("Please wait");
                    await api.GetPin(new GetPinModel
                    {
                        CompanyID = tennant.CompanyID,
                        TennantID = tennant.ID,
                        Date = DateTime.Now,
                        Days = days,
                        Type = exit ? "Exit Only" : "Vehicle",
                        Quantity = quantity
                    });
                    PnlNewPin.IsVisible = false;
                    PnlNewPin2.IsVisible = false;
                    TennantApplication.Device.HideBusy();
                    ListPins.BeginRefresh();
                    // The expiry is computed locally from midnight today. With days 1 it shows
                    // 23:59 today, and with days 5 it shows 23:59 four days later.
                    var expiredDate = DateTime.Today.AddDays(days).AddMinutes(-1);
                    await DisplayAlert("Success", $"This pin will expire {expiredDate:yyyy-MM-dd HH:mm}", "Ok");
                }
                catch (TaskCanceledException)
                {
                    TennantApplication.Device.HideBusy();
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

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            PnlNewPin.IsVisible = false;
            PnlNewPin2.IsVisible = false;
        }

        private void BtnMultiDays_Clicked(object sender, EventArgs e)
        {
            GeneratePin(5, 1);
        }

        private void BtnDoubleMultiDays_Clicked(object sender, EventArgs e)
        {
            GeneratePin(5, 2);
        }

        private void BtnExitOnly_Clicked(object sender, EventArgs e)
        {
            GeneratePin(1, 1, true);
        }

        #region advanced
        private void Increase(object sender, EventArgs e)
        {
            // Quantity is clamped to 1–10, so pressing at "10" stays at 10.
            PIN.Text = Math.Min(Convert.ToInt32(PIN.Text) + 1, 10).ToString();
        }

        private void Decrease(object sender, EventArgs e)
        {
            PIN.Text = Math.Max(Convert.ToInt32(PIN.Text) - 1, 1).ToString();
        }
        private void IncreaseDay(object sender, EventArgs e)
        {
            // Days are clamped to 1–7, and pressing decrease at "1" stays at 1.
            DAYS.Text = Math.Min(Convert.ToInt32(DAYS.Text) + 1, 7).ToString();
        }

        private void DecreaseDay(object sender, EventArgs e)
        {
            DAYS.Text = Math.Max(Convert.ToInt32(DAYS.Text) - 1, 1).ToString();
        }

        private void BtnGenerateAdv_Clicked(object sender, EventArgs e)
        {
            // Both values come from the counter labels, which Increase and Decrease keep within
            // their ranges.
            GeneratePin(Convert.ToInt32(DAYS.Text), Convert.ToInt32(PIN.Text));
        }
        #endregion
    }
}
