// Stand-in for Xam.Plugins.Forms.ButtonCircle: a round button that shows an icon by name.
using Xamarin.Forms;

namespace ButtonCircle.FormsPlugin.Abstractions
{
    public enum IconFont
    {
        Material,
        FontAwesome
    }

    public class CircleButton : Button
    {
        public IconFont FontIcon { get; set; }
        public string Icon { get; set; }
        public int BorderThickness { get; set; }
    }
}
