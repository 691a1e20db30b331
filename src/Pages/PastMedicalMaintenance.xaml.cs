/*
 * Shows, adds, edits and deletes the past medical entries of one patient, stored through
 * LocalDbService. The list is reloaded from the database whenever the page appears and after each
 * save or delete. The field _editPastMedicalId is the shared mode switch. Choosing Edit on a
 * tapped row loads that row into the input fields and stores its Id, so the next Save updates it.
 * When the Id is zero, Save inserts a new entry instead.
 */
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class PastMedicalMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Zero means Save creates a new entry, and any other value is the Id of the row chosen through
    /// Edit.
    /// </summary>
    private int _editPastMedicalId = 0;
    private Patient _patient;
    public PastMedicalMaintenance(Patient patient)
	{
        InitializeComponent();
        _dbService = new LocalDbService();

        _patient = patient;
        PatientName.Text = $"Past Medical Info for {_patient.PatientName}!";
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Reloading on each appearance keeps the list matched to this patient's rows, even after
        // leaving and coming back to the page.
        listView.ItemsSource = await _dbService.GetPastMedical(_patient.Id);
    }

    protected override bool OnBackButtonPressed()
    {
        // This checks if there is a page to go back to
        if (Navigation.NavigationStack.Count > 1)
        {
            // This removes the current page
            Navigation.PopAsync();
            return true;
        }

        // Otherwise run the default back behavior
        return base.OnBackButtonPressed();
    }

    private void OnPageLoaded(object sender, EventArgs e)
    {
        // Puts the cursor in the procedure or illness field as soon as the page loads, so entry
        // can start right away.
        ProcedureIllness.Focus();
    }

    private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = (Picker)sender;
        int selectedIndex = picker.SelectedIndex;
    }

    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        var selectType = "";
        if (_editPastMedicalId == 0)
        {
            
            // In create mode, empty or null procedure text inserts nothing, but the fields are
            // still cleared and the list is reloaded below.
            if (ProcedureIllness.Text != null && ProcedureIllness.Text != "")
            {
                // SelectedIndex of -1 means no status was picked, so the text "Not Selected" is
                // stored in its place.
                if (StatusPicker.SelectedIndex == -1)
                {
                    selectType = "Not Selected";
                }
                else
                {
                    selectType = StatusPicker.SelectedItem.ToString();
                }
                await _dbService.CreatePastMedical(new PastMedical
                {
                    ProcedureIllness = ProcedureIllness.Text,
                    ProIllTimeframe = ProIllTimeframe.Text,
                    CurrentStatus = selectType,
                    PatientID = _patient.Id,

                });
            }
        }
        else
        {
            await _dbService.UpdatePastMedical(new PastMedical
            {
                Id = _editPastMedicalId,
                PatientID = _patient.Id,
                ProcedureIllness = ProcedureIllness.Text,
                ProIllTimeframe = ProIllTimeframe.Text,
                CurrentStatus = StatusPicker.SelectedItem.ToString(),

            });
            // Returns to create mode, so the next Save inserts a new row.
            _editPastMedicalId = 0;
        }
        ProcedureIllness.Text = string.Empty;
        ProIllTimeframe.Text = string.Empty;
        StatusPicker.SelectedItem = -1;


        listView.ItemsSource = await _dbService.GetPastMedical(_patient.Id);
    }

    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if(e.CurrentSelection == null)
        {
            return;
        }
        var pastMedical = e.CurrentSelection.FirstOrDefault() as PastMedical;
        if (pastMedical == null)
        {
            return;
        }

        // Clearing the selection lets the same row be tapped again and still raise a selection
        // change.
        listView.SelectedItem = null;
        var action = await DisplayActionSheetAsync("Action", "Cancel", null, "Edit", "Delete");

        // Cancel, or any other result from the sheet, matches neither case, so nothing changes.
        switch (action)
        {
            case "Edit":
                // Keeping the Id here makes the next Save update this row.
                _editPastMedicalId = pastMedical.Id;
                ProcedureIllness.Text = pastMedical.ProcedureIllness;
                ProIllTimeframe.Text = pastMedical.ProIllTimeframe;
                StatusPicker.SelectedItem = pastMedical.CurrentStatus;

                break;

            case "Delete":
                var confirm = await DisplayAlertAsync("Question", "Are you sure you want to delete?", "Yes", "No");
                if (confirm)
                {
                    await _dbService.DeletePastMedical(pastMedical);
                    listView.ItemsSource = await _dbService.GetPastMedical(_patient.Id);
                    // Resets edit mode, so a Save after deleting a row doesn't target an Id that
                    // no longer exists.
                    _editPastMedicalId = 0;
                }
                break;
        }
        
    }
}
