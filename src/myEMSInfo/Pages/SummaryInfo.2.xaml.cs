using myEMSInfo.Models;
using Microsoft.Maui.Devices;

namespace myEMSInfo.Pages;

public partial class SummaryInfo : ContentPage
{
    public SummaryInfo()
    {
        InitializeComponent();
        BindingContext = DatabaseService.Instance.EMSInformation;
    }

    private async void OnEmergencyContactClicked(object sender, EventArgs e)
    {
        try
        {
            PhoneDialer.Default.Open(DatabaseService.Instance.EMSInformation.EmergencyNumber);
        }
        catch (Exception ex)
        {
        }
    }

    private async void OnGuardianContactClicked(object sender, EventArgs e)
    {
        try
        {
            PhoneDialer.Default.Open(DatabaseService.Instance.EMSInformation.GuardianNumber);
        }
        catch (Exception ex)
        {
        }
    }
}
