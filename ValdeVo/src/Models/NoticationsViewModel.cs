/*
 * Loads the signed-in tenant's notifications from the API into an observable list for display.
 * LoadItemsCommand clears the list, fetches the notifications for TennantApplication.LoggedInUser
 * and adds them one by one, turning IsBusy on and off around the call. Any failure shows an error
 * alert and leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ValdeVo.Bll;
using Xamarin.Forms;

namespace ValdeVo.Models
{
    public class NoticationsViewModel : BaseViewModel
    {
        /// <summary>
        /// Keeps the most recently fetched list; Items is the collection the view binds to.
        /// </summary>
        private List<TennantNotification> items;
        public ObservableCollection<TennantNotification> Items { get; set; }

        public Command LoadItemsCommand { get; }

        public NoticationsViewModel()
        {
            Title = "Notifications";
            items = new List<TennantNotification>();
            Items = new ObservableCollection<TennantNotification>();

            // The lambda awaits the load, so errors are handled inside ExecuteLoadItemsCommand and
            // not in the command.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }

        async Task ExecuteLoadItemsCommand()
        {
            IsBusy = true;

            try
            {
                // Cleared before fetching, so a failed load leaves no stale items on screen.
                Items.Clear();
                var user = TennantApplication.LoggedInUser;
                // A null user or a failed request throws here, and a null result throws in the
                // loop below; all of these lead to the alert.
                items = await Api.GetNotifications(user);
                foreach (var item in items)
                {
                    // Adding items one at a time raises one collection change per notification.
                    Items.Add(item);
                }
            }
            catch (Exception)
            {
                // Shown on whatever page is the application's main page when the load fails.
                await Application.Current.MainPage.DisplayAlert("Error", "Could not load your notifications, please try again", "Ok");
            }
            finally
            {
                // Runs on success and on failure, so the busy indicator never stays on after a
                // load.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Only sets IsBusy to true; the notifications are loaded by LoadItemsCommand, whose
        /// finally turns IsBusy off again.
        /// </summary>
        public void OnAppearing()
        {
            IsBusy = true;
        }
    }
}
