// Stand-in for .NET MAUI controls: the elements, properties and events that myEMSInfo's code and XAML use.
// Properties that only a renderer reads (sizes, colours, margins, alignment, fonts) keep the text as written.
using System.Collections;
using System.Reflection;

namespace Microsoft.Maui.Controls
{
    public class Element
    {
        object? _bindingContext;
        bool _hasBindingContext;
        internal readonly List<(PropertyInfo Property, string Path, string? Format)> Bindings = [];

        internal Element? Parent { get; set; }

        public object? BindingContext
        {
            get => _hasBindingContext ? _bindingContext : Parent?.BindingContext;
            set
            {
                _bindingContext = value;
                _hasBindingContext = true;
                ApplyBindings();
            }
        }

        /// <summary>The children a screen shows, in order: what a finger or an eye reaches from here.</summary>
        public virtual IEnumerable<Element> GetVisualChildren() => [];

        internal virtual void AddChild(object child) =>
            throw new InvalidOperationException($"{GetType().Name} holds no content");

        internal T Adopt<T>(T child) where T : Element?
        {
            if (child != null)
            {
                child.Parent = this;
                child.ApplyBindings();
            }
            return child;
        }

        internal void ApplyBindings()
        {
            var context = BindingContext;
            if (context != null)
                foreach (var (property, path, format) in Bindings)
                {
                    var source = context.GetType().GetProperty(path);
                    if (source == null)
                        continue;
                    var value = source.GetValue(context);
                    if (format != null)
                        value = string.Format(format, value);
                    property.SetValue(this, property.PropertyType == typeof(string) ? value?.ToString() : value);
                }
            foreach (var child in GetVisualChildren())
                if (!child._hasBindingContext)
                    child.ApplyBindings();
        }
    }

    public class VisualElement : Element
    {
        internal static VisualElement? FocusedElement;

        public string? BackgroundColor { get; set; }
        public string? WidthRequest { get; set; }
        public string? HeightRequest { get; set; }
        public bool IsFocused => FocusedElement == this;

        public event EventHandler? Loaded;

        /// <summary>
        /// Here focus always succeeds and only records this element as the focused one. In MAUI the
        /// result depends on whether the platform view could take focus.
        /// </summary>
        public bool Focus()
        {
            FocusedElement = this;
            return true;
        }

        internal void SendLoaded() => Loaded?.Invoke(this, EventArgs.Empty);
    }

    public class View : VisualElement
    {
        public string? Margin { get; set; }
        public string? HorizontalOptions { get; set; }
        public string? VerticalOptions { get; set; }
    }

    public abstract class Layout : View
    {
        readonly List<View> _children = [];

        public string? Padding { get; set; }

        public override IEnumerable<Element> GetVisualChildren() => _children;

        internal override void AddChild(object child) => _children.Add(Adopt((View)child));
    }

    public class StackLayout : Layout { }

    public class VerticalStackLayout : Layout { }

    public class HorizontalStackLayout : Layout { }

    public class FlexLayout : Layout
    {
        public Microsoft.Maui.Layouts.FlexDirection Direction { get; set; }

        /// <summary>
        /// SetBasis and SetGrow ignore their arguments here. MAUI stores them as attached
        /// properties that size the child within the flex layout.
        /// </summary>
        public static void SetBasis(Element bindable, string value) { }

        public static void SetGrow(Element bindable, string value) { }
    }

    public static class SemanticProperties
    {
        /// <summary>
        /// The hint is dropped here, while MAUI keeps it for screen readers.
        /// </summary>
        public static void SetHint(Element bindable, string value) { }
    }

    public class ContentView : View
    {
        View? _content;

        public View? Content { get => _content; set => _content = Adopt(value); }

        public override IEnumerable<Element> GetVisualChildren() => _content == null ? [] : [_content];

        internal override void AddChild(object child) => Content = (View)child;
    }

    public enum ScrollOrientation { Vertical, Both }

    public class ScrollView : ContentView
    {
        public ScrollOrientation Orientation { get; set; }
    }

    public class Label : View
    {
        public string? Text { get; set; }
        public string? FontSize { get; set; }
        public string? FontAttributes { get; set; }
        public string? TextColor { get; set; }
        public string? HorizontalTextAlignment { get; set; }
        public string? VerticalTextAlignment { get; set; }
    }

