// Stand-in for the Silverlight runtime of Windows Phone 8 (System.Windows and its namespaces):
// only the types and members that Battery Status uses, each doing its plain job. Layout and
// rendering are the phone's and are not rebuilt.
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// The running application, with the phone theme's resources.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// Creates the application and seeds its resources from the phone's theme.
        /// </summary>
        public Application()
        {
            Current = this;
            Resources["PhoneBackgroundBrush"] = new SolidColorBrush(LightTheme ? Color.FromArgb(255, 255, 255, 255) : Color.FromArgb(255, 0, 0, 0));
            Resources["PhoneAccentColor"] = Color.FromArgb(255, 27, 161, 226);
        }

        /// <summary>
        /// The phone's theme, set by the phone before the app starts: light when true, else dark.
        /// </summary>
        public static bool LightTheme { get; set; }

        public static Application Current { get; private set; }

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();

        public FrameworkElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Loads the XAML at "/Assembly;component/Path" into the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            XamlLoader.Load(component, Assembly.Load(parts[0]), parts[1]);
        }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }
    }

    /// <summary>
    /// An element of the page, with the names of its XAML when it is the root of one.
    /// </summary>
    public class FrameworkElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public string Name { get; internal set; }

        public XmlLanguage Language { get; set; }

        public FlowDirection FlowDirection { get; set; }

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }

        public object FindName(string name)
        {
            object element;
            names.TryGetValue(name, out element);
            return element;
        }
    }

    public enum FlowDirection
    {
        LeftToRight,
        RightToLeft
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public static class MessageBox
    {
        /// <summary>
        /// Shows the message in the program's output.
        /// </summary>
        public static void Show(string messageBoxText)
        {
            Console.WriteLine("[MessageBox] " + messageBoxText);
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread's queue. The stand-in has one UI thread and runs each action at once.
    /// </summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher UI = new Dispatcher();

        public void BeginInvoke(Action a)
        {
            a();
        }
    }
}

namespace System.Windows.Markup
{
    public sealed class XmlLanguage
    {
        private XmlLanguage(string ietfLanguageTag)
        {
            IetfLanguageTag = ietfLanguageTag;
        }

        public string IetfLanguageTag { get; }

        public static XmlLanguage GetLanguage(string ietfLanguageTag)
        {
            return new XmlLanguage(ietfLanguageTag);
        }
    }
}

namespace System.Windows.Navigation
{
    public enum NavigationMode
    {
        New,
        Back,
        Forward,
        Refresh,
        Reset
    }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri, object content, NavigationMode navigationMode)
        {
            Uri = uri;
            Content = content;
            NavigationMode = navigationMode;
        }

        public Uri Uri { get; }

        public object Content { get; }

        public NavigationMode NavigationMode { get; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public NavigationFailedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }
    }
}

namespace System.Windows.Controls
{
    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Grid : FrameworkElement
    {
        public List<FrameworkElement> Children { get; } = new List<FrameworkElement>();
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class CheckBox : ContentControl
    {
        private bool? isChecked = false;

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler Unchecked;

        /// <summary>
        /// The check state; a change raises Checked or Unchecked.
        /// </summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value == isChecked)
                    return;

                isChecked = value;
                RoutedEventHandler handler = value == true ? Checked : Unchecked;
                handler?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// The user taps the button.
        /// </summary>
        public void PerformClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color(a, r, g, b);
        }
    }

    public class SolidColorBrush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public abstract class ImageSource
    {
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public Uri UriSource { get; set; }
    }
}
