/*
 * Shows one patient's allergies and links to an explanation page and to a maintenance page for the
 * same patient. The constructor keeps the patient and sets the heading, and the list is filled
 * from the local database by the patient's Id.
 */
using Microsoft.Maui.Layouts;
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class AllergiesInfo : ContentPage
{
    private readonly LocalDbService _dbService;
    private readonly Patient _patient;

    public AllergiesInfo(Patient patient)
    {

        InitializeComponent();

        _dbService = new LocalDbService();

        _patient = patient;
        PatientName.Text = "Allergy Info for " + patient.PatientName + "!";

    }

    protected override bool OnBackButtonPressed()
    {
        // Pops this page only when another page lies beneath it; on the root page the default back
        // handling runs.
        if (Navigation.NavigationStack.Count > 1)
        {
            Navigation.PopAsync();
            return true; // block default back
        }

        return base.OnBackButtonPressed();
    }

    private async void OnImageButtonClicked(object? sender, EventArgs e)
    {
        await Navigation.PushAsync(new AllergiesExplained());
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The list is loaded here rather than in the constructor, so changes made on the pushed
        // maintenance page show on return.
        listView.ItemsSource = await _dbService.GetAllergies(_patient.Id);
    }

    private async void AllergiesMaintenanceButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new AllergyMaintenance(_patient));
    }
}