    public class Button : View
    {
        public string? Text { get; set; }
        public string? FontSize { get; set; }
        public string? FontAttributes { get; set; }

        public event EventHandler? Clicked;

        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class ImageButton : View
    {
        public string? Source { get; set; }
        public string? Aspect { get; set; }
        public object? CommandParameter { get; set; }

        public event EventHandler? Clicked;

        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Entry : View
    {
        public string? Text { get; set; }
        public string? Placeholder { get; set; }
        public string? Keyboard { get; set; }
    }

    public class Editor : View
    {
        public string? Text { get; set; }
        public string? Placeholder { get; set; }
    }

    public class Picker : View
    {
        int _selectedIndex = -1;

        public string? Title { get; set; }
        public IList? ItemsSource { get; set; }

        /// <summary>
        /// MAUI clamps the index to the range from -1 to the last item. This stub stores any value,
        /// so an index past the end leaves SelectedItem null.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (value == _selectedIndex)
                    return;
                _selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object? SelectedItem
        {
            get => _selectedIndex >= 0 && ItemsSource != null && _selectedIndex < ItemsSource.Count ? ItemsSource[_selectedIndex] : null;
            set => SelectedIndex = ItemsSource?.IndexOf(value) ?? -1;
        }

        public event EventHandler? SelectedIndexChanged;
    }

    public class DatePicker : View
    {
        public DateTime? Date { get; set; } = DateTime.Today;
        public DateTime? MinimumDate { get; set; }
        public DateTime? MaximumDate { get; set; }
    }

    public enum SelectionMode { None, Single }

    public class SelectionChangedEventArgs(IReadOnlyList<object> currentSelection) : EventArgs
    {
        public IReadOnlyList<object> CurrentSelection { get; } = currentSelection;
    }

    public class CollectionView : View
    {
        IEnumerable? _itemsSource;
        object? _selectedItem;
        List<(object Item, View View)>? _itemViews;
        Element? _emptyView;
        DataTemplate? _itemTemplate;

        public IEnumerable? ItemsSource
        {
            get => _itemsSource;
            set
            {
                // As on a phone, only the main thread may touch a view.
                if (StandIn.Dispatcher.Main is { IsCurrent: false })
                    throw new InvalidOperationException("Only the main thread may touch a view.");
                _itemsSource = value;
                _selectedItem = null;
                _itemViews = null;
            }
        }

        public DataTemplate? ItemTemplate
        {
            get => _itemTemplate;
            set
            {
                _itemTemplate = value;
                _itemViews = null;
            }
        }

        public SelectionMode SelectionMode { get; set; }

        public object? EmptyView
        {
            get => _emptyView;
            // The cast throws for a string. MAUI also accepts a string as the empty view and shows
            // it as text.
            set => _emptyView = Adopt((Element?)value);
        }

        public object? SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(value, _selectedItem))
                    return;
                _selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(value == null ? [] : [value]));
            }
        }

        public event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

        /// <summary>Each record of ItemsSource with the view its ItemTemplate makes of it.</summary>
        public IReadOnlyList<(object Item, View View)> ItemViews
        {
            get
            {
                if (_itemViews == null)
                {
                    _itemViews = [];
                    foreach (var item in _itemsSource ?? Array.Empty<object>())
                    {
                        // With no ItemTemplate set, this throws as soon as there is an item. MAUI
                        // instead shows each item's text.
                        var view = (View)ItemTemplate!.CreateContent();
                        view.Parent = this;
                        view.BindingContext = item;
                        _itemViews.Add((item, view));
                    }
                }
                return _itemViews;
            }
        }

        public override IEnumerable<Element> GetVisualChildren() => ItemViews.Count > 0
            ? ItemViews.Select(itemView => (Element)itemView.View)
            : _emptyView == null ? [] : [_emptyView];
    }
}

namespace Microsoft.Maui.Controls.Shapes
{
    public class Line : View
    {
        public string? X1 { get; set; }
        public string? Y1 { get; set; }
        public string? X2 { get; set; }
        public string? Y2 { get; set; }
        public string? StrokeThickness { get; set; }
    }
}

namespace Microsoft.Maui.Layouts
{
    public enum FlexDirection { Column }
}
