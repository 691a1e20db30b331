/*
 * Shows one patient's vaccine history records in a list and lets the user add, edit and delete
 * them through a single set of entry fields. _editVaccineHistoryId chooses what a save does: zero
 * creates a new record for the patient, and any other value updates the record with that Id. The
 * Edit action copies a tapped record into the fields and sets that Id, while a save or a confirmed
 * delete sets it back to zero. After every change, the list is reloaded from LocalDbService by the
 * patient's Id.
 */
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class VaccineHistoryMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Zero means the form holds a new record; any other value is the Id of the record being
    /// edited.
    /// </summary>
    int _editVaccineHistoryId;
    private Patient _patient;
    public VaccineHistoryMaintenance(Patient patient)
    {
        InitializeComponent();
        _dbService = new LocalDbService();
        _patient = patient;
        PatientName.Text = "Vaccine History info for " + _patient.PatientName + "!";
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        listView.ItemsSource = await _dbService.GetVaccineHistory(_patient.Id);
    }
    protected override bool OnBackButtonPressed()
    {
        // When there is a page beneath this one, it pops itself and returns true to mark the press
        // as handled; otherwise default handling applies.
        if (Navigation.NavigationStack.Count > 1)
        {
            Navigation.PopAsync();
            return true;
        }
        return base.OnBackButtonPressed();
    }
    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        if (_editVaccineHistoryId == 0)
        {
            // Only new records require a name; if it is null or empty, nothing is saved, but the
            // fields are still cleared below. Edits save even with an empty name.
            if (VaccineName.Text != null && VaccineName.Text != "")
                await _dbService.CreateVaccineHistory(new VaccineHistory()
                {
                    VaccineName = VaccineName.Text,
                    YearAdministered = YearAdministered.Text,
                    MonthAdministered = MonthAdministered.Text,
                    ProviderClinic = ProviderClinic.Text,
                    VaccineManufacturer = VaccineManufacturer.Text,
                    PatientID = _patient.Id
                });
        }
        else
        {
            await _dbService.UpdateVaccineHistory(new VaccineHistory()
            {
                Id = _editVaccineHistoryId,
                VaccineName = VaccineName.Text,
                YearAdministered = YearAdministered.Text,
                MonthAdministered = MonthAdministered.Text,
                ProviderClinic = ProviderClinic.Text,
                VaccineManufacturer = VaccineManufacturer.Text,
                PatientID = _patient.Id
            });
            // Resetting makes the next save create a new record.
            _editVaccineHistoryId = 0;
        }
        VaccineName.Text = string.Empty;
        YearAdministered.Text = string.Empty;
        MonthAdministered.Text = string.Empty;
        ProviderClinic.Text = string.Empty;
        VaccineManufacturer.Text = string.Empty;

        listView.ItemsSource = await _dbService.GetVaccineHistory(_patient.Id);
    }
    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection == null)
            return;

        VaccineHistory vaccineHistory = e.CurrentSelection.FirstOrDefault() as VaccineHistory;
        if (vaccineHistory == null)
            return;

        // Clearing the selection lets the same row be tapped again; any event this raises finds no
        // VaccineHistory and returns early above.
        listView.SelectedItem = null;
        string action = await DisplayActionSheetAsync("Action", "Cancel", null, "Edit", "Delete");

        // Cancel or dismissing the sheet gives a value matching neither case, so nothing happens.
        switch (action)
        {
            case "Edit":
                _editVaccineHistoryId = vaccineHistory.Id;
                VaccineName.Text = vaccineHistory.VaccineName;
                YearAdministered.Text = vaccineHistory.YearAdministered;
                MonthAdministered.Text = vaccineHistory.MonthAdministered;
                ProviderClinic.Text = vaccineHistory.ProviderClinic;
                VaccineManufacturer.Text = vaccineHistory.VaccineManufacturer;

                break;
            case "Delete":
                if (await DisplayAlertAsync("Question", "Are you sure you want to delete?", "Yes", "No"))
                {
                    await _dbService.DeleteVaccineHistory(vaccineHistory);
                    listView.ItemsSource = await _dbService.GetVaccineHistory(_patient.Id);
                    // A later save then creates a new record instead of updating the deleted Id;
                    // the entry fields keep their text.
                    _editVaccineHistoryId = 0;
                }
                break;
        }
    }
}
