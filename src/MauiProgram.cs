/*
 * Builds the MAUI app with the App root and two fonts registered under aliases, then registers
 * services for injection.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using myEMSInfo.Pages;
using myEMSInfo.Data;

namespace myEMSInfo;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder
			.UseMauiApp<App>()
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
			});

        // One database service is shared by every page, while pages are built anew each time they
        // are resolved.
        builder.Services.AddSingleton<LocalDbService>();
        builder.Services.AddTransient<MainPage>();
        builder.Services.AddTransient<AllergyMaintenance>();

        return builder.Build();
	}
}
