/*
 * Xamarin.Forms page code-behind whose constructor only builds its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpScreen : ContentPage {
        public HelpScreen()  {
            InitializeComponent();
        }
    }
}
