/*
 * Starts the app by giving its first window an AppShell as the root page.
 */
namespace myEMSInfo;

public partial class App : Microsoft.Maui.Controls.Application
{
	public App()
	{
		InitializeComponent();
	}

	protected override Microsoft.Maui.Controls.Window CreateWindow(Microsoft.Maui.IActivationState? activationState)
	{
		return new Microsoft.Maui.Controls.Window(new AppShell());
	}
}
