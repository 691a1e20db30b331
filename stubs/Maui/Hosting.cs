// Stand-in for .NET MAUI hosting: the builder that registers the app and its services and builds the MauiApp.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

namespace Microsoft.Maui.Hosting
{
    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string? alias = null);
    }

    public sealed class MauiApp
    {
        internal MauiApp(IServiceProvider services) => Services = services;

        public IServiceProvider Services { get; }

        public static MauiAppBuilder CreateBuilder() => new();
    }

    public sealed class MauiAppBuilder : IFontCollection
    {
        internal MauiAppBuilder() { }

        public IServiceCollection Services { get; } = new ServiceCollection();

        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate)
        {
            configureDelegate(this);
            return this;
        }

        /// <summary>Fonts are a renderer's matter: the stand-in only takes note of them.</summary>
        IFontCollection IFontCollection.AddFont(string filename, string? alias) => this;

        public MauiApp Build() => new(Services.BuildServiceProvider());
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    using Microsoft.Maui.Hosting;

    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder) where TApp : Application
        {
            builder.Services.AddSingleton<Application, TApp>();
            return builder;
        }
    }
}
