/*
 * A tappable view with text, subtext and image source held as bindable properties, with the
 * control set as its own binding context. A tap on its frame fades it to half opacity, raises
 * Clicked with this control as sender, then fades it back; Tag carries a value the handler reads
 * to tell buttons apart.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconMultiButton : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(IconMultiButton), default(string));

        public static readonly BindableProperty SubTextProperty =
            BindableProperty.Create(nameof(SubText), typeof(string), typeof(IconMultiButton), default(string));

        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(IconMultiButton), default(string));

        public event EventHandler Clicked;

        public IconMultiButton()
        {
            InitializeComponent();
            BindingContext = this;
        }

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }

        public string SubText { get { return (string)GetValue(SubTextProperty); } set { SetValue(SubTextProperty, value); } }

        public string Source { get { return (string)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }

        /// <summary>
        /// A value the page reads back from the tapped button, such as the emergency type.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Handler for the frame's tap gesture; the sender must be a Frame, or the cast throws.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            await frame.FadeTo(0.5, 250);
            // Raised between the fades, so listeners run after the first 250 ms fade and the fade
            // back starts once they return; being async void, this method passes no exception back
            // to the caller.
            Clicked?.Invoke(this, e);
            await frame.FadeTo(1, 250);
        }
    }
}
