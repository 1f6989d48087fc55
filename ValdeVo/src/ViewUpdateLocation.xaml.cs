using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Maps;
using ValdeVo.Bll;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace ValdeVo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewUpdateLocation : ContentPage
	{
		private Map map;
		private Plugin.Geolocator.Abstractions.Position position;

		public ViewUpdateLocation()
		{
			InitializeComponent();

			//toolbar item 
			this.ToolbarItems.Add(new ToolbarItem()
			{
				Text = "Save",
				Command = new Command(async () =>
								{
									try
									{
										// Reads the cached fix, so Save returns at once when there
										// is one, else waits up to five seconds for a fresh fix; if
										// that fails, the catch below tells the user and leaves the
										// page open.
										position = await CrossGeolocator.Current.GetLastKnownLocationAsync() ?? await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(5));
										// Fixing "." as the separator keeps the link parseable
										// under cultures that format decimals with a comma; e.g.
										// 47.5 and 19.04 give ".../place/47.5,19.04" rather than
										// "47,5,19,04".
										System.Globalization.NumberFormatInfo numberFormat = new System.Globalization.NumberFormatInfo() { NumberDecimalSeparator = "." };
                                        TennantApplication.LongLatUrl = "https://www.google.com/maps/place/" + position.Latitude.ToString(numberFormat)+ "," + position.Longitude.ToString(numberFormat);
										await DisplayAlert("Success", "Location Updated", "Ok");
										await Navigation.PopAsync();
									}
									catch (Exception)
									{
										await DisplayAlert("Error", "Your location could not be found, please try again", "Ok");
									}

								})
			});

			map = new Map()
			{
				IsShowingUser = true,
				HeightRequest = 100,
				WidthRequest = 960,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			ContentLayout.Children.Add(map);
		}

		protected override async void OnAppearing()
		{
			// Subscribed while the page shows and removed when it goes, so a closed page is not
			// kept alive by the shared geolocator.
			CrossGeolocator.Current.PositionChanged += Current_PositionChanged;
			try
			{
				// Updates arrive at most every second and only after ten metres of movement.
				await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(1), 10, true);
				// Centres on the cached fix first so the map shows something before the slower
				// fresh fix below, which waits up to five seconds.
				position = await CrossGeolocator.Current.GetLastKnownLocationAsync();
				if (position != null)
					map.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude), Distance.FromMeters(100)));
				position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(5));
				map.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude), Distance.FromMeters(100)));
			}
			catch (Exception)
			{
			}
			base.OnAppearing();
		}

		protected override async void OnDisappearing()
		{
			CrossGeolocator.Current.PositionChanged -= Current_PositionChanged;
			try
			{
				await CrossGeolocator.Current.StopListeningAsync();
			}
			catch (Exception)
			{ }
			base.OnDisappearing();
		}

		private void Current_PositionChanged(object sender, PositionEventArgs e)
		{
			position = e.Position;
			map.MoveToRegion(MapSpan.FromCenterAndRadius(new Xamarin.Forms.Maps.Position(e.Position.Latitude, e.Position.Longitude), Distance.FromMeters(100)));
		}
	}
}
