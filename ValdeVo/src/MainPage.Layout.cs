/*
 * Builds the main page in code: a details tab and a pins tab, plus two hidden PIN panels layered
 * over them in a page-sized RelativeLayout.
 */
using System;
using Xam.Plugin.TabView;
using Xamarin.Forms;

namespace ValdeVo
{
    public partial class MainPage : ContentPage
    {
        private Frame lblLoc;
        private Button UpdateLocation, GateQr, BtnVerify, Logout, Generate;
        private Image ImgLogo;
        private ListView ListPins;
        private Button BtnMultiDays, BtnDoubleMultiDays, BtnExitOnly, BtnCancel;
        private StackLayout PnlNewPin, PnlNewPin2;
        /// <summary>
        /// These entries are read-only and start at "1"; the -/+ buttons beside each one change
        /// them.
        /// </summary>
        private Entry PIN, DAYS;
        private Button BtnExitOnly2, BtnGenerate2, BtnCancel2;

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
            BtnVerify = new Button { IsVisible = false, BackgroundColor = Color.DeepSkyBlue, Text = "Verify QR Access", Style = cleanButton };
            Logout = new Button { BackgroundColor = Color.DeepSkyBlue, Text = "Log Out", Style = cleanButton };

            var actionsFrame = new Frame
            {
                Margin = new Thickness(3),
                HasShadow = true,
                Content = new StackLayout { Children = { UpdateLocation, GateQr, BtnVerify, Logout } }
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
                ItemTemplate = CreateOptionTemplate()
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

            BtnMultiDays = KeyButton("1 Entry 5 Days", 3, 0, BtnMultiDays_Clicked);
            Grid.SetColumnSpan(BtnMultiDays, 2);
            quickGrid.Children.Add(BtnMultiDays);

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
    }
}
