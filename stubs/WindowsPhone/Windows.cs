// Stands in for the phone's runtime: Silverlight's System.Windows, with just what NumberDrum uses.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Interop;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public IList ApplicationLifetimeObjects { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the XAML that resourceLocator names ("/Assembly;component/File.xaml") onto component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        // Raises UnhandledException for an exception that the app's code let through, and tells
        // whether a handler marked it handled.
        internal bool RaiseUnhandledException(Exception exception)
        {
            var e = new ApplicationUnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception exception)
        {
            ExceptionObject = exception;
        }

        public Exception ExceptionObject { get; private set; }

        public bool Handled { get; set; }
    }

    public class UIElement
    {
        // Grid.Row and Grid.Column of this element.
        internal int row;
        internal int column;
    }

    public class FrameworkElement : UIElement
    {
        // The x:Names that LoadComponent recorded, when this element is a loaded component.
        internal Dictionary<string, object> names;

        public string Name { get; set; }

        public object DataContext { get; set; }

        public event RoutedEventHandler Loaded;

        public object FindName(string name)
        {
            object element = null;
            if (names != null)
                names.TryGetValue(name, out element);
            return element;
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public enum GridUnitType
    {
        Auto,
        Star
    }

    public struct GridLength
    {
        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }

        public GridUnitType GridUnitType { get; }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
