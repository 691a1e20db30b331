// Stand-in for .NET MAUI XAML: loads a class's embedded .xaml at run time and builds its element tree,
// with bindings, data templates, arrays, property elements, attached properties and event handlers.
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Maui.Controls
{
    public class DataTemplate
    {
        readonly Func<object> _create;

        public DataTemplate(Type type)
        {
            Type = type;
            _create = () => Activator.CreateInstance(type)!;
        }

        internal DataTemplate(Func<object> create) => _create = create;

        internal Type? Type { get; }

        public object CreateContent() => _create();
    }

    public class ResourceDictionary : Element
    {
        public ICollection<ResourceDictionary> MergedDictionaries { get; } = [];

        public string? Source { get; set; }
    }
}

namespace Microsoft.Maui.Controls.Xaml
{
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is ignored: the XAML is always read at run time by XamlLoader, never
        /// compiled.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    /// <summary>Called by the generated InitializeComponent: builds the x:Class's XAML onto it, returns its x:Names.</summary>
    public static class XamlLoader
    {
        static readonly ConcurrentDictionary<Assembly, Dictionary<string, (string Name, XElement Root)>> ClassFiles = new();

        /// <summary>
        /// Unlike MAUI's compiled XAML, the tree is built by reflection from the embedded .xaml
        /// whose root x:Class equals the type's full name.
        /// </summary>
        public static IReadOnlyDictionary<string, object> Load(object root, Type type)
        {
            var files = ClassFiles.GetOrAdd(type.Assembly, assembly => assembly.GetManifestResourceNames()
                .Where(name => name.EndsWith(".xaml"))
                .Select(name => (Name: name, Root: Read(assembly, name).Root!))
                .Where(file => file.Root.Attribute(Builder.X + "Class") != null)
                .ToDictionary(file => (string)file.Root.Attribute(Builder.X + "Class")!));
            if (!files.TryGetValue(type.FullName!, out var file))
                throw new InvalidOperationException($"No embedded XAML has x:Class=\"{type.FullName}\"");
            var builder = new Builder(root, type.Assembly, file.Name);
            builder.Fill(root, file.Root);
            return builder.Names;
        }

        internal static XDocument Read(Assembly assembly, string name)
        {
            using var stream = assembly.GetManifestResourceStream(name)
                ?? throw new InvalidOperationException($"No embedded XAML named {name}");
            return XDocument.Load(stream);
        }
    }

    sealed class Builder(object root, Assembly app, string file)
    {
        internal static readonly XNamespace Maui = "http://schemas.microsoft.com/dotnet/2021/maui";
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public readonly Dictionary<string, object> Names = [];

        object Create(XElement element)
        {
            if (element.Name == X + "String")
                return element.Value;
            if (element.Name == X + "Array")
                return element.Elements().Select(Create).ToList();
            if (element.Name == Maui + "DataTemplate")
            {
                var content = element.Elements().Single();
                return new DataTemplate(() => Create(content));
            }
            var instance = Activator.CreateInstance(ResolveType(element.Name, element))!;
            Fill(instance, element);
            return instance;
        }

        public void Fill(object target, XElement element)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
                Apply(target, attribute);
            foreach (var child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                    SetPropertyElement(target, child);
                else
                    ((Element)target).AddChild(Create(child));
            }
        }

        void SetPropertyElement(object target, XElement element)
        {
            var owner = ResolveType(element.Name.Namespace + element.Name.LocalName.Split('.')[0], element);
            var property = owner.IsInstanceOfType(target) ? owner.GetProperty(element.Name.LocalName.Split('.')[1]) : null;
            if (property == null)
                throw Error(element, $"no property {element.Name.LocalName} on {target.GetType().Name}");
            var values = element.Elements().Select(Create).ToList();
            if (property.CanWrite)
                property.SetValue(target, values.Single());
            else
                foreach (var value in values)
                    ((IList)property.GetValue(target)!).Add(value);
        }

