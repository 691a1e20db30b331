/*
 * Lists patients from a local database service and lets the user add, rename or delete them on one
 * page. The constructor loads the list on the main thread. Save creates a patient when no edit is
 * pending and otherwise updates the chosen one, then clears the entry and reloads the list.
 * Tapping a row offers Edit, which arms the next save as an update, or Delete after confirmation.
 */
using myEMSInfo.Data;
namespace myEMSInfo.Pages;

public partial class PatientMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;

    /// <summary>
    /// Zero means the next save creates a patient; any other value is the Id being edited.
    /// </summary>
    private int _editPatientId = 0;

    public PatientMaintenance()
	{
		InitializeComponent();
        _dbService = new LocalDbService();
        PatientNameTitle.Text = "Patients";
        MainThread.BeginInvokeOnMainThread(async () => listView.ItemsSource = await _dbService.GetPatients());
	}

    protected override bool OnBackButtonPressed()
    {
        if (Navigation.NavigationStack.Count > 1)
        {
            // Pops this page when a previous page exists and reports the back press as handled.
            Navigation.PopAsync();
            return true;
        }
        return base.OnBackButtonPressed();
    }
    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        if (_editPatientId == 0)
        {
            if (PatientName.Text != null && PatientName.Text != "")
            {
                await _dbService.Create(new Patient { PatientName = PatientName.Text });
            }
        }
        else
        {
            await _dbService.Update(new Patient { Id = _editPatientId, PatientName = PatientName.Text });
            // Returns to create mode so the next save adds a new patient.
            _editPatientId = 0;
        }
        PatientName.Text = string.Empty;
        listView.ItemsSource = await _dbService.GetPatients();
    }

    private async void listView_ItemTapped(object? sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection == null)
            return;

        var patient = e.CurrentSelection.FirstOrDefault() as Patient;
        if (patient == null)
            return;

        // Clearing the selection lets the same row be tapped again; the change event it raises has
        // no selection and returns early above.
        listView.SelectedItem = null;
        var action = await DisplayActionSheetAsync("Action", "Cancel", null, "Edit", "Delete");
        switch (action)
        {
            case "Edit":
                _editPatientId = patient.Id;
                PatientName.Text = patient.PatientName;
                break;
            case "Delete":
                if (await DisplayAlertAsync("Question", "Are you sure you want to delete?", "Yes", "No"))
                {
                    await _dbService.Delete(patient);
                    listView.ItemsSource = await _dbService.GetPatients();
                    // Leaves edit mode in case the deleted patient was the one being edited.
                    _editPatientId = 0;
                }
                break;
        }
    }
}
