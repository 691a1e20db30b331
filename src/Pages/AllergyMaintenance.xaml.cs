/*
 * Lets the user add, edit and delete allergy records for one patient using a name entry, a type
 * picker and a list. The page keeps `_editAllergyId` as shared state. Zero means the save button
 * creates a new record, and a nonzero id means save updates that record. Choosing Edit on a tapped
 * list item sets the id, and a save or a confirmed delete sets it back to zero. The list is
 * reloaded from `LocalDbService`, filtered by the patient's Id, when the page appears and after
 * each save or delete.
 */
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

public partial class AllergyMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Id of the allergy being edited. A value of 0 means no edit is in progress, so saving inserts
    /// a new record.
    /// </summary>
    private int _editAllergyId;
    private Patient _patient;

    public AllergyMaintenance(Patient patient)
    {
        InitializeComponent();

        _dbService = new LocalDbService();

        _patient = patient;

        PatientName.Text = "Allergy Info for " + _patient.PatientName + "!";

    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Runs each time the page is shown, not only once at construction, so the list is
        // refetched on every return to this page.
        listView.ItemsSource = await _dbService.GetAllergies(_patient.Id);
    }

    protected override bool OnBackButtonPressed()
    {
        // When another page sits below this one, the back press pops this page and returns true so
        // the platform does not also handle it.
        if (Navigation.NavigationStack.Count > 1)
        {
            _ = Navigation.PopAsync();
            return true;
        }

        return base.OnBackButtonPressed();
    }

    private void OnPageLoaded(object sender, EventArgs e)
    {
        nameAllergyEntryField.Focus();
    }

    private void OnPickerSelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = (Picker)sender;
        var selectedIndex = picker.SelectedIndex;
    }

    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        string selectedAllergy = "";

        // In create mode, a null or empty name saves nothing, but the fields are still cleared and
        // the list reloaded below.
        if (_editAllergyId == 0)
        {

            if (nameAllergyEntryField.Text != null && nameAllergyEntryField.Text != "")
            {
                // With no picker choice, the type is stored as the text "Not Selected".
                if (AllergyPicker.SelectedIndex == -1)
                {
                    selectedAllergy = "Not Selected";
                }
                else
                {
                    selectedAllergy = AllergyPicker.SelectedItem.ToString();
                }

                Allergies allergy = new Allergies
                {
                    AllergyName = nameAllergyEntryField.Text,
                    AllergyType = selectedAllergy,
                    PatientID = _patient.Id,
                };
                await _dbService.CreateAllergies(allergy);
            }
        }
        else
        {

            Allergies updatedAllergy = new Allergies
            {
                Id = _editAllergyId,
                PatientID = _patient.Id,
                AllergyName = nameAllergyEntryField.Text,
                AllergyType = AllergyPicker.SelectedItem.ToString()

            };

            await _dbService.UpdateAllergies(updatedAllergy);
            // Leaves edit mode so the next save creates a new record.
            _editAllergyId = 0;
        }

        nameAllergyEntryField.Text = string.Empty;
        AllergyPicker.SelectedIndex = -1;

        listView.ItemsSource = await _dbService.GetAllergies(_patient.Id);

    }


    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection == null)
        {
            return;
        }
        // Handle the tap event here
        Allergies allergies = e.CurrentSelection.FirstOrDefault() as Allergies;
        if (allergies == null)
        {
            return;
        }

        // Clears the selection so tapping the same item again raises a new selection change.
        listView.SelectedItem = null;
        string action = await DisplayActionSheetAsync(
            "Action",
            "Cancel",
            null,
            "Edit", "Delete");

        switch (action)
        {
            case "Edit":
                // Only copies the record into the fields. The database update happens when save is
                // clicked.
                _editAllergyId = allergies.Id;
                nameAllergyEntryField.Text = allergies.AllergyName;
                AllergyPicker.SelectedItem = allergies.AllergyType;
                break;

            case "Delete":
                bool deleteConfirmed = await DisplayAlertAsync("Question", "Are you sure you want to delete?", "Yes", "No");
                if (deleteConfirmed)
                {
                    await _dbService.DeleteAllergies(allergies);
                    listView.ItemsSource = await _dbService.GetAllergies(_patient.Id);
                    _editAllergyId = 0;
                }
                break;
        }
    }
} // public partial class AllergyMaintenance : ContentPage
