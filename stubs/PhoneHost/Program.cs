// Stand-in for the phone that hosts Battery Status: it sets the battery, the charger, the theme
// and whether the app's background agents are blocked; creates App and opens the manifest's page;
// then delivers the battery's events, the user's taps and the agent's runs read from standard
// input, printing the screen and the live tile after each.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using BatteryStatus;
using Microsoft.Phone.Info;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Windows.Phone.Devices.Power;

namespace PhoneHost
{
    public static class Program
    {
        private const string Usage = "usage: PhoneHost PERCENT MINUTES [--charging] [--light] [--agents-blocked]";

        private static readonly string[] Options = { "--charging", "--light", "--agents-blocked" };

        private static readonly XElement Manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml")).Root;

        public static int Main(string[] args)
        {
            int percent, minutes;
            if (args.Length < 2 || !int.TryParse(args[0], out percent) || !int.TryParse(args[1], out minutes) || args.Skip(2).Except(Options).Any())
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }

            if (!Start(percent, minutes, args.Contains("--charging"), args.Contains("--light"), args.Contains("--agents-blocked")))
            {
                Console.Error.WriteLine("The app's page could not be opened.");
                return 1;
            }

            Print();
            for (string line; (line = Console.ReadLine()) != null; )
            {
                if (!Execute(line))
                    Console.WriteLine("lines: battery PERCENT MINUTES | charger on | charger off | tap NAME | agent");

                Print();
            }

            return 0;
        }

        /// <summary>
        /// Sets the device, creates App and opens the manifest's page; false when it can't be opened.
        /// </summary>
        public static bool Start(int percent, int minutes, bool charging, bool light, bool agentsBlocked)
        {
            Battery.GetDefault().Change(percent, TimeSpan.FromMinutes(minutes));
            DeviceStatus.ChangePowerSource(charging ? PowerSource.External : PowerSource.Battery);
            Application.LightTheme = light;
            ScheduledActionService.AgentsBlocked = agentsBlocked;

            new App();
            string page = (string)Manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
            return App.RootFrame.Navigate(new Uri("/" + page, UriKind.Relative));
        }

        /// <summary>
        /// Delivers one line of input; false when it is not understood.
        /// </summary>
        public static bool Execute(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int percent, minutes;
            if (words.Length == 3 && words[0] == "battery" && int.TryParse(words[1], out percent) && int.TryParse(words[2], out minutes))
                Battery.GetDefault().Change(percent, TimeSpan.FromMinutes(minutes));
            else if (words.Length == 2 && words[0] == "charger" && (words[1] == "on" || words[1] == "off"))
                DeviceStatus.ChangePowerSource(words[1] == "on" ? PowerSource.External : PowerSource.Battery);
            else if (words.Length == 2 && words[0] == "tap")
                Tap(words[1]);
            else if (words.Length == 1 && words[0] == "agent")
                RunAgent();
            else
                return false;

            return true;
        }

        private static void Tap(string name)
        {
            object control = ((FrameworkElement)App.RootFrame.Content).FindName(name);
            CheckBox box = control as CheckBox;
            Button button = control as Button;
            if (box != null)
                box.IsChecked = box.IsChecked != true;
            else if (button != null)
                button.PerformClick();
            else
                Console.WriteLine("No control to tap: " + name);
        }

        /// <summary>
        /// Runs the background agent that the manifest names, when the app's periodic task is scheduled.
        /// </summary>
        private static void RunAgent()
        {
            // A real phone runs a scheduled periodic agent on its own, about every half hour. This
            // host runs it only when an "agent" input line asks.
            PeriodicTask task = ScheduledActionService.GetActions<PeriodicTask>().FirstOrDefault();
            if (task == null)
            {
                Console.WriteLine("[Agent] no periodic task is scheduled: nothing runs");
                return;
            }

            XElement agent = Manifest.Descendants("BackgroundServiceAgent").First();
            Type type = Assembly.Load((string)agent.Attribute("Source")).GetType((string)agent.Attribute("Type"), true);
            Console.WriteLine("[Agent] the phone runs " + type.FullName + " for " + task.Name);
            ((ScheduledTaskAgent)Activator.CreateInstance(type)).Invoke(task);
        }

        private static void Print()
        {
            Console.WriteLine("--- screen");
            PrintControl(((ContentControl)App.RootFrame.Content).Content);

            IconicTileData tile = ShellTile.ActiveTiles.First().Data as IconicTileData;
            Console.WriteLine("--- tile");
            if (tile != null)
            {
                Console.WriteLine("Title: {0}\nCount: {1}\nWideContent1: {2}\nWideContent2: {3}\nWideContent3: {4}", tile.Title, tile.Count, tile.WideContent1, tile.WideContent2, tile.WideContent3);
                Console.WriteLine("SmallIconImage: {0}\nIconImage: {1}\nBackgroundColor: {2}", tile.SmallIconImage, tile.IconImage, tile.BackgroundColor);
            }
        }

        private static void PrintControl(object element)
        {
            Grid grid = element as Grid;
            TextBlock text = element as TextBlock;
            Image image = element as Image;
            CheckBox box = element as CheckBox;
            Button button = element as Button;
            if (grid != null)
            {
                foreach (FrameworkElement child in grid.Children)
                    PrintControl(child);
            }
            else if (text != null)
                Console.WriteLine("{0}: {1}", text.Name, text.Text);
            else if (image != null)
                Console.WriteLine("{0}: {1}", image.Name, ((BitmapImage)image.Source).UriSource);
            else if (box != null)
                Console.WriteLine("{0}: [{1}]", box.Name, box.IsChecked == true ? "x" : " ");
            else if (button != null)
                Console.WriteLine("{0}: [{1}]", button.Name, button.Content);
        }
    }
}
