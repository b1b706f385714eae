// Stands in for the phone's runtime: Microsoft.Phone's frame, page and application service, and the
// toolkit's ListPicker, with just what NumberDrum uses.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationFrame : ContentControl
    {
        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Navigates to "/Page.xaml?a=b" once the dispatcher runs, as the phone navigates
        /// asynchronously: it creates the page that this XAML's x:Class names, makes it the Content,
        /// then raises Navigated, the page's OnNavigatedTo and its Loaded.
        /// </summary>
        public bool Navigate(Uri source)
        {
            SynchronizationContext.Current.Post(state => Load(source), null);
            return true;
        }

        void Load(Uri source)
        {
            string[] parts = source.OriginalString.Split('?');
            var queryString = new Dictionary<string, string>();
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] nameAndValue = pair.Split('=');
                    queryString[Uri.UnescapeDataString(nameAndValue[0])] = Uri.UnescapeDataString(nameAndValue.Length > 1 ? nameAndValue[1] : "");
                }
            }

            PhoneApplicationPage page;
            try
            {
                var assembly = Application.Current.GetType().Assembly;
                string className = XamlLoader.Read(assembly, parts[0].TrimStart('/')).Attribute(XamlLoader.x + "Class").Value;
                page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(className, true));
            }
            catch (Exception exception)
            {
                var failed = new NavigationFailedEventArgs(exception);
                NavigationFailed?.Invoke(this, failed);
                if (failed.Handled)
                    return;
                throw;
            }

            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(queryString);
            Content = page;
            var e = new NavigationEventArgs();
            Navigated?.Invoke(this, e);
            page.OnNavigatedTo(e);
            page.RaiseLoaded();
        }
    }

    public class PhoneApplicationPage : ContentControl
    {
        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }
    }

    /// <summary>
    /// The toolkit's ListPicker: once it holds items the first one is selected, and only one of its
    /// items can be selected.
    /// </summary>
    public class ListPicker : Control
    {
        object selectedItem;

        public ListPicker()
        {
            Items.CollectionChanged += (sender, e) =>
            {
                if (selectedItem == null && Items.Count > 0)
                    selectedItem = Items[0];
            };
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                if (!Items.Contains(value))
                    throw new InvalidOperationException("SelectedItem must be one of the Items.");
                selectedItem = value;
            }
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        // The phone raises these when it sends the app to the background and brings it back, which
        // the host does not do.
#pragma warning disable CS0067
        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        public event EventHandler<ClosingEventArgs> Closing;

        // The host raises these as the phone does when the app starts and when it ends.
        public void RaiseLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        public void RaiseClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }
}
