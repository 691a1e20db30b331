/*
 * Shows one patient's family medical history list and reloads it from the local database each time
 * the page appears, so changes made on the pushed maintenance page show up on return.
 */
namespace myEMSInfo.Pages;

using System;
using System.Collections.Generic;
using myEMSInfo.Data;
using Microsoft.Maui.Controls;

public partial class FamMedHistoryInfo : ContentPage
{
    private readonly LocalDbService _dbService;
    private readonly Patient _patient;

    public FamMedHistoryInfo(Patient patient)
    {
        InitializeComponent();
        _dbService = new LocalDbService();

        _patient = patient;
        PatientName.Text = "Family Medical Info for " + patient.PatientName + "!";
    }

    protected override bool OnBackButtonPressed()
    {
        // Pops only when another page sits below this one and returns true to mark the press
        // handled; otherwise the default back handling runs.
        if (Navigation.NavigationStack.Count > 1)
        {
            Navigation.PopAsync();
            return true;
        }
        else
        {
            return base.OnBackButtonPressed();
        }
    }

    async void OnImageButtonClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new FamilyMedicalExplained());         // navigate to info page
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The query uses the Id of the patient passed to the constructor.
        listView.ItemsSource = await _dbService.GetFamMedHistory(_patient.Id);
    }

    async void FamMedMaintenanceButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new FamMedHistoryMaintenance(_patient));   // navigate to Fam Med History Maintenance
    }
}
