/*
 * Loads the shell layout whose markup defines the app's navigation structure.
 */
namespace myEMSInfo
{
    public partial class AppShell : Microsoft.Maui.Controls.Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
