/*
 * Shows, creates, edits and deletes the personal-information record tied to one patient. The
 * constructor keeps the patient, and each list load asks the database service for that patient's
 * records by Id. Tapping a list row offers Edit or Delete. Edit fills the form and stores the
 * record's Id in _editPersonalId. The save handler reads that field to choose between an update
 * and a create, then resets it, clears the form and reloads the list.
 */
namespace myEMSInfo.Pages;

using myEMSInfo.Data;

public partial class PersonalMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Zero means no record is being edited, so the next save creates a record. Any other value is
    /// the Id of the record that the next save overwrites.
    /// </summary>
    int _editPersonalId = 0;
    Patient _patient;
    public PersonalMaintenance(Patient patient)
    {
        InitializeComponent();
        _dbService = new LocalDbService();
        _patient = patient;
        PatientName.Text = "Personal Info for " + _patient.PatientName + "!";

    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Reloads on every appearance, so the list matches the database after returning to this
        // page.
        listView.ItemsSource = await _dbService.GetPersonal(_patient.Id);
    }
    protected override bool OnBackButtonPressed()
    {
        // Pops this page when another page lies beneath it and returns true so the system does not
        // also handle the back press; otherwise the default behaviour applies.
        if (Navigation.NavigationStack.Count > 1)
        {
            Navigation.PopAsync();
            return true;
        }
        return base.OnBackButtonPressed();
    }
   
    private void OnPageLoaded(object sender, EventArgs e)
    {
        Lastname.Focus();
    }
    async void saveButton_Clicked(object sender, EventArgs e)
    {
        String bloodType="";

        // The create and update branches differ in their blood-type handling. Only create maps an
        // unselected picker to a fixed text.
        if (_editPersonalId == 0)
        {

            // The pattern is true when the source is null, not a List<Personal>, or an empty list.
            // So a create is refused once the loaded list holds any record.
            if (listView.ItemsSource is not List<Personal> { Count: > 0 })
            {
                // SelectedIndex -1 means the picker has no selection.
                if (bloodTypePicker.SelectedIndex == -1)
                    {
                        bloodType = "Not Selected";
                    }
                    else
                    {
                        bloodType = bloodTypePicker.SelectedItem.ToString();
                    }
                    await _dbService.CreatePersonal(new Personal()
                    {
                    Lastname = Lastname.Text,
                    Firstname = Firstname.Text,
                    Middlename = Middlename.Text,
                    DateOfBirth = DOBDate.Date,
                    Address = Address.Text,
                    City = City.Text,
                    State = State.Text,
                    Zip = Zip.Text,
                    EmergencyContact = EmergencyContact.Text,
                    EmergencyNumber = EmergencyNumber.Text,
                    Hospital = Hospital.Text,
                    Doctor = Doctor.Text,
                    PatientID = _patient.Id,
                    BloodType = bloodType,
                    Weight = decimal.TryParse(Weight.Text, out var weight) ? weight : 0,
                    LastWeighed = Convert.ToDateTime(LastWeighed.Date),
                    Guardian = Guardian.Text,
                    GuardianNumber = GuardianNumber.Text,
                    Height = decimal.TryParse(Height.Text, out var height) ? height : 0
                    });
            }
            else
            {
               await DisplayAlertAsync("Hello", "The personal information for this patient already exist.  Select the name below and edit or delete.", "OK");
            
            }
                
                
        }
        else
        {
            await _dbService.UpdatePersonal(new Personal()
            {
                Id = _editPersonalId,
                Lastname = Lastname.Text,
                Firstname = Firstname.Text,
                Middlename = Middlename.Text,
                DateOfBirth = DOBDate.Date,
                Address = Address.Text,
                City = City.Text,
                State = State.Text,
                Zip = Zip.Text,
                EmergencyContact = EmergencyContact.Text,
                EmergencyNumber = EmergencyNumber.Text,
                Hospital = Hospital.Text,
                Doctor = Doctor.Text,
                PatientID = _patient.Id,
                BloodType = bloodTypePicker.SelectedItem.ToString(),
                Weight = decimal.TryParse(Weight.Text, out var weight) ? weight : 0,
                LastWeighed = LastWeighed.Date,
                Guardian = Guardian.Text,
                GuardianNumber = GuardianNumber.Text,
                Height = decimal.TryParse(Height.Text, out var height) ? height : 0
            });
        }
        // Clearing the edit Id makes the following save a create again, whichever branch ran.
        _editPersonalId = 0;
        Lastname.Text = string.Empty;
        Firstname.Text= string.Empty;
        Middlename.Text= string.Empty;
        Address.Text= string.Empty;
        City.Text= string.Empty;
        State.Text = string.Empty;
        Zip.Text= string.Empty;
        EmergencyContact.Text= string.Empty;
        EmergencyNumber.Text= string.Empty;
        Hospital.Text= string.Empty;
        Doctor.Text= string.Empty;
        bloodTypePicker.SelectedItem = -1;
        Weight.Text= string.Empty;
        Guardian.Text= string.Empty;
        GuardianNumber.Text= string.Empty;
        Height.Text= string.Empty;
        // Reloading here shows the new or changed record and lets the create guard above see it.
        listView.ItemsSource = await _dbService.GetPersonal(_patient.Id);
    }

    async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {

        if (e.CurrentSelection == null) return;

        var selection = e.CurrentSelection.FirstOrDefault() as Personal;
        if (selection == null) return;

        // Clearing the selection lets the same row raise a selection change when it is tapped
        // again.
        listView.SelectedItem = null;
        // The action sheet returns the chosen button's text. Cancel or dismissal falls through to
        // the default case and changes nothing.
        string action = await DisplayActionSheetAsync("Action", "Cancel", null, "Edit", "Delete");
        switch (action)
        {
            case "Edit":
                // The edit Id is set before the fields are filled, so a save now goes to the
                // update branch.
                _editPersonalId = selection.Id;
                Lastname.Text = selection.Lastname;
                Firstname.Text = selection.Firstname;
                Middlename.Text = selection.Middlename;
                DOBDate.Date = Convert.ToDateTime(selection.DateOfBirth);
                Address.Text = selection.Address;
                City.Text = selection.City;
                State.Text = selection.State;
                Zip.Text = selection.Zip;
                EmergencyContact.Text = selection.EmergencyContact;
                EmergencyNumber.Text = selection.EmergencyNumber;
                Hospital.Text = selection.Hospital;
                Doctor.Text = selection.Doctor;
                bloodTypePicker.SelectedItem = selection.BloodType;
                Weight.Text = selection.Weight.ToString();
                LastWeighed.Date = selection.LastWeighed;
                Guardian.Text = selection.Guardian;
                GuardianNumber.Text = selection.GuardianNumber;
                Height.Text = selection.Height.ToString();
                break;
            case "Delete":
                // The two-button alert returns true only when "Yes" is chosen.
                if(await DisplayAlertAsync("Question","Are you sure you want to delete?", "Yes","No"))
                {
                    await _dbService.DeletePersonal(selection);
                    listView.ItemsSource = await _dbService.GetPersonal(_patient.Id);
                    // The edit Id is reset after a delete, so a later save does not update the
                    // deleted record.
                    _editPersonalId = 0;
                }
                break;
            default:
                break;
        }
    }
}
