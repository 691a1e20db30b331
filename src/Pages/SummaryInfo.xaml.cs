/*
 * Shows one patient's summary page: the constructor keeps the patient, creates a local database
 * service and sets the heading. Each time the page appears, it reads the personal record to show
 * age and weight in both units, then fills seven list views with queries keyed on the patient's
 * Id. Three tap handlers dial a phone number carried in the tapped ImageButton's CommandParameter
 * and show an alert when dialing is unsupported or throws. The back button pops this page when
 * another page sits beneath it.
 */
using System;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class SummaryInfo : ContentPage
{
    /// <summary>
    /// Each page instance creates its own service in the constructor; every query below goes
    /// through it.
    /// </summary>
    readonly LocalDbService _dbService;
    readonly Patient _patient;

    public SummaryInfo(Patient patient)
    {
        InitializeComponent();

        _dbService = new LocalDbService();

        _patient = patient;

        PatientName.Text = "Summary Info for " + patient.PatientName + "!";
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled after popping; with only one page on the
        // stack the default behaviour runs. The pop is not awaited.
        if (Navigation.NavigationStack.Count > 1)
        {
            Navigation.PopAsync();
            return true;
        }
        return base.OnBackButtonPressed();
    }

    /// <summary>
    /// Runs on every appearance, so all data is read again, for instance after returning from a
    /// page pushed on top of this one.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        var personal = await _dbService.GetPersonalByPatientId(_patient.Id);
        if (personal != null) 
        {
            if (personal.DateOfBirth.HasValue) // Check if DateOfBirth has a value
            {
                var today = DateTime.Today;
                var dob = personal.DateOfBirth.Value;
                // The subtraction counts a full year only once this year's birthday has passed:
                // someone born in June, checked in March 24 calendar years later, gets 24 - 1 =
                // 23.
                var age = today.Year - dob.Year - (dob.AddYears(today.Year - dob.Year) > today ? 1 : 0);
                CurrentAge.Text = age.ToString();
            }
            // Weight Conversion
            if (personal.Weight.HasValue)
            {
                // Divides by 2.205 and rounds to two decimals, so a stored 150 becomes 68.03; the
                // stored value itself is shown unchanged as pounds.
                var weightkg = Math.Round((personal.Weight.Value/2.205m), 2);
                WeightKG.Text = weightkg.ToString();
                WeightLB.Text = personal.Weight.ToString();
            }
        }

        // The queries are awaited one after another, so each list fills only after the previous
        // one has loaded.
        listViewPersonal.ItemsSource = await _dbService.GetPersonal(_patient.Id);
        listViewAllergies.ItemsSource = await _dbService.GetAllergies(_patient.Id);
        listViewMedications.ItemsSource = await _dbService.GetMedications(_patient.Id);
        listViewPastMedical.ItemsSource = await _dbService.GetPastMedical(_patient.Id);
        listViewVaccineHistory.ItemsSource = await _dbService.GetVaccineHistory(_patient.Id);
        listViewFamMedHistory.ItemsSource = await _dbService.GetFamMedHistory(_patient.Id);
        AdvancedDirectiveslistView.ItemsSource = await _dbService.GetAdvanceDirectives(_patient.Id);    
    }

    async void OnEmergencyContactClicked(object sender, EventArgs e)
        {
            // A null CommandParameter skips ToString, the pattern fails and the tap does nothing;
            // otherwise the pattern binds the number as a string.
            if (((ImageButton)sender).CommandParameter?.ToString() is string emerPhoneNumber)
            {
                try
                {
                    // The IsSupported check covers devices without a dialer, and the catches
                    // report any failure from Open in an alert.
                    if (PhoneDialer.Default.IsSupported)
                        PhoneDialer.Default.Open(emerPhoneNumber);
                    else
                        await DisplayAlertAsync("Error", "Phone dialer is not supported on this device.", "Ok");
                }
                catch (FeatureNotSupportedException nsex)
                {
                    await DisplayAlertAsync("Error", @$"Could not open phone dialer:  {nsex.Message}.", "Ok");
                }
                catch (Exception ex)
                {
                    await DisplayAlertAsync("Error", @$"Could not open phone dialer:  {ex.Message}.", "Ok");
                }
            }
        }

         /// <summary>
         /// Works like the emergency handler, for the number bound to the guardian button.
         /// </summary>
         async void OnGuardianContactClicked(object sender, EventArgs e)
        {
            if (((ImageButton)sender).CommandParameter?.ToString() is string guardPhoneNumber)
            {
                try
                {
                    if (PhoneDialer.Default.IsSupported)
                        PhoneDialer.Default.Open(guardPhoneNumber);
                    else
                        await DisplayAlertAsync("Error", "Phone dialer is not supported on this device.", "Ok");
                }
                catch (FeatureNotSupportedException nsex)
                {
                    await DisplayAlertAsync("Error", @$"Could not open phone dialer:  {nsex.Message}.", "Ok");
                }
                catch (Exception ex)
                {
                    await DisplayAlertAsync("Error", @$"Could not open phone dialer:  {ex.Message}.", "Ok");
                }
            }
        }

         /// <summary>
         /// Works like the emergency handler, for the number bound to an advance directive entry.
         /// </summary>
         async void OnDirectiveContactClicked(object sender, EventArgs e)
        {
            if (((ImageButton)sender).CommandParameter?.ToString() is string directPhoneNumber)
            {
                try
                {
                    if (PhoneDialer.Default.IsSupported)
                        PhoneDialer.Default.Open(directPhoneNumber);
                    else
                        await DisplayAlertAsync("Error", "Phone dialer is not supported on this device.", "Ok");
                }
                catch (FeatureNotSupportedException nsex)
                {
                    await DisplayAlertAsync("Error", @$"Could not open phone dialer:  {nsex.Message}.", "Ok");
                }
                catch (Exception ex)
                {
                    await DisplayAlertAsync("Error", @$"Could not open phone dialer:  {ex.Message}.", "Ok");
                }
            }
        }

}
