/*
 * Builds one view model per page, makes it the page's binding context after the XAML loads, and
 * passes each page appearance on to the view model.
 */
using ValdeVo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationsPage : ContentPage
	{
        NoticationsViewModel _viewModel;

        public NotificationsPage()
		{
            _viewModel = new NoticationsViewModel();

            InitializeComponent ();
            BindingContext = _viewModel;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs after the base handler on every appearance, not just the first.
            _viewModel.OnAppearing();
        }  
    }
}
