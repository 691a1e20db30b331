/*
 * A page that shows the chosen patient's name and serves as a menu of detail pages. Each button
 * handler pushes a new detail page onto the navigation stack, built with the same Patient held in
 * _patient. The hardware back button pops this page when another page sits beneath it; otherwise
 * the default behavior applies.
 */
using myEMSInfo.Data;
using myEMSInfo.Pages;


namespace myEMSInfo;

public partial class MedicalInfo : ContentPage
{
    /// <summary>
    /// The patient passed to every detail page; it is set once, in the constructor.
    /// </summary>
    public Patient _patient;
    public MedicalInfo(Patient patient)
	{
        // This must run first, so that the PatientName label exists before its Text is set below.
        InitializeComponent();
        _patient = patient;
        PatientName.Text = "Medical Info for " + patient.PatientName + "!";
    }
    protected override bool OnBackButtonPressed()
    {
        // go back to the previous page in the stack
        if (Navigation.NavigationStack.Count > 1)
        {
            // The pop is not awaited; returning true tells the platform the press was handled.
            Navigation.PopAsync();
            return true;
        }
        // With only this page on the stack, the default back handling applies.
        return base.OnBackButtonPressed();
    }
    private async void NotificationButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new NotificationInfo(_patient));
    }
    private async void medicationsButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new MedicationsInfo(_patient));
    }

    private async void vaccineButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new VaccineHistoryInfo(_patient));
    }

    private async void familyHistoryButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new FamMedHistoryInfo(_patient));
    }

    private async void AdvanceDirectivesButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new AdvancedDirectivesInfo(_patient));
    }

    private async void allergiesButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new AllergiesInfo(_patient));
    }

    private async void PersonalButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new PersonalInfo(_patient));
    }

    private async void pastmedicalButton_Clicked(System.Object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new PastMedicalInfo(_patient));
    }

    private async void summaryButton_Clicked(object sender, System.EventArgs e)
    {
        await Navigation.PushAsync(new SummaryInfo(_patient));
    }
}
