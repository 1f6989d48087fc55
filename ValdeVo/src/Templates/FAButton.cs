using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FAButton : ContentView
    {
        public FAButton()
        {
            InitializeComponent();
            // Points the XAML bindings {Binding Text} and {Binding Source} at this control's own
            // properties. This replaces any inherited context, so a host binding on this control
            // resolves against the control, not the page.
            BindingContext = this;
        }
        
        /// <summary>
        /// Backing BindableProperty for the <see cref="Text"/> property.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(FAButton), default(string), BindingMode.OneWay);

        /// <summary>
        /// Backing BindableProperty for the <see cref="Source"/> property.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create("Source", typeof(string), typeof(FAButton), default(string), BindingMode.OneWay);

        /// <summary>
        /// Public value of the text showed in the button
        /// </summary>
        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        /// <summary>
        /// Public value of the font awesome used into the button
        /// </summary>
        public string Source { get { return (string)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }

        /// <summary>
        /// Click event from the button (public usage)
        /// </summary>
        public event EventHandler Clicked;

        /// <summary>
        /// Fade button as on clicked event before trigger the click function
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The sender is the Frame because the tap recognizer is attached to it in the XAML;
            // moving the recognizer breaks this cast.
            var frame = (Frame)sender;
            await frame.FadeTo(0.5, 250);
            // Runs only after the 250 ms fade to half opacity; if a handler throws, the opacity is
            // not restored.
            Clicked?.Invoke(this, e);
            await frame.FadeTo(1, 250);
        }
    }
}
