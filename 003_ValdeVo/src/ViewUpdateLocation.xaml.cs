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
										// Reads the cached fix instead of waiting for a new one,
										// so Save returns at once; if it throws, the catch below
										// leaves the page open with no alert.
										position = await CrossGeolocator.Current.GetLastKnownLocationAsync();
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
									{}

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

			// Subscribed once per page instance and never removed, while listening starts and
			// stops with each appearance.
			CrossGeolocator.Current.PositionChanged += Current_PositionChanged;
		}

		protected override async void OnAppearing()
		{
			try
			{
				// Updates arrive at most every second and only after ten metres of movement.
				await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(1), 10, true);
				// Centres on the cached fix first so the map shows something before the slower
				// fresh fix below, which waits up to five seconds.
				position = await CrossGeolocator.Current.GetLastKnownLocationAsync();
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
