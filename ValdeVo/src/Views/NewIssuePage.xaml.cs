/*
 * Fills a new estate issue with the logged-in tenant's company, ID and time, binds the form to it,
 * and on button press submits it, shows a reference and leaves the page.
 */
using System;
using ValdeVo.Bll;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValdeVo.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NewIssuePage : ContentPage {
		private EstateIssue issue = new EstateIssue();
		
		public NewIssuePage() {
			this.InitializeComponent();
			Tennant user = TennantApplication.LoggedInUser;
			issue.CompanyID = user.CompanyID;
			issue.TennantID = user.ID;
			issue.DateReported = DateTime.Now;
			this.BindingContext = issue;
		}
		
		private async void Button_Clicked(object sender, EventArgs e) {
			try {
				using (TennantApi api = new TennantApi()) {
					// On failure the issue keeps the typed text, so the tenant can resubmit.
					issue = await api.ReportEstateIssue(issue);
					// The title joins EI, today's yyMM and the returned ID padded to five digits;
					// ID 42 ends in 00042.
					await DisplayAlert(string.Format("EI{0:yyMM}{1:00000}", DateTime.Today, issue.ID), "Thank you for reporting", "Ok");
					await Navigation.PopAsync();
				}
			} catch (Exception) {
				await DisplayAlert("Failed", "Could not log your request, please try again", "Ok");
			}
		}
	}
}
