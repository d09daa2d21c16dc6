// Stand-in for the phone's framework: the Silverlight System.Windows surface that the app, its XAML and the
// console phone use; headless.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class DataTemplate { internal XElement Xaml; internal object Root; }

    /// <summary>
    /// This prints and returns at once with no result, whereas the real MessageBox.Show blocks on a
    /// dialog and returns a MessageBoxResult.
    /// </summary>
    public static class MessageBox { public static void Show(string text) => Console.WriteLine("MessageBox: " + text); }

    public class Application
    {
        public Application() => Current = this;
        public static Application Current { get; private set; }
        public Dictionary<string, object> Resources { get; } = new();
        public static void LoadComponent(object component, Uri resourceLocator) =>
            Xaml.Fill(component, Xaml.Read(component.GetType().Assembly, resourceLocator), component);
    }

    public class UIElement { public Visibility Visibility { get; set; } }

    public class FrameworkElement : UIElement
    {
        object dataContext;
        internal readonly List<(Reflection.PropertyInfo Property, string Path, IValueConverter Converter)> Bindings = new();
        public string Name { get; set; }
        public object Tag { get; set; }
        public FrameworkElement Parent { get; internal set; }
        internal virtual IEnumerable<FrameworkElement> Kids => Enumerable.Empty<FrameworkElement>();

        // Inherited from the parent; setting it applies the bindings of this element and all under it
        public object DataContext
        {
            get => dataContext ?? Parent?.DataContext;
            set { dataContext = value; Apply(); }
        }

        /// <summary>
        /// Bindings are applied only when a DataContext is set, so later changes on the source
        /// reach no element, unlike Silverlight bindings, which follow change notifications.
        /// </summary>
        void Apply()
        {
            foreach (var (property, path, converter) in Bindings)
            {
                object value = DataContext;
                // A path that names a missing property throws here, whereas Silverlight leaves a
                // failed binding unset without an exception.
                foreach (var part in path.Split('.', StringSplitOptions.RemoveEmptyEntries)) value = value?.GetType().GetProperty(part).GetValue(value);
                if (converter != null) value = converter.Convert(value, property.PropertyType, null, CultureInfo.CurrentCulture);
                property.SetValue(this, property.PropertyType == typeof(string) ? value?.ToString() : value);
            }
            foreach (var kid in Kids.ToList()) kid.Apply();
        }

        public object FindName(string name) =>
            Name == name ? this : Kids.Select(k => k.FindName(name)).FirstOrDefault(f => f != null);
    }

    // The XAML loader: builds the tree onto an object; events hook the root object's methods
    static class Xaml
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static XElement Read(Reflection.Assembly assembly, Uri uri) =>
            XElement.Load(assembly.GetManifestResourceStream(uri.OriginalString.TrimStart('/')));

        internal static object Create(XElement x, object root)
        {
            if (x.Name.LocalName == "DataTemplate") return new DataTemplate { Xaml = x.Elements().First(), Root = root };
            string ns = x.Name.NamespaceName;
            ns = ns.StartsWith("clr-namespace:") ? ns.Substring(14).Split(';')[0] : "System.Windows.Controls";
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(ns + "." + x.Name.LocalName)).First(t => t != null);
            object created = Activator.CreateInstance(type);
            Fill(created, x, root);
            return created;
        }

        internal static void Fill(object target, XElement x, object root)
        {
            var type = target.GetType();
            foreach (var a in x.Attributes())
            {
                if (a.IsNamespaceDeclaration || (a.Name.Namespace != XNamespace.None && a.Name != X + "Name")) continue;
                var evt = type.GetEvent(a.Name.LocalName);
                var property = type.GetProperty(a.Name.LocalName);
                if (evt != null)
                    evt.AddEventHandler(target, root.GetType().GetMethod(a.Value, Reflection.BindingFlags.Instance | Reflection.BindingFlags.NonPublic).CreateDelegate(evt.EventHandlerType, root));
                else if (property != null && Regex.Match(a.Value, @"^\{Binding\s*([\w.]*)(?:, Converter=(.+))?\}$") is { Success: true } m)
                    ((FrameworkElement)target).Bindings.Add((property, m.Groups[1].Value, m.Groups[2].Success ? (IValueConverter)Value(m.Groups[2].Value, null) : null));
                else if (property != null && Value(a.Value, property.PropertyType) is object value)
                    property.SetValue(target, value);
            }
            foreach (var c in x.Elements())
            {
                string[] parts = c.Name.LocalName.Split('.');
                if (parts.Length == 2)
                {
                    var property = type.GetProperty(parts[1]);
                    if (property?.GetValue(target) is IDictionary resources)
                        foreach (var r in c.Elements()) resources[(string)r.Attribute(X + "Key")] = Create(r, root);
                    else property?.SetValue(target, Create(c.Elements().First(), root));
                    continue;
                }
                object child = Create(c, root);
                if (child is FrameworkElement element) element.Parent = target as FrameworkElement;
                if ((type.GetProperty("Children") ?? type.GetProperty("Buttons"))?.GetValue(target) is IList list) list.Add(child);
                else type.GetProperty("Content").SetValue(target, child);
            }
        }

        // An attribute's text as a value of the property's type; null where a resource is not found
        static object Value(string text, Type type)
        {
            var m = Regex.Match(text, @"^\{StaticResource (\w+)\}$");
            // Silverlight fails the XAML load when a StaticResource key is missing.
            if (m.Success) return Application.Current.Resources.GetValueOrDefault(m.Groups[1].Value);
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum) return Enum.Parse(type, text);
            return type == typeof(object) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        static Color Of(byte r, byte g, byte b) => new Color { A = 255, R = r, G = g, B = b };
        public static Color Red => Of(255, 0, 0);
        public static Color Yellow => Of(255, 255, 0);
        public static Color Green => Of(0, 128, 0);
        public static Color White => Of(255, 255, 255);
    }

    public class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) => Color = color;
        public Color Color { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    // The page stack: Navigate creates the page of the XAML at that path
    public class NavigationService
    {
        readonly Stack<(Uri Source, Page Page)> pages = new();
        public Uri CurrentSource => pages.Peek().Source;
        public object Content => pages.Peek().Page;
        public bool CanGoBack => pages.Count > 1;

        /// <summary>
        /// Navigation runs synchronously, so the page is built and told of the navigation before
        /// Navigate returns, and nothing is returned, whereas the real Navigate is asynchronous and
        /// returns a bool.
        /// </summary>
        public void Navigate(Uri source)
        {
            var assembly = Application.Current.GetType().Assembly;
            var page = (Page)Activator.CreateInstance(assembly.GetType((string)Xaml.Read(assembly, source).Attribute(Xaml.X + "Class")));
            page.NavigationService = this;
            pages.Push((source, page));
            page.NavigatedTo();
        }

        public void GoBack()
        {
            pages.Pop();
            pages.Peek().Page.NavigatedTo();
        }
    }
}

