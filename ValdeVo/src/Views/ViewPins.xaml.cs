/*
 * Shows the logged-in user's pins as a list grouped by pin value, and opens detail and generation
 * pages. Each time the page appears it starts a list refresh, and the Refreshing handler fetches
 * pins through the API, groups them and refills the bound collection. Request and connection
 * errors are shown in an alert, while cancellation is ignored.
 */
using Newtonsoft.Json;
using PeachWebApi;
using ValdeVo.Bll;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPins : ContentPage
    {
        /// <summary>
        /// Set as the list's item source once in the constructor, so clearing and adding items
        /// updates the list on screen.
        /// </summary>
        public ObservableCollection<PinDates> Pins = new ObservableCollection<PinDates>();
        public ViewPins()
        {
            InitializeComponent();
            ListPins.ItemsSource = Pins;
        }

        private async void ListPins_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var selected = e.SelectedItem;
            if (selected == null)
                return;

            var pin = (PinDates)selected;

            // Clearing the selection lets the same entry be tapped again; it raises this event
            // again with null, which the check above ignores.
            ListPins.SelectedItem = null;

            await Navigation.PushAsync(new ViewPin(pin));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Starting a refresh raises the Refreshing event, so the pins are reloaded on every
            // appearance.
            ListPins.BeginRefresh();

            BindingContext = TennantApplication.LoggedInUser;
        }

        private async void ListPins_Refreshing(object sender, EventArgs e)
        {
            using (var api = new TennantApi())
            {
                try
                {
                    var user = TennantApplication.LoggedInUser;

                    var pins = await api.GetPinsV2(user);

                    pins.Reverse();

                    // Clearing happens only after the fetch succeeds, so a failed request keeps
                    // the previous entries.
                    Pins.Clear();

                    // Each distinct Value becomes one entry: pins with values A, A and B give two
                    // entries, one holding two pins.
                    foreach (var group in pins.GroupBy(x => x.Value))
                    {
                        var dates = new PinDates(group.Key, group.ToList());
                        Pins.Add(dates);
                    }
                    
                }
                catch (TaskCanceledException)
                {
                    //Ignore
                }
                catch (HttpRequestException ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
                catch (ConnectionException ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }

                await Task.Delay(200);

                // This is reached after cancellation or the handled errors as well, so the refresh
                // indicator stops.
                ListPins.EndRefresh();
            }
        }

        private async void Generate_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new GeneratePin());
        }
    }
}
