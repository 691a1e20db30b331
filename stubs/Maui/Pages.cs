// Stand-in for .NET MAUI pages, Shell, Window and Application: navigation, appearing, the back button and alerts.
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui
{
    public interface IActivationState { }
}

namespace Microsoft.Maui.Controls
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task PushAsync(Page page);
        Task<Page?> PopAsync();
    }

    sealed class Navigator : INavigation
    {
        readonly List<Page> _pages = [];

        public IReadOnlyList<Page> NavigationStack => _pages;

        public Task PushAsync(Page page)
        {
            _pages.Add(page);
            // Pushing shows the page at once and completes synchronously: there is no animation,
            // and the page beneath gets no Disappearing as it would in MAUI.
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page?> PopAsync()
        {
            if (_pages.Count < 2)
                return Task.FromResult<Page?>(null);
            var page = _pages[^1];
            _pages.RemoveAt(_pages.Count - 1);
            _pages[^1].SendAppearing();
            return Task.FromResult<Page?>(page);
        }
    }

    public class Page : VisualElement
    {
        bool _loaded;

        public string? Title { get; set; }

        /// <summary>
        /// Every page here returns the window's one navigator, so pages share a single stack; in
        /// MAUI each page has its own Navigation.
        /// </summary>
        public INavigation Navigation => Application.Current?.Window?.Navigation
            ?? throw new InvalidOperationException("The page is not shown in a window");

        protected virtual void OnAppearing() { }

        protected virtual bool OnBackButtonPressed() => false;

        /// <summary>The hardware back button: true when the page handled it.</summary>
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        internal void SendAppearing()
        {
            OnAppearing();
            if (!_loaded)
            {
                _loaded = true;
                SendLoaded();
            }
        }

        public Task DisplayAlertAsync(string title, string message, string cancel) =>
            StandIn.Alert.Show(title, message, [cancel]);

        public async Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel) =>
            await StandIn.Alert.Show(title, message, [accept, cancel]) == accept;

        public Task<string> DisplayActionSheetAsync(string title, string cancel, string? destruction, params string[] buttons) =>
            StandIn.Alert.Show(title, null, [.. buttons, .. destruction == null ? Array.Empty<string>() : [destruction], cancel]);

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
            DisplayAlertAsync(title, message, accept, cancel);

        public Task<string> DisplayActionSheet(string title, string cancel, string? destruction, params string[] buttons) =>
            DisplayActionSheetAsync(title, cancel, destruction, buttons);
    }

    public class ContentPage : Page
    {
        View? _content;

        public View? Content { get => _content; set => _content = Adopt(value); }

        public override IEnumerable<Element> GetVisualChildren() => _content == null ? [] : [_content];

        internal override void AddChild(object child) => Content = (View)child;
    }

    public class ShellContent : Element
    {
        public string? Title { get; set; }
        public string? Route { get; set; }
        public DataTemplate? ContentTemplate { get; set; }

        internal Page CreatePage(IServiceProvider services) =>
            (Page)ActivatorUtilities.GetServiceOrCreateInstance(services, ContentTemplate!.Type!);
    }

    public class Shell : Page
    {
        internal readonly List<ShellContent> Items = [];

        internal override void AddChild(object child) => Items.Add(Adopt((ShellContent)child));
    }

    public class Window(Page page)
    {
        public INavigation Navigation { get; } = new Navigator();

        internal Page Page { get; } = page;

        internal void Show(IServiceProvider services) =>
            Navigation.PushAsync(Page is Shell shell ? shell.Items[0].CreatePage(services) : Page);
    }

    public class Application : Element
    {
        public Application() => Current = this;

        public static Application? Current { get; private set; }

        public ResourceDictionary? Resources { get; set; }

        /// <summary>The window the app shows; its navigation stack holds the pages, the first at the bottom.</summary>
        public Window? Window { get; private set; }

        /// <summary>
        /// MAUI's default builds a window from MainPage; this stub has no MainPage and throws
        /// unless the app overrides it.
        /// </summary>
        protected virtual Window CreateWindow(IActivationState? activationState) =>
            throw new NotImplementedException("The app creates its window");

        internal void Start(IServiceProvider services)
        {
            Window = CreateWindow(null);
            Window.Show(services);
        }
    }
}

namespace StandIn
{
    /// <summary>An alert or action sheet that a page shows, waiting for the user's answer.</summary>
    public sealed class Alert
    {
        readonly TaskCompletionSource<string> _answer = new();

        Alert(string title, string? message, IReadOnlyList<string> answers) =>
            (Title, Message, Answers) = (title, message, answers);

        /// <summary>The alert on the screen, if any.</summary>
        public static Alert? Open { get; private set; }

        public string Title { get; }
        public string? Message { get; }
        public IReadOnlyList<string> Answers { get; }

        internal static Task<string> Show(string title, string? message, IReadOnlyList<string> answers)
        {
            Open = new Alert(title, message, answers);
            return Open._answer.Task;
        }

        public void Answer(string answer)
        {
            Open = null;
            _answer.SetResult(answer);
        }

        internal static void Close() => Open = null;
    }
}
