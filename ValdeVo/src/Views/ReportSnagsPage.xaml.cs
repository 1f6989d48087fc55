/*
 * Shows the logged-in user's snags in a list that reloads each time the page appears, and opens a
 * page for a new snag from a toolbar item. OnAppearing starts the list's refresh, whose Refreshing
 * handler fetches snags through TennantApi, replaces the bound collection's contents and stops the
 * indicator. Selected rows are cleared at once, so the list stays a display only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ValdeVo.Bll;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportSnagsPage : ContentPage
    {
        /// <summary>
        /// Bound as ItemsSource once in the constructor, so a refresh must change this instance's
        /// contents rather than assign a new collection.
        /// </summary>
        public ObservableCollection<TennantSnag> Snags = new ObservableCollection<TennantSnag>();

        public ReportSnagsPage()
        {
            InitializeComponent();
            ListSnags.ItemsSource = Snags;
        }

        async void tbiSnag_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new NewSnagPage());
        }


        protected override void OnAppearing() {
            base.OnAppearing();
            // BeginRefresh raises ListSnags_Refreshing, so coming back to the page, for example
            // from NewSnagPage, reloads the list.
            ListSnags.BeginRefresh();
        }

        async void ListSnags_Refreshing(object sender, EventArgs e)
        {
            using (TennantApi api = new TennantApi()) {
                try {
                    List<TennantSnag> snags = await api.GetSnags(TennantApplication.LoggedInUser);
                    // Clear only after the fetch succeeds; if GetSnags throws, the user is told
                    // and the previously shown snags stay.
                    Snags.Clear();
                    snags.ForEach(Snags.Add);
                }
                catch (Exception) {
                    await DisplayAlert("Error", "Could not load your snags, please try again", "Ok");
                }
            }
            // Reached after a successful load and after a handled failure alike, so the indicator
            // is ended either way after a 300 ms pause.
            await Task.Delay(300);
            ListSnags.EndRefresh();
        }

        void ListSnags_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null raises this handler again with null, and this check
            // keeps that second call from doing anything.
            if (e.SelectedItem != null) { 
                ListSnags.SelectedItem = null;
            }
        }
    }
}
