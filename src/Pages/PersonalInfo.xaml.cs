/*
 * Shows one patient's personal details. The constructor keeps the patient and a database service,
 * and each time the page appears it reloads the personal records into the list and fills the age
 * and weight labels from the patient's single personal record. Two contact buttons pass the phone
 * number in the button's CommandParameter to the device dialer and show an alert if that fails. A
 * further button opens the maintenance page for the same patient.
 */
using Microsoft.Maui.ApplicationModel.Communication;
using myEMSInfo.Data;
using System;

namespace myEMSInfo.Pages;

public partial class PersonalInfo : ContentPage
{
    readonly LocalDbService _dbService;
    readonly Patient _patient;
    public PersonalInfo(Patient patient)
    {
        InitializeComponent();

        _dbService = new LocalDbService();

        _patient = patient;

        PatientName.Text = "Personal Info for " + patient.PatientName + "!";

    }

    /// <summary>
    /// With more than one page on the stack, the page pops itself and returns true so the system
    /// does not also handle the press; on the root page the base behavior decides.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        // Check if there are more than one page in the navigation stack
        if (Navigation.NavigationStack.Count > 1)
        {
            // Allow normal back navigation
            Navigation.PopAsync();
            return true; // Block default back navigation
        }
        return base.OnBackButtonPressed(); // Default behavior
    }

    /// <summary>
    /// Runs on every appearance, including the return from the maintenance page, so edits made
    /// there show up here.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        listView.ItemsSource = await _dbService.GetPersonal(_patient.Id);

        Personal personal = await _dbService.GetPersonalByPatientId(_patient.Id);

        if (personal != null)
        {
            if (personal.DateOfBirth.HasValue)
            {
                DateTime CurrentDay = DateTime.Today;

                DateTime DOBDay = personal.DateOfBirth.Value;

                // Subtracts one when this year's birthday is still ahead; for example, a year
                // difference of 24 with the birthday next month gives 23.
                int CurrentAgeYears = CurrentDay.Year - DOBDay.Year - (DOBDay.AddYears(CurrentDay.Year - DOBDay.Year) > CurrentDay ? 1 : 0);

                CurrentAge.Text = CurrentAgeYears.ToString();
            }
            
            if (personal.Weight.HasValue)
            {
                // Weight is treated as pounds and converted at 2.205 per kilogram, rounded to two
                // places, so 150 becomes 68.03.
                decimal KG = Math.Round(personal.Weight.Value / 2.205m, 2);

                WeightKG.Text = KG.ToString();

                WeightLB.Text = personal.Weight.ToString();
            }
                        
        }
    }

    private async void OnEmergencyContactClicked(object sender, EventArgs e)
    {
        string number = ((ImageButton)sender).CommandParameter?.ToString();
        // A button with no CommandParameter does nothing.
        if (number != null)
        {
            try
            {
                if (PhoneDialer.Default.IsSupported)
                    PhoneDialer.Default.Open(number);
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

    private async void OnGuardianContactClicked(object sender, EventArgs e)
    {
        // Follows the same flow as the emergency contact handler.
        string number = ((ImageButton)sender).CommandParameter?.ToString();

        if (number != null)
        {
            try
            {
                if (PhoneDialer.Default.IsSupported)
                    PhoneDialer.Default.Open(number);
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
    

    private async void PersonalMaintenanceButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new PersonalMaintenance(_patient));
    }
}
