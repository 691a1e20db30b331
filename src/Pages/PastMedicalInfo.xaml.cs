using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class PastMedicalInfo : ContentPage
{
	private readonly LocalDbService _dbService;
	private readonly Patient _patient;

	public PastMedicalInfo(Patient patient)
	{
		InitializeComponent();
		_dbService = new LocalDbService();
		_patient = patient;
		PatientName.Text = "Past Medical Info for " + patient.PatientName + "!";
	}
	// This is the back button navigation
	protected override bool OnBackButtonPressed()
    {
        if (Navigation.NavigationStack.Count > 1) // If the current page is not the root page, pops back
        {
            // Returning true marks the back press as handled, so the app is not left while a page
            // remains to pop.
            Navigation.PopAsync();
            return true;
        }

        return base.OnBackButtonPressed(); // Defaults to exiting the app
    }

	private async void OnImageButtonClicked(object sender, EventArgs e)
	{
		await Navigation.PushAsync(new PastMedicalExplained());
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();
		// This reloads on every appearance, so records saved in PastMedicalMaintenance show once
		// that page is popped.
		listView.ItemsSource = await _dbService.GetPastMedical(_patient.Id);
	}

	private async void PastMedicalMaintenanceButton_Clicked(object sender, EventArgs e)
	{
		await Navigation.PushAsync(new PastMedicalMaintenance(_patient));
	}

}
