using System;
using System.Diagnostics;
using System.Windows;
using System.IO.IsolatedStorage;
using System.Threading;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Info;
using System.Linq;
using BatteryStatus.Resources;

namespace BatteryStatus
{
    /// <summary>
    /// Runs on the scheduler's timetable, apart from the page. It repeats the page's tile update
    /// and reads the tile colour setting from isolated storage itself.
    /// </summary>
    public class ScheduledAgent : ScheduledTaskAgent
    {

        #region IS_SETTINGS

        /// <summary>
        /// Reloaded from storage on every UpdateTile. It is false when the setting is missing or
        /// unreadable.
        /// </summary>
        bool changeTileColor;

        #endregion

        /// <summary>
        /// Application.Current is accessed only through the dispatcher, so the handler is attached
        /// on the UI thread, once per process.
        /// </summary>
        static ScheduledAgent()
        {
            // Subscribe to the managed exception handler
            Deployment.Current.Dispatcher.BeginInvoke(delegate
            {
                Application.Current.UnhandledException += UnhandledException;
            });
        }

        /// Code to execute on Unhandled Exceptions
        private static void UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        /// <summary>
        /// NotifyComplete is reached only after UpdateTile returns. An exception in UpdateTile
        /// skips it.
        /// </summary>
        protected override void OnInvoke(ScheduledTask task)
        {
            UpdateTile();

            // Call NotifyComplete to let the system know the agent is done working.
            NotifyComplete();
        }

        /// <summary>
        /// Update LIVE tile.
        /// </summary>
        private void UpdateTile()
        {
            //Get information about battery
            var battery = Windows.Phone.Devices.Power.Battery.GetDefault();

            //create variables to hold battery data strings
            string tileMainString = String.Empty;
            string tileSubString1 = String.Empty;
            string tileSubString2 = String.Empty;
            string tileSubString3 = String.Empty;

            //get charge percentage (ex.: 75)
            int chargePercentage = battery.RemainingChargePercent;

            //calculate how much time is left until the battery is discharged (ex.: 2 hours, 15 minutes)
            TimeSpan charge = battery.RemainingDischargeTime;
            // Uses the same rounding as the page. For example, 1 day 2 h 40 min gives 26 hours and
            // 40 minutes.
            var hours = charge.Hours + charge.Days * 24;
            var minutes = charge.Minutes;

            //phone is charging when it is powered from an external source
            bool phoneIsCharging = DeviceStatus.PowerSource == PowerSource.External;

            //set live tile text
            //change this text if you want something different to be displayed. strings are saved in AppResouces.resx
            //if you don't wan to use AppResources.resx, updating strings language won't affect tile content.
            tileSubString1 = string.Format(AppResources.BatteryShortMessage, chargePercentage.ToString());
            if (phoneIsCharging)
            {
                tileSubString2 = AppResources.PhoneIsCharging;
                tileSubString3 = "";
            }
            else
            {
                tileSubString2 = string.Format(AppResources.AdditionalPart1, hours.ToString(), minutes.ToString());
                tileSubString3 = string.Format(AppResources.AdditionalPart2);
            }
            tileMainString = AppResources.UpdatedAt + System.DateTime.Now.ToShortTimeString();

            //get correct Uri for tile icon
            string smallIconName = string.Format("assets/tiles/IconicTileSmall_battery{0}", GetIconForChargePercent(chargePercentage));
            string mediumIconName = string.Format("assets/tiles/IconicTileMedium_battery{0}", GetIconForChargePercent(chargePercentage));

            IconicTileData TileData = new IconicTileData()
            {
                Title = tileMainString,
                Count = chargePercentage,
                WideContent1 = tileSubString1,
                WideContent2 = tileSubString2,
                WideContent3 = tileSubString3,
                SmallIconImage = new Uri(smallIconName, UriKind.Relative),
                IconImage = new Uri(mediumIconName, UriKind.Relative),

            };

            //get settings from IsolatedStorageSettings
            GetConfigSettings();
            // Same rule and red value as the page: the tile turns red at 25% or less when the
            // setting is on.
            if (changeTileColor && chargePercentage <= 25)
            {
                TileData.BackgroundColor = System.Windows.Media.Color.FromArgb(255, 229, 20, 0);
            }
            else
            {
                // Wait until the UI thread has set the accent colour, so the tile is updated with it
                ManualResetEvent colorIsSet = new ManualResetEvent(false);
                // The resource is read on the UI thread while this thread blocks on colorIsSet
                // until the delegate runs. The wait would never end if UpdateTile ran on the
                // dispatcher's own thread.
                Deployment.Current.Dispatcher.BeginInvoke(() => 
                    {
                        System.Windows.Media.Color color=(System.Windows.Media.Color)Application.Current.Resources["PhoneAccentColor"];
                        TileData.BackgroundColor = color; 
                        colorIsSet.Set();
                    });
                colorIsSet.WaitOne();
                
            }
            
            ShellTile tile = ShellTile.ActiveTiles.First();

            if (tile != null)
            {
                tile.Update(TileData);
            }

            //Update iconic tile
            ShellTile Shelltile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Iconic"));

            if (Shelltile != null && Shelltile.NavigationUri.ToString().Contains("Iconic"))
            {
                Shelltile.Update(TileData);
            }
        }
        /// <summary>
        /// Same percent-to-suffix table as in MainPage. Change both together so the tile icon does
        /// not depend on which side updated it last.
        /// </summary>
        private string GetIconForChargePercent(int chargePercent)
        {
            string iconUri = ".png";

            if (chargePercent >= 0 && chargePercent < 6)
            {
                iconUri = "_00.png";
            }
            else if (chargePercent >= 6 && chargePercent < 18)
            {
                iconUri = "_12.png";
            }
            else if (chargePercent >= 18 && chargePercent < 31)
            {
                iconUri = "_25.png";
            }
            else if (chargePercent >= 31 && chargePercent < 43)
            {
                iconUri = "_37.png";
            }
            else if (chargePercent >= 43 && chargePercent < 56)
            {
                iconUri = "_50.png";
            }
            else if (chargePercent >= 56 && chargePercent < 69)
            {
                iconUri = "_63.png";
            }
            else if (chargePercent >= 69 && chargePercent < 81)
            {
                iconUri = "_75.png";
            }
            else if (chargePercent >= 81 && chargePercent < 93)
            {
                iconUri = "_87.png";
            }
            else if (chargePercent >= 93 && chargePercent < 100)
            {
                iconUri = "_87.png";
            }
            else if (chargePercent == 100)
            {
                iconUri = ".png";
            }

            return iconUri;
        }
        
        private void GetConfigSettings()
        {
            // Same named mutex as MainPage, so reads here never overlap the page's writes of
            // Battery_ChangeTileColor.
            using (var mutex = new Mutex(false, "BatteryConfigDataMutex"))
            {
                mutex.WaitOne();

                try
                {
                    changeTileColor = (bool)IsolatedStorageSettings.ApplicationSettings["Battery_ChangeTileColor"];
                }
                catch (Exception)
                {
                    changeTileColor = false;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
