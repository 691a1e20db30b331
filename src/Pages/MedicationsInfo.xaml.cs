using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class MedicationsInfo : ContentPage
{
	private readonly LocalDbService _dbService;
	private readonly Patient _patient;
	public MedicationsInfo(Patient patient)
	{
		InitializeComponent();
        _dbService = new LocalDbService();
        _patient = patient;
		PatientName.Text = "Medications Info for " + patient.PatientName + "!";
	}

    protected override bool OnBackButtonPressed()
    {
        // Check if we can navigate back within the app's navigation stack
        if (Navigation.NavigationStack.Count > 1)  // > 1 because the current page is in the stack
        {
            // Pop the current page and return to the previous one
            Navigation.PopAsync();
            return true; // Return true to indicate that this press has been handled
        }

        // If we can't pop any further, let the default behavior handle it (i.e., close app or go to launcher)
        return base.OnBackButtonPressed();
    }

    private async void OnImageButtonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new MedicationsExplained());
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Loading here rather than in the constructor means the list is refreshed whenever the
        // page reappears, so changes made in MedicationsMaintenance show after returning.
        listView.ItemsSource = await _dbService.GetMedications(_patient.Id);
    }

    private async void MedicationsMaintenanceButton_Clicked(object sender, EventArgs e)
    {
        // Passes the same patient, so records edited there are the ones this page lists by
        // _patient.Id.
        await Navigation.PushAsync(new MedicationsMaintenance(_patient));
    }
}
