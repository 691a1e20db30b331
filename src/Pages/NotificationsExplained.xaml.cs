/*
 * Code-behind of a XAML page whose constructor only loads its markup.
 */
namespace myEMSInfo.Pages;

public partial class NotificationsExplained : ContentPage
{
    public NotificationsExplained()
    {
        InitializeComponent();
    }
}
