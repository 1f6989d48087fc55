/*
 * A popup page whose layout comes from compiled XAML; one constructor also shows a caller-given
 * title in a label.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ValdeVo.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyPopup : PopupPage
    {
        public BusyPopup()
        {
            InitializeComponent();
        }

        public BusyPopup(string title)
        {
            InitializeComponent();

            // InitializeComponent must run first, since it creates the label set here.
            lblTitle.Text = title;
        }
    }
}
