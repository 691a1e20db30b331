/*
 * Lists, adds, edits and deletes advance directive records for one patient through LocalDbService.
 * The list is reloaded from the database whenever the page appears and after each save or delete.
 * Tapping a record offers Edit or Delete. Edit copies the record into the form fields and keeps
 * its Id in _editAdvancedDirectiveId, so the next save updates that record instead of creating a
 * new one. After an update the Id returns to 0, and later saves create new records again.
 */
using System.ComponentModel.DataAnnotations;
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class AdvancedDirectivesMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Zero means the form holds a new record; any other value is the Id of the record being
    /// edited.
    /// </summary>
    private int _editAdvancedDirectiveId;
    private Patient _patient;

    public AdvancedDirectivesMaintenance(Patient patient)
    {
        InitializeComponent();

        _dbService = new LocalDbService();
        _patient = patient;
        PatientName.Text = $"Advance Directives Info for " + _patient.PatientName + "!";
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Loads only this patient's directives, and runs again each time the page is shown.
        listView.ItemsSource = await _dbService.GetAdvanceDirectives(_patient.Id);
    }

    protected override bool OnBackButtonPressed()
    {
        // Pops only when a page lies below this one; otherwise the default back handling applies.
        if (Navigation.NavigationStack.Count > 1)
        {
            Navigation.PopAsync();
            return true; // handled
        }

        return base.OnBackButtonPressed();
    }

    private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
    {
        var selectedIndex = ((Picker)sender).SelectedIndex;
    }

    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        if (_editAdvancedDirectiveId == 0)
        {
            string selected = "";
            // A new record with no picker choice is stored with the type "Not Selected" rather
            // than left empty.
            if (DirectivesPicker.SelectedIndex == -1)
            {
                selected = "Not Selected";
            }
            else
            {
                selected = DirectivesPicker.SelectedItem.ToString();
            }

            // A new record is saved only when a custodian is entered; otherwise nothing is
            // created, but the form is still cleared below.
            if (ADCustodian.Text != null && ADCustodian.Text != "")
            {
                await _dbService.CreateAdvanceDirectives(new AdvanceDirectives
                {
                    ADType = selected,
                    ADCustodian = ADCustodian.Text,
                    ADCustodianInfo = ADCustodianInfo.Text,
                    ADSignedDate = DirectiveDate.Date,
                    ADLocation = ADLocation.Text,
                    PatientID = _patient.Id
                });
            }
        }
        else
        {
            // Replaces the stored record that has this Id with the current form values.
            await _dbService.UpdateAdvanceDirectives(new AdvanceDirectives
            {
                Id = _editAdvancedDirectiveId,
                PatientID = _patient.Id,
                ADType = DirectivesPicker.SelectedItem.ToString(),
                ADCustodian = ADCustodian.Text,
                ADCustodianInfo = ADCustodianInfo.Text,
                ADSignedDate = DirectiveDate.Date,
                ADLocation = ADLocation.Text
                
            });
            // Returns the form to create mode for the next save.
            _editAdvancedDirectiveId = 0;
        }

        // Clear text boxes
        ADCustodian.Text = string.Empty;
        ADLocation.Text = string.Empty;
        ADCustodianInfo.Text = string.Empty;
        DirectivesPicker.SelectedItem = -1;
        
        // Refresh the CollectionView
        listView.ItemsSource = await _dbService.GetAdvanceDirectives(_patient.Id);
    }

    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection == null) return;

        var advancedDirective = e.CurrentSelection.FirstOrDefault() as AdvanceDirectives;
        if (advancedDirective == null) return;
        // Clearing the selection lets the same row be chosen again later.
        listView.SelectedItem = null;
        // Cancel or dismissing the sheet matches no case below, so the form and list stay
        // unchanged.
        var action = await DisplayActionSheetAsync("Action", "Cancel", null, "Edit", "Delete");

        switch (action)
        {
            case "Edit":
                // Storing the Id puts the form into edit mode, so the next save updates this
                // record.
                _editAdvancedDirectiveId = advancedDirective.Id;
                DirectivesPicker.SelectedItem = advancedDirective.ADType;
                ADCustodian.Text = advancedDirective.ADCustodian;
                ADCustodianInfo.Text = advancedDirective.ADCustodianInfo;
                DirectiveDate.Date = advancedDirective.ADSignedDate;
                ADLocation.Text = advancedDirective.ADLocation;
                break;
            case "Delete":
                if (await DisplayAlertAsync("Question", "Are you sure you want to delete?", "Yes", "No"))
                {
                    await _dbService.DeleteAdvanceDirectives(advancedDirective);
                    // Refresh directive list
                    listView.ItemsSource = await _dbService.GetAdvanceDirectives(_patient.Id);
                    // Leaves edit mode so a later save cannot target the deleted record.
                    _editAdvancedDirectiveId = 0;
                    break;
                }

                break;
        }
    }
}
