/*
 * Lets the logged-in tenant choose how many entries and days a pin covers, shows the resulting
 * validity in lblValidText, and requests the pin from TennantApi. Each step handler changes the
 * PIN or DAYS label and then calls SetSampleText, so the preview stays in step. Generate shows a
 * busy modal, sends the request, removes the modal before any alert, and closes the page on
 * success, reusing the preview text.
 */
using ValdeVo.Popups;
using ValdeVo.Bll;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PeachWebApi;

namespace ValdeVo
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GeneratePin : ContentPage
	{
		public GeneratePin()
		{
			// SetSampleText reads the PIN and DAYS labels, so it must run after
			// InitializeComponent creates them.
			InitializeComponent();
			SetSampleText();

		}

		private void Increase(object sender, EventArgs e)
		{
			var tenant = TennantApplication.LoggedInUser;
			// A zero limit is treated as five and written back to the logged-in user, so with PIN
			// at 5 a press leaves it at 5.
			if (tenant.Pins == 0)
			{
				tenant.Pins = 5;
			}
			PIN.Text = Math.Min(Convert.ToInt32(PIN.Text) + 1, tenant.Pins).ToString();
			SetSampleText();
		}

		private void Decrease(object sender, EventArgs e)
		{
			// Never goes below one, so pressing at 1 keeps 1.
			PIN.Text = Math.Max(Convert.ToInt32(PIN.Text) - 1, 1).ToString();
			SetSampleText();
		}

		private void IncreaseDay(object sender, EventArgs e)
		{
			var tenant = TennantApplication.LoggedInUser;
			if (tenant.Days == 0)
			{
				tenant.Days = 5;
			}
			DAYS.Text = Math.Min(Convert.ToInt32(DAYS.Text) + 1, tenant.Days).ToString();
			SetSampleText();
		}

		private void DecreaseDay(object sender, EventArgs e)
		{
			DAYS.Text = Math.Max(Convert.ToInt32(DAYS.Text) - 1, 1).ToString();
			SetSampleText();
		}

		private void BtnGenerateAdv_Clicked(object sender, EventArgs e)
		{
			Generate(Convert.ToInt32(DAYS.Text), Convert.ToInt32(PIN.Text));
		}

		void SetSampleText()
		{
			var days = Convert.ToInt32(DAYS.Text);
			var qty = Convert.ToInt32(PIN.Text);

			string text = "";

			if (days == 1)
			{
				text = "Pin is valid today only";
			}
			else
			{
				// Uses midnight of the day that many days ahead, e.g. days 3 shows that date at
				// 00:00.
				text = string.Format("Pin is valid untill {0:yyyy-MM-dd HH:mm}", DateTime.Now.AddDays(days).Date);
			}
			if (qty == 1)
			{
				text += " for 1 entry and exit";
			}
			else
			{
				text += string.Format(" for {0} entries and exit", qty);
			}
			if (days > 1)
			{
				text += " per day";
			}
			lblValidText.Text = text;
		}

		
		async void Generate(int days,int quantity,bool exit=false)
		{
			using (var api = new TennantApi())
			{
				try
				{
					var user = TennantApplication.LoggedInUser;
					// The popup is modal, so each handled failure below pops it before alerting.
					await Navigation.PushModalAsync(new BusyPopup("Generating a pin, please wait"));
					await api.GetPin(new GetPinModel
					{
						CompanyID = user.CompanyID,
						TennantID = user.ID,
						Date = DateTime.Now,
						Days = days,
						Type = exit?"Exit Only":"Vehicle",
						Quantity=quantity,
					});
					await Navigation.PopModalAsync();
					await DisplayAlert("Success", lblValidText.Text, "Ok");
					await Navigation.PopAsync();
				
				}
				catch (TaskCanceledException)
				{
					// A cancelled request closes the popup without a message.
					await Navigation.PopModalAsync();
				}
				catch (HttpRequestException ex)
				{
					await Navigation.PopModalAsync();
					await DisplayAlert("Error", ex.Message, "Ok");
				}
				catch (ConnectionException ex)
				{
					await Navigation.PopModalAsync();
					await DisplayAlert("Error", ex.Message, "Ok");
				}
			}
		}

		private void BtnExitOnly2_Clicked(object sender, EventArgs e)
		{
			// Exit-only pins cover one entry for one day and are sent with type Exit Only.
			Generate(1, 1,true);
		}

		private async void BtnCancel2_Clicked(object sender, EventArgs e)
		{
			await Navigation.PopAsync();
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			await App.RefreshAccount();
			try
			{
				// Like MainPage, the exit-only button shows only when the tenant's estate has an exit.
				using (var api = new TennantApi())
					BtnExitOnly2.IsVisible = await api.HasExit(TennantApplication.LoggedInUser);
			}
			catch (Exception) { }
		}
	}
}
