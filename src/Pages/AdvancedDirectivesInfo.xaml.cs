/*
 * Lists one patient's advance directives, reloading them from the local database each time the
 * page appears. Row buttons dial the phone number bound as their command parameter; other buttons
 * push an explanation page or a maintenance page for the same patient. The patient given to the
 * constructor drives the heading, the query and the maintenance page.
 */
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class AdvancedDirectivesInfo : ContentPage
{
    private readonly LocalDbService _dbService;
    private readonly Patient _patient;

    public AdvancedDirectivesInfo(Patient patient)
    {
        InitializeComponent();

        _dbService = new LocalDbService();

        _patient = patient;

        PatientName.Text = $"Advanced Directive Info for {patient.PatientName}!";

    }

    protected override bool OnBackButtonPressed()
    {
        if (Navigation.NavigationStack.Count > 1)
        {
            // With more than one page on the stack this pops and returns true; with only this page
            // left, the platform default runs instead.
            Navigation.PopAsync();
            return true; // Prevent the default back behavior
        }

        return base.OnBackButtonPressed(); // Default behavior if no navigation stack
    }

    private async void OnImageButtonClicked(object? sender, EventArgs e)
    {
        await Navigation.PushAsync(new AdvancedDirectivesExplained());

    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Loading here rather than in the constructor means edits made on the maintenance page
        // show once it is popped back to.
        listView.ItemsSource = await _dbService.GetAdvanceDirectives(_patient.Id);
    }

    private async void OnDirectiveContactClicked(object? sender, EventArgs e)
    {
        var phoneNumber = ((ImageButton)sender!).CommandParameter?.ToString();

        // A missing command parameter skips dialing with no alert.
        if (phoneNumber != null)
        {
            try
            {
                if (PhoneDialer.Default.IsSupported)
                {
                    // Dial the provided phone number
                    PhoneDialer.Default.Open(phoneNumber);

                }
                else
                {
                    await DisplayAlertAsync("Error", "Phone dialer is not supported on this device.", "Ok");
                }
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

    private async void AdvancedDirectivesMaintenanceButton_Clicked(object? sender, EventArgs e)
    {
        await Navigation.PushAsync(new AdvancedDirectivesMaintenance(_patient));
    }
}
