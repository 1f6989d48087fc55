/*
 * Lists the logged-in tenant's estate issues, reloading them from the API whenever the page
 * appears. OnAppearing starts the list's refresh, whose handler fetches issues, refills the bound
 * collection and ends the refresh.
 */
using System.Collections.ObjectModel;
using ValdeVo.Bll;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Threading.Tasks;

namespace ValdeVo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReportEstateIssuesPage : ContentPage
	{
		public ObservableCollection<EstateIssue> Issues = new ObservableCollection<EstateIssue>();

		public ReportEstateIssuesPage()
		{
			InitializeComponent();
			// Binding the collection once lets later Clear and Add calls update the list without
			// resetting ItemsSource.
			ListIssues.ItemsSource = Issues;
		}

		async void tbiIssue_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new NewIssuePage());
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			ListIssues.BeginRefresh();
		}

		async void ListIssues_Refreshing(object sender, EventArgs e)
		{
			using (var api = new TennantApi())
			{
				try
				{
					var results = await api.GetEstateIssues(TennantApplication.LoggedInUser);

					// Cleared only after a successful fetch, so a failed call leaves the previous
					// issues on screen.
					Issues.Clear();

					results.ForEach(Issues.Add);
				}
				catch (Exception)
				{
					await DisplayAlert("Error", "Could not load the estate issues, please try again", "Ok");
				}
			}

			//give it 300ms before marking the refresh as finished.
			//if the http call is too fast, the animation looks buggy
			await Task.Delay(300);

			ListIssues.EndRefresh();
		}
	}
}
