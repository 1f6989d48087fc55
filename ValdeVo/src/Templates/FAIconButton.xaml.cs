/*
 * A reusable tappable view with three string bindable properties and a Clicked event; a tap dims
 * the frame, raises Clicked, then restores its opacity.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAIconButton : ContentView
    {
        public event EventHandler Clicked;
        public FAIconButton()
        {
            InitializeComponent();
            // Setting the context to the control itself makes bindings in its own XAML resolve
            // against Text, Source and Icon, replacing any inherited context.
            BindingContext = this;
        }
        /// <summary>
        /// Default is null and binding mode defaults to TwoWay, so a bound source is updated when
        /// the control's value changes.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            "Text", typeof(string), typeof(FAIconButton), null, Xamarin.Forms.BindingMode.TwoWay
        );
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(
            "Source", typeof(string), typeof(FAIconButton), null, Xamarin.Forms.BindingMode.TwoWay
            );
        public static readonly BindableProperty IconProperty = BindableProperty.Create(
            "Icon", typeof(string), typeof(FAIconButton), null, Xamarin.Forms.BindingMode.TwoWay
        );
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }

            set
            {
                SetValue(TextProperty, value);
            }

        }
        public string Source
        {
            get
            {
                return (string)GetValue(SourceProperty);
            }

            set
            {
                SetValue(SourceProperty, value);
            }

        }
        public string Icon
        {
            get
            {
                return (string)GetValue(IconProperty);
            }

            set
            {
                SetValue(IconProperty, value);
            }

        }
        /// <summary>
        /// Clicked fires only after the 250 ms fade to half opacity completes; the fade back starts
        /// once synchronous subscribers return, and the sender must be a Frame for the cast.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            await frame.FadeTo(.5, 250);
            Clicked?.Invoke(this, e);
            await frame.FadeTo(1, 250);

        }
    }
}
