/*
 * Shows a patient's notification contacts from the local database and lets the user call one
 * contact, text one contact, or text all of them with the message typed in TextMessage. The
 * contact list is reloaded each time the page appears. Calls and texts are handed to the device's
 * dialer and SMS composer, and an alert is shown when the device lacks either feature. Other
 * buttons push an explanation page and a maintenance page for the same patient.
 */
using myEMSInfo.Data;
using Microsoft.Maui.ApplicationModel.Communication;

namespace myEMSInfo.Pages;

public partial class NotificationInfo : ContentPage
{
    private readonly LocalDbService _dbService;
    private readonly Patient _patient;
    public NotificationInfo(Patient patient)
	{

     	InitializeComponent();
		_dbService = new LocalDbService();
        _patient = patient;
        PatientName.Text = $"Notification Info for {patient.PatientName}!";
    }
	protected override bool OnBackButtonPressed()
	{
		// Pops only when a page lies beneath this one; returning true marks the press as handled,
		// otherwise default back handling applies.
		if (Navigation.NavigationStack.Count > 1)
		{
			Navigation.PopAsync();
			return true;
		}
		return base.OnBackButtonPressed();
	}
   private async void OnNotificationContactClicked(object sender, EventArgs e)
    {

        // The number is the tapped button's CommandParameter; when it is missing, the tap does
        // nothing.
        var phoneNumber = ((ImageButton)sender).CommandParameter?.ToString();
        if(phoneNumber != null)
        {
            try
            {
                if (PhoneDialer.Default.IsSupported)
                    PhoneDialer.Default.Open(phoneNumber);
                else
                    await DisplayAlertAsync("Error", "Phone dialer is not supported on this device.", "Ok");
            }
            catch (FeatureNotSupportedException nsex)
            {
                await DisplayAlertAsync("Error", $"Could not open phone dialer:  {nsex.Message}.", "Ok");
            }
            catch (Exception ex)
            {
                await DisplayAlertAsync("Error", $"Could not open phone dialer:  {ex.Message}.", "Ok");
            }
        }
    }
   private async void OnSMSNotificationContactClicked(object sender, EventArgs e)
    {

        var phoneNumber = ((ImageButton)sender).CommandParameter?.ToString();
        if(phoneNumber != null)
        {
            // Sends the same message box text, but to this single number only.
            var text = TextMessage.Text;
            var recipients = new []
            {
                phoneNumber
            };
            await SendSms(text, recipients);
        }

    }
   private async void SendTextButton_Clicked(object sender, EventArgs e)
    {
        var text = TextMessage.Text;
        // Contacts are read at click time, so the recipient array is empty when the patient has no
        // notifications.
        var notifications = await _dbService.GetNotifications(_patient.Id);
        var recipients = notifications.Select(x => x.PhoneNumber).ToArray();
        await SendSms(text, recipients); 
    }
    public async Task SendSms(string text, string[] recipients)
    {
        try
        {
            // ComposeAsync opens the messaging app prefilled; sending is left to the user.
            if (Sms.Default.IsComposeSupported)
            {

                var message = new SmsMessage(text, recipients);

                await Sms.Default.ComposeAsync(message);
            }
            else
            {
                await DisplayAlertAsync("Error", "Text messaging is not supported on this device.", "Ok");
            }
        }
        catch (FeatureNotSupportedException nsex)
        {
            await DisplayAlertAsync("Error", $"Could not open text messager:  {nsex.Message}.", "Ok");
        }
    }
    private async void OnImageButtonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new NotificationsExplained());
    }
    /// <summary>
    /// this is called before the page loads so that it gets the current data.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Reloading here means edits made on NotificationMaintenance show up after navigating
        // back.
        listView.ItemsSource = await _dbService.GetNotifications(_patient.Id);
    }
   private async void NotificationMaintenanceButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new NotificationMaintenance(_patient));
    }
}
