/*
 * Shows one patient's vaccine history from the local database and links to an explanation page and
 * a maintenance page. The list is reloaded whenever the page appears, so changes made elsewhere
 * show on return.
 */
using myEMSInfo.Data;
using SQLite;

namespace myEMSInfo.Pages;

public partial class VaccineHistoryInfo : ContentPage
{
    private readonly LocalDbService _dbService;
    private readonly Patient _patient;
    public VaccineHistoryInfo(Patient patient)
	{
        InitializeComponent();
        _dbService = new LocalDbService();
        _patient = patient;
        PatientName.Text = $"Vaccine Info for {patient.PatientName}!";
    }

    /// <summary>
    /// When a page sits beneath this one, back pops it without awaiting and returns true to mark
    /// the press handled; otherwise the default applies.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        if (Navigation.NavigationStack.Count > 1)
        {
            _ = Navigation.PopAsync();
            return true;
        }

        return base.OnBackButtonPressed();
    }

    // Button to go to Information Page
    private async void OnImageButtonClicked(object sender, EventArgs e)
    {
        // Navigates to the Vaccine History explanation page
        await Navigation.PushAsync(new VaccineHistoryExplained());
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Loading here rather than in the constructor refreshes the list after returning from
        // maintenance.
        listView.ItemsSource = await _dbService.GetVaccineHistory(_patient.Id);
    }

    private async void VaccineHistoryMaintenanceButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new VaccineHistoryMaintenance(_patient));
    }
}
