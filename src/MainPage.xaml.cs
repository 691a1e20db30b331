/*
 * Shows the patient list and routes to other pages. Patients are loaded from the injected
 * LocalDbService each time the page appears. A button pushes PatientMaintenance, and selecting a
 * patient pushes MedicalInfo for that patient. The About button copies a bundled PDF into app data
 * and opens it with the device's handler.
 */
using myEMSInfo.Data;
using myEMSInfo.Pages;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

namespace myEMSInfo;

public partial class MainPage : ContentPage
{
    private readonly LocalDbService _dbService;
    int _editPatientId;

    public MainPage(LocalDbService dbService)
    {
        InitializeComponent();
        _dbService = dbService;
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // The list is reloaded on every appearance, so changes made on pushed pages show up after
        // navigating back.
        listView.ItemsSource = await _dbService.GetPatients();
    }

    private async void patientButton_Clicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new PatientMaintenance());
    }

    private async void AboutButton_Clicked(object sender, EventArgs e)
    {
        try
        {
            string fileName = "myEMSInfo.pdf";
            // The pdf should be relatively small.
            // Copy to internal storage so the device will open it.
            string localPath = Path.Combine(FileSystem.AppDataDirectory, fileName);

            // The copy happens only when no file is stored yet; later taps open the existing copy
            // without re-reading the package.
            if (!File.Exists(localPath))
            {
                using var stream = await FileSystem.OpenAppPackageFileAsync(fileName);
                using var fileStream = File.Create(localPath);
                await stream.CopyToAsync(fileStream);
            }

            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(localPath)
            });
        }
        catch (Exception ex)
        {
            // Any failure while copying or launching becomes an alert, so the async void handler
            // does not throw.
            await DisplayAlertAsync("Error", "Unable to open PDF: " + ex.Message, "OK");
        }
    }

    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        // Returns early when the selection is cleared or empty.
        if (e.CurrentSelection == null || e.CurrentSelection.Count == 0) return;
        Patient selectedPatient = e.CurrentSelection.FirstOrDefault() as Patient;
        _editPatientId = selectedPatient.Id;
        if (e.CurrentSelection != null)
        {
            await Navigation.PushAsync(new MedicalInfo(selectedPatient));
        }
        else
        {
            await DisplayAlertAsync("Alert", "No Item Selected", "ok");
        }
    }
}
