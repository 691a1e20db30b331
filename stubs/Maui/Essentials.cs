// Stand-in for .NET MAUI Essentials: the app's data folder and packaged files, the main thread, and the phone's
// dialler, messaging and file viewer, which here only report what they were asked (StandIn.Phone.Requests).
namespace Microsoft.Maui.Storage
{
    public static class FileSystem
    {
        /// <summary>The environment variable that names the app's data folder.</summary>
        public const string AppDataVariable = "MAUI_APP_DATA";

        public static string AppDataDirectory
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(AppDataVariable) is { Length: > 0 } named ? named
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "myEMSInfo");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>A file packaged with the app (its Resources/Raw, copied beside the program).</summary>
        public static Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    public class ReadOnlyFile(string fullPath)
    {
        public string FullPath { get; } = fullPath;
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public class FeatureNotSupportedException(string? message = null) : NotSupportedException(message) { }

    public class OpenFileRequest
    {
        public Microsoft.Maui.Storage.ReadOnlyFile? File { get; set; }
    }

    public static class MainThread
    {
        /// <summary>Runs the action on the main thread: at once when called there, else when the thread gets to it.</summary>
        public static void BeginInvokeOnMainThread(Action action)
        {
            var main = StandIn.Dispatcher.Main!;
            if (main.IsCurrent)
                action();
            else
                main.Post(_ => action(), null);
        }
    }

    public static class Launcher
    {
        public static Task<bool> OpenAsync(OpenFileRequest request)
        {
            StandIn.Phone.Report($"file viewer opens {request.File?.FullPath}");
            // This always reports success without opening anything. MAUI's result tells whether
            // the file could be opened.
            return Task.FromResult(true);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel.Communication
{
    public interface IPhoneDialer
    {
        bool IsSupported { get; }
        void Open(string number);
    }

    public static class PhoneDialer
    {
        public static IPhoneDialer Default { get; } = new StandIn.Phone();
    }

    public class SmsMessage(string? body, IEnumerable<string>? recipients)
    {
        public string? Body { get; } = body;
        public List<string> Recipients { get; } = recipients?.ToList() ?? [];
    }

    public interface ISms
    {
        bool IsComposeSupported { get; }
        Task ComposeAsync(SmsMessage? message);
    }

    public static class Sms
    {
        public static ISms Default { get; } = new StandIn.Phone();
    }
}

namespace StandIn
{
    using Microsoft.Maui.ApplicationModel.Communication;

    /// <summary>The phone's dialler and messaging: each request is reported, not carried out.</summary>
    public sealed class Phone : IPhoneDialer, ISms
    {
        static readonly List<string> Asked = [];

        /// <summary>
        /// Always true here. MAUI reports whether the device can actually dial.
        /// </summary>
        public bool IsSupported => true;
        public bool IsComposeSupported => true;

        /// <summary>Like a phone's dialler, refuses a missing or blank number.</summary>
        public void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            Report($"dialler calls {number}");
        }

        public Task ComposeAsync(SmsMessage? message)
        {
            Report($"messaging composes \"{message?.Body}\" to {string.Join(", ", message?.Recipients ?? [])}");
            return Task.CompletedTask;
        }

        internal static void Report(string request)
        {
            lock (Asked)
                Asked.Add(request);
        }

        /// <summary>What the app asked of the phone since the last call.</summary>
        public static IReadOnlyList<string> TakeRequests()
        {
            lock (Asked)
            {
                var requests = Asked.ToList();
                Asked.Clear();
                return requests;
            }
        }
    }
}
