/*
 * A MAUI page that lists, adds, edits and deletes family medical history records for one patient
 * through LocalDbService. The patient given to the constructor scopes every load and save by its
 * Id. _editFamMedHistoryId is the state shared by the tap handler and the save handler: zero makes
 * save create a new record, and any other value makes it update that record. The list is reloaded
 * from the database on appearing, after saving and after a confirmed delete.
 */
using Microsoft.Maui.Controls;
using myEMSInfo.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace myEMSInfo.Pages;

public partial class FamMedHistoryMaintenance : ContentPage
{
    private readonly LocalDbService _dbService;
    /// <summary>
    /// Zero means no record is being edited; choosing Edit sets it, and an update or a confirmed
    /// delete clears it.
    /// </summary>
    private int _editFamMedHistoryId;
    private Patient _patient;
    public FamMedHistoryMaintenance(Patient patient)
    {
        InitializeComponent();
        _dbService = new LocalDbService();
        _patient = patient;
        PatientName.Text = "Family Medical Info for " + _patient.PatientName+"!";
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        listView.ItemsSource = await _dbService.GetFamMedHistory(_patient.Id);
    }

    private async void saveButton_Clicked(object sender, EventArgs e)
    {
        // Blank ages are written back as "0" so they parse to zero; non-numeric text also becomes
        // zero through TryParse below.
        if (AgeDeath.Text == null|| AgeDeath.Text=="")
        {
            AgeDeath.Text = "0";
        }
        if (AgeDiagnosis.Text == null || AgeDiagnosis.Text=="")
        {
            AgeDiagnosis.Text = "0";
        }
        if (_editFamMedHistoryId == 0)
        {
            // A new record is created only when MajorCondition has text, but the form is still
            // cleared when it is blank.
            if (MajorCondition.Text != null && MajorCondition.Text != "")
            {
                await _dbService.CreateFamMedHistory(new FamMedHistory
                {
                    MajorCondition = MajorCondition.Text,
                    AgeDiagnosis = int.TryParse(AgeDiagnosis.Text, out var ageDiagnosis) ? ageDiagnosis : 0,
                    AgeDeath = int.TryParse(AgeDeath.Text, out var ageDeath) ? ageDeath : 0,
                    CauseDeath = CauseDeath.Text,
                    FamilyStructure = FamilyStructure.Text,
                    PatientID = _patient.Id
                });
            }
        }
        else
        {
            await _dbService.UpdateFamMedHistory(new FamMedHistory
            {
                Id = _editFamMedHistoryId,
                PatientID = _patient.Id,
                MajorCondition = MajorCondition.Text,
                AgeDiagnosis = int.TryParse(AgeDiagnosis.Text, out var ageDiagnosis) ? ageDiagnosis : 0,
                AgeDeath = int.TryParse(AgeDeath.Text, out var ageDeath) ? ageDeath : 0,
                CauseDeath = CauseDeath.Text,
                FamilyStructure = FamilyStructure.Text
            });
            // Reset so the next save creates a record instead of updating this one again.
            _editFamMedHistoryId = 0;
        }
        MajorCondition.Text = string.Empty;
        AgeDiagnosis.Text = string.Empty;
        AgeDeath.Text = string.Empty;
        CauseDeath.Text = string.Empty;
        FamilyStructure.Text = string.Empty;
        listView.ItemsSource = await _dbService.GetFamMedHistory(_patient.Id);
    }

    private async void listView_ItemTapped(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection == null)
        {
            return;
        }
        // The page acts only on the first selected item, and only if it is a FamMedHistory.
        FamMedHistory famMedHistory = e.CurrentSelection.FirstOrDefault() as FamMedHistory;
        if (famMedHistory == null)
        {
            return;
        }
        // Clearing the selection lets the same row be chosen again; any event this raises has no
        // item, so the handler returns early.
        listView.SelectedItem = null;
        // Cancel or dismissing the sheet matches neither case, so nothing changes.
        var action = await DisplayActionSheetAsync("Action", "Cancel", null, "Edit", "Delete");
        switch (action)
        {
            case "Edit":
                _editFamMedHistoryId = famMedHistory.Id;
                MajorCondition.Text = famMedHistory.MajorCondition;
                // An age saved from blank input shows here as "0".
                AgeDiagnosis.Text = famMedHistory.AgeDiagnosis.ToString();
                AgeDeath.Text = famMedHistory.AgeDeath.ToString();
                CauseDeath.Text = famMedHistory.CauseDeath;
                FamilyStructure.Text = famMedHistory.FamilyStructure;
                break;
            case "Delete":
                bool answer = await DisplayAlertAsync("Question",
                    "Are you sure you want to delete?",
                    "Yes", "No");
                if (answer)
                {
                    await _dbService.DeleteFamMedHistory(famMedHistory);
                    listView.ItemsSource = await _dbService.GetFamMedHistory(_patient.Id);
                    // Reset in case the deleted record was loaded for editing, so a later save
                    // creates a record instead of updating a deleted Id.
                    _editFamMedHistoryId = 0;
                }
                break;
        }
    }
}
