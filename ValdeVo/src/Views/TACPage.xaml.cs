/*
 * Content page that shows a fixed web page in its Web view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ValdeVo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TACPage : ContentPage
    {
        public TACPage()
        {
            InitializeComponent();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The address is set each time the page appears, not once in the constructor.
            Web.Source = "https://login.tenant-portal.example/privacy.html";
        }
    }
}