namespace System.Windows.Controls
{
    public class TextChangedEventArgs : RoutedEventArgs { }
    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    /// <summary>
    /// Focus always reports success and moves no focus, unlike Silverlight, which returns false
    /// when the control can't take focus.
    /// </summary>
    public class Control : FrameworkElement { public bool Focus() => true; }

    public class ContentControl : Control
    {
        public object Content { get; set; }
        internal override IEnumerable<FrameworkElement> Kids => Content is FrameworkElement f ? new[] { f } : base.Kids;
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class CheckBox : ContentControl
    {
        bool? isChecked = false;
        public event RoutedEventHandler Checked, Unchecked;

        public bool? IsChecked
        {
            get => isChecked;
            // An event is raised on every set, even with an unchanged value, and null raises
            // Unchecked, whereas Silverlight raises Checked, Unchecked or Indeterminate only when
            // the state changes.
            set { isChecked = value; (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs()); }
        }
    }

    public class TextBox : Control
    {
        string text = "";
        public event TextChangedEventHandler TextChanged;

        public string Text
        {
            get => text;
            set { text = value ?? ""; TextChanged?.Invoke(this, new TextChangedEventArgs()); }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public Brush Foreground { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new();
        internal override IEnumerable<FrameworkElement> Kids => Children;
    }

    public class Grid : Panel { }
    public class StackPanel : Panel { }

    // Makes one element per item from ItemTemplate, with the item as its DataContext
    public class ItemsControl : Control
    {
        IEnumerable itemsSource;
        internal List<object> ItemList = new();
        internal List<FrameworkElement> ItemElements = new();
        public DataTemplate ItemTemplate { get; set; }
        public IEnumerable<object> Items => ItemList;
        public object SelectedItem { get; set; }
        internal override IEnumerable<FrameworkElement> Kids => ItemElements;
        internal virtual object FirstSelection => null;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                // The items are copied once, so later additions to an ObservableCollection source
                // don't show and ItemTemplate must be set before ItemsSource, whereas Silverlight
                // follows collection changes.
                ItemList = value?.Cast<object>().ToList() ?? new List<object>();
                ItemElements = ItemTemplate == null ? new List<FrameworkElement>() : ItemList.Select(item =>
                {
                    var element = (FrameworkElement)Xaml.Create(ItemTemplate.Xaml, ItemTemplate.Root);
                    element.Parent = this;
                    element.DataContext = item;
                    return element;
                }).ToList();
                SelectedItem = FirstSelection;
            }
        }
    }

    public class ListBox : ItemsControl { }

    public class Page : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }
        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        internal void NavigatedTo() => OnNavigatedTo(new NavigationEventArgs());
    }
}
