// Stand-in for the Windows Phone 8 SDK's Microsoft.Phone assembly: the page frame, the shell's
// lifetime service and live tile, the background scheduler and the power source, with only the
// members that Battery Status uses. The members marked "the phone" are how the phone's host
// program (stubs/PhoneHost) plays the user and the device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e)
        {
            OnNavigatedTo(e);
        }
    }

    /// <summary>
    /// Shows the app's pages, keeping the ones left on a back stack.
    /// </summary>
    public class PhoneApplicationFrame : ContentControl
    {
        private readonly Stack<object> backStack = new Stack<object>();

        public event EventHandler<NavigationEventArgs> Navigated;

        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        /// <summary>
        /// Opens the page whose XAML stands at that path in the app's assembly.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XDocument xaml = XamlLoader.Read(app, source.OriginalString.TrimStart('/'));
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source));
                return false;
            }

            object page = Activator.CreateInstance(app.GetType((string)xaml.Root.Attribute(XamlLoader.X + "Class"), true));
            if (Content != null)
                backStack.Push(Content);

            Content = page;
            NavigationEventArgs e = new NavigationEventArgs(source, page, NavigationMode.New);
            Navigated?.Invoke(this, e);
            (page as PhoneApplicationPage)?.NavigatedTo(e);
            return true;
        }

        public object RemoveBackEntry()
        {
            return backStack.Count > 0 ? backStack.Pop() : null;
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

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public event EventHandler<ClosingEventArgs> Closing;
    }

    public abstract class ShellTileData
    {
    }

    public class IconicTileData : ShellTileData
    {
        public string Title { get; set; }

        public int? Count { get; set; }

        public string WideContent1 { get; set; }

        public string WideContent2 { get; set; }

        public string WideContent3 { get; set; }

        public Uri SmallIconImage { get; set; }

        public Uri IconImage { get; set; }

        public Color BackgroundColor { get; set; }
    }

    /// <summary>
    /// The app's tiles on the start screen: the primary tile only.
    /// </summary>
    public class ShellTile
    {
        public static IEnumerable<ShellTile> ActiveTiles { get; } = new[] { new ShellTile() };

        public Uri NavigationUri { get; } = new Uri("/", UriKind.Relative);

        /// <summary>
        /// What the tile shows: the data of its last update (the phone).
        /// </summary>
        public ShellTileData Data { get; private set; }

        public void Update(ShellTileData data)
        {
            Data = data;
        }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledTask
    {
        protected ScheduledTask(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name)
            : base(name)
        {
        }
    }

    public class SchedulerServiceException : Exception
    {
    }

    /// <summary>
    /// The phone's schedule of this app's background tasks.
    /// </summary>
    public static class ScheduledActionService
    {
        private static readonly Dictionary<string, ScheduledTask> actions = new Dictionary<string, ScheduledTask>();

        /// <summary>
        /// True when the phone's user has blocked this app's background agents (the phone).
        /// </summary>
        public static bool AgentsBlocked { get; set; }

        public static ScheduledTask Find(string name)
        {
            ScheduledTask action;
            actions.TryGetValue(name, out action);
            return action;
        }

        public static void Add(ScheduledTask action)
        {
            if (actions.ContainsKey(action.Name))
                throw new InvalidOperationException("An action named " + action.Name + " is already scheduled.");
            if (AgentsBlocked)
                throw new InvalidOperationException("BNS Error: The action is disabled");

            actions.Add(action.Name, action);
        }

        public static void Remove(string name)
        {
            if (!actions.Remove(name))
                throw new InvalidOperationException("No action named " + name + " is scheduled.");
        }

        /// <summary>
        /// The scheduled actions of that type (the phone, to run the agent).
        /// </summary>
        public static IEnumerable<T> GetActions<T>() where T : ScheduledTask
        {
            return actions.Values.OfType<T>();
        }
    }

    public abstract class ScheduledTaskAgent
    {
        protected abstract void OnInvoke(ScheduledTask task);

        /// <summary>
        /// Tells the phone, here its output, that the agent has finished.
        /// </summary>
        protected void NotifyComplete()
        {
            Console.WriteLine("[Agent] NotifyComplete: the agent has finished its work");
        }

        /// <summary>
        /// Runs the agent for the scheduled task (the phone).
        /// </summary>
        public void Invoke(ScheduledTask task)
        {
            OnInvoke(task);
        }
    }
}

namespace Microsoft.Phone.Info
{
    public enum PowerSource
    {
        Battery,
        External
    }

    public static class DeviceStatus
    {
        public static PowerSource PowerSource { get; private set; }

        public static event EventHandler PowerSourceChanged;

        /// <summary>
        /// The charger is plugged in or out (the phone).
        /// </summary>
        public static void ChangePowerSource(PowerSource powerSource)
        {
            PowerSource = powerSource;
            PowerSourceChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
