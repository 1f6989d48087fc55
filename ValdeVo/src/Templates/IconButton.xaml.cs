/*
 * Exposes Text and Source as two-way bindable properties and raises Clicked from a tap with a fade
 * animation. The control is its own binding context, so its XAML binds directly to these
 * properties. A tap dims the tapped Frame, raises Clicked, then restores full opacity.
 */
using ValdeVo.Controls;
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class IconButton : ContentView
    {
        /// <summary>
        /// Registered under the name "Text", so the XAML binding {Binding Text} and
        /// the Text property resolve to this entry.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(propertyName: "Text",
                                                            returnType: typeof(string),
                                                            declaringType: typeof(IconButton),
                                                            defaultValue: default(string),
                                                            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Same shape as TextProperty: a null default and two-way binding unless a binding
        /// overrides it.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(propertyName: "Source",
                                                            returnType: typeof(string),
                                                            declaringType: typeof(IconButton),
                                                            defaultValue: default(string),
                                                            defaultBindingMode: BindingMode.TwoWay);
        
        public event EventHandler Clicked;

        public IconButton()
        {
            InitializeComponent();
            // Without this, bindings in the XAML would resolve against the inherited page context
            // instead of Text and Source.
            BindingContext = this;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The cast requires the gesture recognizer to sit on a Frame; any other sender throws
            // InvalidCastException.
            var frame = (Frame)sender;
            await frame.FadeTo(0.5, 250);
            // Clicked fires only after the 250 ms fade to half opacity completes, and before the
            // fade back.
            Clicked?.Invoke(this, e);

            await frame.FadeTo(1, 250);


        }
    }
}
