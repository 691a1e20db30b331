/*
 * Lets the user add, edit and delete notification contacts (person, relationship, phone number)
 * for one patient, stored through LocalDbService. The list reloads from the database when the page
 * appears and after each save or delete. The handlers share _editNotificationId: choosing Edit
 * sets it and fills the entry fields, so the next save updates that record instead of inserting
 * one, then resets it to zero.
 */
using System;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using myEMSInfo.Data;

namespace myEMSInfo.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NotificationMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Zero means the form creates a new record; any other value is the Id of the record being
    /// edited.
    /// </summary>
    private int _editNotificationId;
    private Patient _patient;

    public NotificationMaintenance(Patient patient)
	{
		InitializeComponent();
        _dbService = new LocalDbService();

        _patient = patient;
        PatientName.Text = "Notification Info for " + _patient.PatientName + "!";
    }

    protected async override void OnAppearing()
    {
        base.OnAppearing();

        // Reloading here picks up the patient's current records each time the page is shown.
        listView.ItemsSource = await _dbService.GetNotifications(_patient.Id);
    }

    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        //Create new Notifications
        if (_editNotificationId == 0)
        {
            // A null or empty Person skips the insert, but the fields are still cleared and the
            // list reloaded below.
            if (Person.Text != null && Person.Text != "")
            {
                Notifications notifications = new Notifications()
                {
                    Person = Person.Text,
                    PhoneNumber = PhoneNumber.Text,
                    Relationship = Relationship.Text,
                    PatientID = _patient.Id,
                };
                await _dbService.CreateNotifications(notifications);
            }
        }
        //Update the current Notifications
        else
        {
            Notifications notifications = new Notifications()
            {
                Id = _editNotificationId,
                PatientID = _patient.Id,
                Person = Person.Text,
                Relationship = Relationship.Text,
                PhoneNumber = PhoneNumber.Text,
            };
            await _dbService.UpdateNotifications(notifications);
            // Returning to zero makes the next save insert again.
            _editNotificationId = 0;
        }
        Person.Text = string.Empty;
        Relationship.Text = string.Empty;
        PhoneNumber.Text = string.Empty;

        listView.ItemsSource = await _dbService.GetNotifications(_patient.Id);
    }

    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection == null)
        {
            return;
        }

        Notifications notifications = e.CurrentSelection.FirstOrDefault() as Notifications;
        if (notifications == null)
        {
            return;
        }
        // Clearing the selection raises this handler again with an empty selection, which the null
        // check above returns on; it also lets the same row be picked again.
        listView.SelectedItem = null;
        string action = await DisplayActionSheet("Action", "Cancel", null, "Edit", "Delete");

        switch (action)
        {
            case "Edit":
                _editNotificationId = notifications.Id;
                Person.Text = notifications.Person;
                Relationship.Text = notifications.Relationship;
                PhoneNumber.Text = notifications.PhoneNumber;

                break;
            case "Delete":
                var answer = await DisplayAlert("Question", "Are you sure you want to delete?", "Yes", "No");
                if (answer)
                {
                    await _dbService.DeleteNotifications(notifications);
                    listView.ItemsSource = await _dbService.GetNotifications(_patient.Id);
                    // Dropping any pending edit means a later save creates a new record rather
                    // than updating the deleted one.
                    _editNotificationId = 0;
                }
                break;
            default:
                break;
        }
    }
}