        void Apply(object target, XAttribute attribute)
        {
            var name = attribute.Name.LocalName;
            var value = attribute.Value;
            var type = target.GetType();
            if (attribute.Name.Namespace == X)
            {
                // Only x:Name and x:Class are known here; x:Key, x:DataType and other x:
                // attributes that MAUI accepts throw.
                if (name == "Name")
                    Names[value] = target;
                else if (name != "Class")
                    throw Error(attribute.Parent!, $"x:{name} is not known");
            }
            else if (name.Contains('.'))
            {
                var parts = name.Split('.');
                var setter = ResolveType(Maui + parts[0], attribute.Parent!).GetMethod("Set" + parts[1], BindingFlags.Public | BindingFlags.Static)
                    ?? throw Error(attribute.Parent!, $"no attached property {name}");
                // The attached property's setter gets the raw attribute string; MAUI would convert
                // it to the property's type first.
                setter.Invoke(null, [target, value]);
            }
            else if (type.GetEvent(name) is EventInfo handler)
            {
                var method = root.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw Error(attribute.Parent!, $"no method {value} on {root.GetType().Name} for {name}");
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType!, root, method));
            }
            else if (type.GetProperty(name) is PropertyInfo property && property.CanWrite)
            {
                if (target is ResourceDictionary dictionary && name == "Source")
                {
                    var path = value.StartsWith('/') ? value[1..] : Path.Combine(Path.GetDirectoryName(file)!, value).Replace('\\', '/');
                    new Builder(dictionary, app, path).Fill(dictionary, XamlLoader.Read(app, path).Root!);
                }
                SetValue(target, property, value, attribute.Parent!);
            }
            else
                throw Error(attribute.Parent!, $"no property, bindable property or event \"{name}\" on {type.Name}");
        }

        void SetValue(object target, PropertyInfo property, string text, XElement element)
        {
            if (!text.StartsWith('{'))
            {
                property.SetValue(target, Convert(text, property.PropertyType, element));
                return;
            }
            var body = text.Trim('{', '}').Trim();
            var space = body.IndexOf(' ');
            var kind = space < 0 ? body : body[..space];
            var arguments = space < 0 ? "" : body[(space + 1)..];
            switch (kind)
            {
                case "Binding":
                    string? path = null, format = null;
                    foreach (var part in SplitArguments(arguments))
                    {
                        var equals = part.IndexOf('=');
                        var key = equals < 0 ? "Path" : part[..equals].Trim();
                        var argument = (equals < 0 ? part : part[(equals + 1)..]).Trim().Trim('\'');
                        // Only Path and StringFormat are taken; Mode, Converter, Source and other
                        // Binding settings that MAUI allows throw.
                        if (key == "Path")
                            path = argument;
                        else if (key == "StringFormat")
                            format = argument;
                        else
                            throw Error(element, $"Binding {key} is not known");
                    }
                    var bindable = (Element)target;
                    bindable.Bindings.Add((property, path ?? throw Error(element, "Binding without a path"), format));
                    bindable.ApplyBindings();
                    break;
                case "DataTemplate":
                    property.SetValue(target, new DataTemplate(ResolveType(arguments.Trim(), element)));
                    break;
                default:
                    // StaticResource, x:Static, OnPlatform and the other markup extensions MAUI
                    // has throw here.
                    throw Error(element, $"markup extension {kind} is not known");
            }
        }

        static IEnumerable<string> SplitArguments(string arguments)
        {
            var start = 0;
            var quoted = false;
            for (var i = 0; i < arguments.Length; i++)
            {
                if (arguments[i] == '\'')
                    quoted = !quoted;
                else if (arguments[i] == ',' && !quoted)
                {
                    yield return arguments[start..i];
                    start = i + 1;
                }
            }
            if (start < arguments.Length)
                yield return arguments[start..];
        }

        object? Convert(string text, Type type, XElement element)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text.Replace('|', ','), ignoreCase: true);
            if (type == typeof(DateTime))
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            // Only strings, enums and DateTime convert; numbers, bools, colors and the other types
            // that MAUI's type converters handle throw.
            throw Error(element, $"cannot make a {type.Name} of \"{text}\"");
        }

        Type ResolveType(string prefixed, XElement element)
        {
            var colon = prefixed.IndexOf(':');
            var prefix = colon < 0 ? "" : prefixed[..colon];
            var ns = prefix == "" ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(prefix)
                ?? throw Error(element, $"no xmlns:{prefix}");
            return ResolveType(ns + prefixed[(colon + 1)..], element);
        }

        Type ResolveType(XName name, XElement element)
        {
            // The assembly= part of a clr-namespace is dropped: the type is sought in the stub
            // assembly, then in the app's.
            var clr = name.Namespace == Maui ? "Microsoft.Maui.Controls"
                : name.NamespaceName.Split(';')[0].Replace("clr-namespace:", "");
            var fullName = clr + "." + name.LocalName;
            return typeof(Builder).Assembly.GetType(fullName) ?? app.GetType(fullName)
                ?? throw Error(element, $"type {fullName} is not known");
        }

        Exception Error(XElement element, string message) =>
            new InvalidOperationException($"{file}, <{element.Name.LocalName}>: {message}");
    }
}
