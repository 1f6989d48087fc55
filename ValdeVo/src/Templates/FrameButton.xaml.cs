using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrameButton : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(FrameButton), default(string));

        public static readonly BindableProperty SubTitleProperty =
            BindableProperty.Create(nameof(SubTitle), typeof(string), typeof(FrameButton), default(string));

        /// <summary>
        /// File name of an embedded image under ValdeVo.Resources, drawn by SvgImage.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(FrameButton), default(string));

        public event EventHandler Clicked;

        public FrameButton()
        {
            InitializeComponent();
            // The inner views bind to this control's own properties.
            BindingContext = this;
        }

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public string SubTitle { get { return (string)GetValue(SubTitleProperty); } set { SetValue(SubTitleProperty, value); } }

        public string Source { get { return (string)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }

        /// <summary>
        /// Fades the frame, raises Clicked, then fades it back, like the other templates.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            await frame.FadeTo(0.5, 250);
            Clicked?.Invoke(this, e);
            await frame.FadeTo(1, 250);
        }
    }
}
