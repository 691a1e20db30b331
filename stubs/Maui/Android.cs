// Stand-in for the Android host of a .NET MAUI app: the attributes that name the application and the launcher
// activity, MauiApplication (builds the MauiApp) and MauiAppCompatActivity (shows the App's window).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { SingleTop }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
    }
}

namespace Android.OS
{
    public sealed class Bundle { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }
}

namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant { }
}

namespace Microsoft.Maui
{
    public abstract class MauiApplication
    {
        protected MauiApplication(IntPtr handle, Android.Runtime.JniHandleOwnership ownership) { }

        internal static MauiApplication? Current { get; private set; }

        internal MauiApp? App { get; private set; }

        protected abstract MauiApp CreateMauiApp();

        /// <summary>Android calls it once the application object exists.</summary>
        public virtual void OnCreate()
        {
            Current = this;
            App = CreateMauiApp();
        }
    }

    public class MauiAppCompatActivity
    {
        /// <summary>Android calls it when the activity starts: the App is made and shows its window.</summary>
        public virtual void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
            var services = MauiApplication.Current?.App?.Services
                ?? throw new InvalidOperationException("The MauiApplication has not been created");
            services.GetRequiredService<Microsoft.Maui.Controls.Application>().Start(services);
        }
    }
}
