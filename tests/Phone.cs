using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using BatteryStatus;
using Microsoft.Phone.Shell;
using PhoneHost;
using Xunit;

// The app keeps state in statics and a named mutex: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BatteryStatus.Tests
{
    /// <summary>
    /// Starts the app as PhoneHost does and reads what the phone shows.
    /// </summary>
    internal static class Phone
    {
        internal static readonly Color Red = Color.FromArgb(255, 229, 20, 0);

        internal static MainPage Page
        {
            get { return (MainPage)App.RootFrame.Content; }
        }

        internal static string Icon
        {
            get { return ((BitmapImage)((Image)Page.FindName("batteryIcon")).Source).UriSource.OriginalString; }
        }

        internal static IconicTileData Tile
        {
            get { return (IconicTileData)ShellTile.ActiveTiles.First().Data; }
        }

        internal static Color Accent
        {
            get { return (Color)Application.Current.Resources["PhoneAccentColor"]; }
        }

        /// <summary>
        /// Stores the red-tile option, then starts the app; returns what it prints meanwhile.
        /// </summary>
        internal static StringWriter Start(int percent, int minutes, bool option = false, bool charging = false, bool agentsBlocked = false)
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            IsolatedStorageSettings.ApplicationSettings["Battery_ChangeTileColor"] = option;
            Program.Start(percent, minutes, charging, false, agentsBlocked);
            return output;
        }

        internal static void Do(string line)
        {
            Assert.True(Program.Execute(line));
        }

        internal static string Text(string name)
        {
            return ((TextBlock)Page.FindName(name)).Text;
        }
    }
}
