/*
 * Shows one patient's medications in a list and lets the user add, edit or delete them through
 * three entry fields. The list is loaded from LocalDbService each time the page appears and
 * reloaded after every save or confirmed delete. _editMedicationId holds the mode: zero makes the
 * next save create a record, while an id set by the Edit action makes it update that record and
 * then return to zero.
 */
using Microsoft.Maui.Controls;
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class MedicationsMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Zero means create mode; only the Edit action sets a real record id here.
    /// </summary>
    private int _editMedicationId = 0;
    private Patient _patient;
    public MedicationsMaintenance(Patient patient)
	{
		InitializeComponent();
        _dbService = new LocalDbService();
        _patient = patient;
        PatientName.Text = "Medication info for " + _patient.PatientName + "!";
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        listView.ItemsSource = await _dbService.GetMedications(_patient.Id);
    }
    protected override bool OnBackButtonPressed()
    {
        // Pops only when another page sits below this one; otherwise the default back handling
        // runs.
        if (Navigation.NavigationStack.Count > 1)
        {
            Navigation.PopAsync();
            return true;
        }
        return base.OnBackButtonPressed();
    }

    private void OnPageLoaded(object sender, EventArgs e)
    {
        nameMedicationEntryField.Focus();
    }

    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        if (_editMedicationId == 0)
        {
            // A blank name skips creation, yet the fields are still cleared and the list reloaded
            // below; the update branch has no such check.
            if (nameMedicationEntryField.Text != null && nameMedicationEntryField.Text!="")
            {
                await _dbService.CreateMedications(new Medications
                {
                    MedicationName = nameMedicationEntryField.Text,
                    Dose = DoseEntryField.Text,
                    Frequency = FrequencyEntryField.Text,
                    PatientID = _patient.Id
                });
            }
        }
        else
        {
            await _dbService.UpdateMedications(new Medications {
                Id=_editMedicationId,
                Dose= DoseEntryField.Text,
                Frequency= FrequencyEntryField.Text,
                PatientID = _patient.Id,
                MedicationName = nameMedicationEntryField.Text
            });
            // Back to create mode, so the next save adds a new record.
            _editMedicationId = 0;

        }
        nameMedicationEntryField.Text= string.Empty;
        FrequencyEntryField.Text= string.Empty;
        DoseEntryField.Text= string.Empty;

        listView.ItemsSource = await _dbService.GetMedications(_patient.Id);
    }

    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection == null)
        {
            return;
        }
        var medication = e.CurrentSelection.FirstOrDefault() as Medications;
        if (medication == null)
        {
            return;
        }
        // Clearing the selection lets the same item be tapped again; the change it raises arrives
        // with no selected item, so the null check above returns early.
        listView.SelectedItem = null;
        var action = await DisplayActionSheetAsync("Action","Cancel",null, "Edit","Delete");
        switch (action)
        {
            case "Edit":
                // Edit only loads the fields and remembers the id; the update is written when Save
                // is clicked.
                _editMedicationId = medication.Id;
                nameMedicationEntryField.Text = medication.MedicationName;
                DoseEntryField.Text = medication.Dose;
                FrequencyEntryField.Text = medication.Frequency;
                break;
            case "Delete":
                if (await DisplayAlertAsync("Question", "Are you sure you want to delete?", "Yes", "No"))
                {
                    await _dbService.DeleteMedications(medication);
                    listView.ItemsSource = await _dbService.GetMedications(_patient.Id);
                    // Resets edit mode so a save after deleting the record being edited creates
                    // instead of updating a removed id.
                    _editMedicationId = 0;
                }


                break;

        }
    }
}
