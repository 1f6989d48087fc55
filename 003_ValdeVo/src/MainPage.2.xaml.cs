using PeachPieClient;
using Plugin.Geolocator;
using Soteria;
using ValdeVo.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xam.Plugin.TabView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace ValdeVo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {

    

        public MainPage()
        {
            InitializeComponent();

            if (!CrossGeolocator.Current.IsGeolocationAvailable || !CrossGeolocator.Current.IsGeolocationEnabled)
            {
                lblLoc.IsVisible = true;
                ((Label)lblLoc.Content).Text = "Cannot run without Geolocation ";
                UpdateLocation.IsEnabled = false;
            }
            else
            {
               
                    SoteriaClient.MyLocations = new Xamarin.Forms.Maps.Map();
                    SoteriaClient.Geolocator = CrossGeolocator.Current;

                    CrossGeolocator.Current.DesiredAccuracy = 200;
                    CrossGeolocator.Current.AllowsBackgroundUpdates = false;
                    CrossGeolocator.Current.DesiredAccuracy = 200;
                    // new TimeSpan(100) is read as 100 ticks of 100 nanoseconds each, so this
                    // timeout is 10 microseconds, not 100 milliseconds or seconds.
                    CrossGeolocator.Current.PositionTimeout = new TimeSpan(100);

                    if (CrossGeolocator.Current.IsListening)
                        CrossGeolocator.Current.StopListeningAsync();

                if (PreferencesAPI.Settings.HasKey("LAST_CHECKPOINT_LOG"))
                {
                    DateTime.TryParse(PreferencesAPI.Settings.Get<string>("LAST_CHECKPOINT_LOG", ""), out DateTime dtDate);
                    {
                        // The saved checkpoint log only counts if it was written today. From an
                        // earlier day, the else branch drops all three LAST_CHECKPOINT keys
                        // together, so none of them outlives the others.
                        if (dtDate == DateTime.Now.Date)
                        {
                            // The log fetch runs off the UI thread so the constructor returns at
                            // once. Every control and map change below is marshalled back through
                            // Device.BeginInvokeOnMainThread.
                            Task.Factory.StartNew(async () =>
                            {
                                // The window runs from 00:00:00 to 23:59:59 of the current local
                                // day, e.g. "2000-01-31 00:00:00" to "2000-01-31 23:59:59",
                                // matching the same-day check above.
                                var Res = await SyncAPI.GetData("MemberAccess.php", "getLogs", "SupplierID=" + UserAPI.Supplier.ID + "&EtchID=" + UserAPI.User.ID + "&DateFrom=" + DateTime.Now.ToString("yyyy-MM-dd 00:00:00") + "&DateUntil=" + DateTime.Now.ToString("yyyy-MM-dd 23:59:59"));
                                // A null reply leaves the map and people list exactly as they
                                // were, with no message to the user.
                                if (Res == null)
                                {
                                   
                                    return;
                                }

                                var Logs = (Newtonsoft.Json.Linq.JObject)Res;

                                // Only RESPONSECODE "0" with a DATA array is treated as success.
                                // Any other code is ignored silently.
                                if (Logs != null && Logs["RESPONSECODE"]?.ToString() == "0" && Logs["DATA"] != null)
                                {
                                    var Data = ((Newtonsoft.Json.Linq.JArray)(Logs["DATA"]));

                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        foreach (var l in Data)
                                        {
                                            ListPins.ItemsSource = null;
                                            var People2 = new PeopleMap(l);
                                            // A person's first appearance is only added to
                                            // PeopleList (else branch). Pins and checkpoint alerts
                                            // start from the next matching log entry for the same
                                            // ID, and only while a last checkpoint ID is stored.
                                            if (SoteriaClient.PeopleList.Exists(p => p.ID == People2.ID) && PreferencesAPI.Settings.HasKey("LAST_CHECKPOINT_ID"))
                                            {
                                                try
                                                {
                                                    // Each person's ListPins is created on demand, so an
                                                    // entry may reach this point with it still null.
                                                    if (SoteriaClient.PeopleList.Where(p => p.ID == People2.ID).FirstOrDefault().ListPins == null)
                                                        SoteriaClient.PeopleList.Where(p => p.ID == People2.ID).FirstOrDefault().ListPins = new List<Pin>();
                                                }
                                                catch 
                                                {
                                                    SoteriaClient.PeopleList.Where(p => p.ID == People2.ID).FirstOrDefault().ListPins = new List<Pin>();
                                                }

                                                // The label shows the status only when it differs
                                                // from "IN", e.g. "Ann(OUT)". The mobile line is
                                                // left out when MOBILE is empty.
                                                var pin = new Pin
                                                {
                                                    Type = PinType.Place,
                                                    Position = new Position(Double.Parse(People2.LAT), Double.Parse(People2.LON)),
                                                    Label = (People2.STATUS != "IN") ? People2.NAME + "(" + People2.STATUS + ")" : People2.NAME,
                                                    Address = "SupplierID: " + People2.SUPPLIERID + (!string.IsNullOrEmpty(People2.MOBILE) ? "\r\nMobile: +" + People2.MOBILE : "") + "\r\nLAT:" + People2.LAT + " \r\nLON: " + People2.LON + "\r\nStatus:" + People2.STATUS,
                                                    MarkerId = People2.ID
                                                };

                                                try
                                                {
                                                    SoteriaClient.PeopleList.Where(p => p.ID == People2.ID).FirstOrDefault().ListPins.Add(pin);
                                                    foreach (var pin2 in SoteriaClient.PeopleList.Where(p => p.ID == People2.ID).FirstOrDefault().ListPins)
                                                    {
                                                        // A pin is added to the shared map only if none
                                                        // there already has this person's MarkerId at this
                                                        // exact position. This keeps repeated syncs from
                                                        // stacking identical pins.
                                                        if (!SoteriaClient.MyLocations.Pins.Any(p => Equals(p.MarkerId, People2.ID) && p.Position == new Position(Double.Parse(People2.LAT), Double.Parse(People2.LON))))
                                                            SoteriaClient.MyLocations.Pins.Add(pin2);
                                                    }
                                                }
                                                catch(Exception ex)
                                                {
                                                    // A parse or list failure here is only logged to
                                                    // debug output. The checkpoint step below still runs
                                                    // for this person.
                                                    System.Diagnostics.Debug.WriteLine("UpdateMapPeopleList " + ex);
                                                }

                                                if (PreferencesAPI.Settings.HasKey("LAST_CHECKPOINT_LABELS"))
                                                {
                                                    SoteriaClient.Checkpoints.Clear();
                                                    // The checkpoint list is rebuilt for every log entry
                                                    // from the JSON stored under LAST_CHECKPOINT_LABELS.
                                                    // It reflects the last saved labels, not a fresh
                                                    // server copy.
                                                    SoteriaClient.Checkpoints = (System.Collections.Generic.List<ZensatiaSoteriaAPI.Checkpoint>)Newtonsoft.Json.JsonConvert.DeserializeObject(PreferencesAPI.Settings.Get<string>("LAST_CHECKPOINT_LABELS", ""), (typeof(System.Collections.Generic.List<ZensatiaSoteriaAPI.Checkpoint>)));

                                                    // LAT and LON are parsed with the current culture,
                                                    // so a decimal comma locale reads "1.5" differently
                                                    // than "1,5".
                                                    var entrylat = Double.Parse(People2.LAT);
                                                    var entrylon = Double.Parse(People2.LON);

                                                    Device.BeginInvokeOnMainThread(async () =>
                                                    {
                                                        // Only checkpoints with STATUS "OPEN" can raise an
                                                        // arrival alert or get a circle drawn.
                                                        foreach (var Checkpoint in SoteriaClient.Checkpoints.Where(c=>c.STATUS=="OPEN"))
                                                        {

                                                            // The person is treated as a region of radius 0, so
                                                            // this asks whether the entry point falls inside the
                                                            // checkpoint's radius. Each matching checkpoint
                                                            // raises its own alert, awaited one after another.
                                                            if (GeolocatorAPI.DoRegionsOverlap(Double.Parse(Checkpoint.LAT), Double.Parse(Checkpoint.LON), Double.Parse(Checkpoint.RADIUS), entrylat, entrylon, 0))
                                                                await Application.Current.MainPage.DisplayAlert("Alert", People2.NAME + " arrived at " + Checkpoint.LABEL, "OK");

                                                            // A circle is drawn only for checkpoints that
                                                            // already have a map pin with the same label.
                                                            if (SoteriaClient.MyLocations.Pins.Any(p => p.Label == Checkpoint.LABEL))
                                                            {
                                                                var pos2 = new Position(Double.Parse(Checkpoint.LAT), Double.Parse(Checkpoint.LON));
                                                                var span = new Xamarin.Forms.Maps.MapSpan(pos2, Double.Parse(Checkpoint.RADIUS), Double.Parse(Checkpoint.RADIUS));

                                                                var circle = new Xamarin.Forms.Maps.Circle
                                                                {
                                                                    Center = span.Center,
                                                                    Radius = new Xamarin.Forms.Maps.Distance(283),
                                                                    StrokeColor = Color.LightYellow,
                                                                    StrokeWidth = 1,
                                                                    FillColor = Color.LightYellow,
                                                                    
                                                                };

                                                                // An existing circle with the same centre and colour
                                                                // is replaced rather than duplicated, so repeated
                                                                // syncs keep one circle per checkpoint.
                                                                if (SoteriaClient.MyLocations.MapElements.OfType<Xamarin.Forms.Maps.Circle>().Any(c=>c.Center == circle.Center && c.StrokeColor == circle.StrokeColor))
                                                                {
                                                                    var elem = SoteriaClient.MyLocations.MapElements.OfType<Xamarin.Forms.Maps.Circle>().Where(c => c.Center == circle.Center && c.StrokeColor == circle.StrokeColor).FirstOrDefault();

                                                                    SoteriaClient.MyLocations.MapElements.Remove(elem);

                                                                    SoteriaClient.MyLocations.MapElements.Add(circle);
                                                                }
                                                                else
                                                                    SoteriaClient.MyLocations.MapElements.Add(circle);
                                                            }
                                                        }
                                                    });

                                                    // Subscribers to "users loaded" get one message per
                                                    // processed person, and only when checkpoint labels
                                                    // are stored.
                                                    MessagingCenter.Send<PeopleMap>(People2, "users loaded");
                                                }
                                            }
                                            else
                                            {
                                                // New people are appended without pins. PeopleList
                                                // must already exist, or the entry is dropped.
                                                if (People2 != null && SoteriaClient.PeopleList != null) SoteriaClient.PeopleList.Add(People2);
                                            }
                                        }
                                    });
                                }
                            });
                        }
                        else
                        {
                            PreferencesAPI.Settings.Remove("LAST_CHECKPOINT_LOG");
                            PreferencesAPI.Settings.Remove("LAST_CHECKPOINT_ID");
                            PreferencesAPI.Settings.Remove("LAST_CHECKPOINT_LABELS");
                        }
                    }
                }

            }
        }

        /// <summary>
        /// The page is built in code. Controls assigned here (lblLoc, UpdateLocation, ListPins,
        /// PIN, DAYS and the panels) are read by the constructor and handlers, so this must run
        /// first.
        /// </summary>
        private void InitializeComponent()
        {
            var cleanButton = (Style)Application.Current.Resources["CleanButton"];
            var headerColor = Color.FromRgb(98, 136, 195);
            var mediumLabelSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            var largeLabelSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));

            Button KeyButton(string text, int row, int column, EventHandler clicked)
            {
                var button = new Button
                {
                    Text = text,
                    BackgroundColor = Color.White,
                    TextColor = Color.Black,
                    BorderColor = Color.Black,
                    FontSize = 28,
                    CornerRadius = 0
                };
                Grid.SetRow(button, row);
                Grid.SetColumn(button, column);
                button.Clicked += clicked;
                return button;
            }

            Title = "Soteria";

            // Details tab
            var welcomeLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = mediumLabelSize,
                Margin = new Thickness(0, 0, 0, -5),
                TextColor = headerColor,
                Text = "Welcome to Soteria",
                VerticalTextAlignment = TextAlignment.Center
            };

            var userLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = mediumLabelSize,
                TextColor = headerColor,
                VerticalTextAlignment = TextAlignment.Center
            };
            userLabel.SetBinding(Label.TextProperty, "UserText");

            var welcomeFrame = new Frame
            {
                Margin = new Thickness(3),
                HasShadow = true,
                Content = new StackLayout { Children = { welcomeLabel, userLabel } }
            };

            lblLoc = new Frame
            {
                Margin = new Thickness(3),
                HasShadow = true,
                IsVisible = false,
                Content = new Label
                {
                    Text = "Please update location",
                    TextColor = Color.Red,
                    FontSize = largeLabelSize,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            };

            UpdateLocation = new Button { BackgroundColor = Color.DeepSkyBlue, Text = "Update Location", Style = cleanButton };
            GateQr = new Button { IsVisible = false, BackgroundColor = Color.DeepSkyBlue, Text = "Access by QR Code", Style = cleanButton };
            BntVerify = new Button { IsVisible = false, BackgroundColor = Color.DeepSkyBlue, Text = "Verify QR Access", Style = cleanButton };
            Logout = new Button { BackgroundColor = Color.DeepSkyBlue, Text = "Log Out", Style = cleanButton };

            var actionsFrame = new Frame
            {
                Margin = new Thickness(3),
                HasShadow = true,
                Content = new StackLayout { Children = { UpdateLocation, GateQr, BntVerify, Logout } }
            };

            ImgLogo = new Image
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFill
            };

            var logoFrame = new Frame
            {
                Margin = new Thickness(3),
                HasShadow = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = ImgLogo
            };

            var detailsTab = new TabItem
            {
                HeaderText = "DETAILS",
                Content = new StackLayout
                {
                    Padding = new Thickness(5),
                    BackgroundColor = Color.LightGray,
                    Spacing = 1,
                    Children = { welcomeFrame, lblLoc, actionsFrame, logoFrame }
                }
            };

            // Pins tab
            Generate = new Button { BackgroundColor = Color.DeepSkyBlue, Text = "GENERATE PIN", Style = cleanButton };

            var generateFrame = new Frame
            {
                Margin = new Thickness(3),
                HasShadow = true,
                Content = new StackLayout { Children = { Generate } }
            };

            var shareFrame = new Frame
            {
                Margin = new Thickness(3),
                HasShadow = true,
                Content = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = "Click on a pin to share",
                    FontSize = largeLabelSize,
                    TextColor = Color.Black
                }
            };

            ListPins = new ListView
            {
                BackgroundColor = Color.WhiteSmoke,
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };

            var pinsFrame = new Frame
            {
                Margin = new Thickness(3),
                Padding = new Thickness(1),
                HasShadow = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = ListPins
            };

            var pinsTab = new TabItem
            {
                HeaderText = "PINS",
                Content = new StackLayout
                {
                    Padding = new Thickness(5),
                    BackgroundColor = Color.LightGray,
                    Spacing = 1,
                    Children = { generateFrame, shareFrame, pinsFrame }
                }
            };

            var tabView = new TabViewControl
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            tabView.ItemSource.Add(detailsTab);
            tabView.ItemSource.Add(pinsTab);

            var tabPanel = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { tabView }
            };

            // Quick PIN panel
            var quickGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 1,
                ColumnSpacing = 1
            };
            for (int i = 0; i < 6; i++)
                quickGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.2, GridUnitType.Star) });
            quickGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            quickGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            quickGrid.Children.Add(KeyButton("1", 0, 0, OnSelectNumber));
            quickGrid.Children.Add(KeyButton("2", 0, 1, OnSelectNumber));
            quickGrid.Children.Add(KeyButton("3", 1, 0, OnSelectNumber));
            quickGrid.Children.Add(KeyButton("4", 1, 1, OnSelectNumber));
            quickGrid.Children.Add(KeyButton("5", 2, 0, OnSelectNumber));

            BntMultiDays = KeyButton("1 Entry 5 Days", 3, 0, BntMultiDays_Clicked);
            Grid.SetColumnSpan(BntMultiDays, 2);
            quickGrid.Children.Add(BntMultiDays);

            BtnDoubleMultiDays = KeyButton("2 Entries 5 Days", 4, 0, BtnDoubleMultiDays_Clicked);
            Grid.SetColumnSpan(BtnDoubleMultiDays, 2);
            quickGrid.Children.Add(BtnDoubleMultiDays);

            BtnExitOnly = KeyButton("Exit Only", 5, 0, BtnExitOnly_Clicked);
            BtnExitOnly.IsVisible = false;
            Grid.SetColumnSpan(BtnExitOnly, 2);
            quickGrid.Children.Add(BtnExitOnly);

            BtnCancel = new Button { BackgroundColor = Color.DeepSkyBlue, Text = "Cancel", Style = cleanButton };
            BtnCancel.Clicked += BtnCancel_Clicked;

            PnlNewPin = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.DeepSkyBlue,
                Children =
                {
                    new Frame
                    {
                        Margin = new Thickness(3),
                        HasShadow = true,
                        BackgroundColor = Color.LightGray,
                        Content = new Label
                        {
                            HorizontalTextAlignment = TextAlignment.Center,
                            Text = "How many Entries ?",
                            FontSize = largeLabelSize,
                            TextColor = Color.Black
                        }
                    },
                    new Frame
                    {
                        Margin = new Thickness(3),
                        HasShadow = true,
                        BackgroundColor = Color.LightGray,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Content = new ScrollView
                        {
                            Orientation = ScrollOrientation.Vertical,
                            Content = new StackLayout { Children = { quickGrid, BtnCancel } }
                        }
                    }
                }
            };

            // Advanced PIN panel
            PIN = new Entry
            {
                Text = "1",
                IsReadOnly = true,
                BackgroundColor = Color.White,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            DAYS = new Entry
            {
                Text = "1",
                IsReadOnly = true,
                BackgroundColor = Color.White,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            BtnExitOnly2 = new Button { Text = "Exit Pin Only" };
            BtnExitOnly2.Clicked += BtnExitOnly_Clicked;

            BtnGenerate2 = new Button { Text = "Generate", Style = cleanButton };
            BtnGenerate2.Clicked += BtnGenerateAdv_Clicked;

            BtnCancel2 = new Button { BackgroundColor = Color.Gray, Text = "Cancel", Style = cleanButton };
            BtnCancel2.Clicked += BtnCancel_Clicked;

            PnlNewPin2 = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.DeepSkyBlue,
                Children =
                {
                    new Frame
                    {
                        Margin = new Thickness(3),
                        HasShadow = true,
                        BackgroundColor = Color.LightGray,
                        Content = new ScrollView
                        {
                            Orientation = ScrollOrientation.Vertical,
                            Content = new StackLayout
                            {
                                Children =
                                {
                                    new Label
                                    {
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        Text = "How many Entries ?",
                                        FontSize = largeLabelSize,
                                        TextColor = Color.Black
                                    },
                                    new StackLayout
                                    {
                                        Spacing = 0,
                                        Orientation = StackOrientation.Horizontal,
                                        Children = { KeyButton("-", 0, 0, Decrease), PIN, KeyButton("+", 0, 1, Increase) }
                                    },
                                    new Label
                                    {
                                        HorizontalTextAlignment = TextAlignment.Center,
                                        Text = "How many Days ?",
                                        FontSize = largeLabelSize,
                                        TextColor = Color.Black
                                    },
                                    new StackLayout
                                    {
                                        Spacing = 0,
                                        Orientation = StackOrientation.Horizontal,
                                        Children = { KeyButton("-", 0, 0, DecreaseDay), DAYS, KeyButton("+", 0, 1, IncreaseDay) }
                                    },
                                    BtnExitOnly2,
                                    BtnGenerate2,
                                    BtnCancel2
                                }
                            }
                        }
                    }
                }
            };

            var relativeLayout = new RelativeLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            relativeLayout.Children.Add(tabPanel,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            relativeLayout.Children.Add(PnlNewPin,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            relativeLayout.Children.Add(PnlNewPin2,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = new StackLayout { Children = { relativeLayout } };
        }

        public void OnDetail(object sender, EventArgs e)
        {
            // The sender must be a Button whose BindingContext is a Map Pin. Any other sender
            // throws on the cast.
            MessagingCenter.Send<Xamarin.Forms.Maps.Pin>((Xamarin.Forms.Maps.Pin)((Xamarin.Forms.Button)sender).BindingContext, "open pin details");
        }


        public async void OpenVerify(object sender, EventArgs e)
        {
            // The scanner opens modally, so the user must dismiss it to return here.
            await Navigation.PushModalAsync(new ScannerPage());
        }
    }
}
