/*
 * Shows the phone's battery level on the main page and pushes the same figures onto the app's
 * Start tiles, and schedules a periodic background task. The constructor loads the tile-colour
 * setting, subscribes to charge-percent and power-source change events, and starts the periodic
 * task; every later refresh runs through SetBatteryStatus for the page text and icon and
 * UpdateTile for the tiles. Both read the battery and power source afresh and share
 * GetIconForChargePercent to pick an image suffix. The static changeTileColor flag is shared by
 * the checkbox handlers, UpdateTile and the stored setting, which is read and written under one
 * named mutex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Info;
using Microsoft.Phone.Scheduler;
using Windows.Phone.Devices.Power;
using System.Reflection;
using BatteryStatus.Resources;
using System.Windows.Threading;
using System.Threading;
using System.IO.IsolatedStorage;
using Windows.System;


namespace BatteryStatus
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Theme of the phone, derived from its background brush.
        /// </summary>
        public enum AppTheme
        {
            Dark,
            Light
        }

        /// <summary>
        /// Looks up the theme brush once and caches it in the static backgroundBrush field, then
        /// compares its colour with opaque white and opaque black.
        /// </summary>
        internal static AppTheme CurrentTheme
        {
            get
            {
                if (backgroundBrush == null)
                    backgroundBrush = Application.Current.Resources["PhoneBackgroundBrush"] as SolidColorBrush;

                if (backgroundBrush.Color == MainPage.lightThemeBackground)
                    return AppTheme.Light;
                if (backgroundBrush.Color == MainPage.darkThemeBackground)
                    return AppTheme.Dark;

                // Any background other than pure white, such as a custom or missing colour match,
                // is treated as dark.
                return AppTheme.Dark;
            }
        }
        
        /// <summary>
        /// Set once in the constructor and read on every refresh; its change event drives
        /// OnRemainingChargePercentChanged.
        /// </summary>
        private readonly Windows.Phone.Devices.Power.Battery _battery;
        PeriodicTask periodicTask;
        string periodicTaskName = "PeriodicAgent"; 
        /// <summary>
        /// Cleared only when scheduling reports that background actions are disabled for the app.
        /// </summary>
        public bool agentsAreEnabled = true;

        // Default to true
        public static bool changeTileColor = true;
        /// <summary>
        /// Cached on first use of CurrentTheme and reused for the life of the process.
        /// </summary>
        private static SolidColorBrush backgroundBrush;
        private static Color lightThemeBackground = Color.FromArgb(255, 255, 255, 255);
        private static Color darkThemeBackground = Color.FromArgb(255, 0, 0, 0);

        // Constructor
        public MainPage()
        {
            InitializeComponent();

            // Get settings from isolated storage
            GetConfigSettings();
            
            // Set the checkbox in the configuration panel
            if (changeTileColor)
            {
                // changeTileColor was just overwritten by GetConfigSettings, so this reflects the
                // stored value, or false when nothing is stored yet.
                checkChangeTileColor.IsChecked = true;
            }
            else
            {
                checkChangeTileColor.IsChecked = false;
            }

            // Get the default battery.
            _battery = Windows.Phone.Devices.Power.Battery.GetDefault();

            // Subscribe to battery charge status change events.
            _battery.RemainingChargePercentChanged += OnRemainingChargePercentChanged;

            // Subscribe to power source changed events.
            DeviceStatus.PowerSourceChanged += OnPowerSourceChanged;

            //Start the periodic agent.
            StartPeriodicAgent();
   		}

        #region Application settings methods

        /// <summary>
        /// Gets configuration settings from isolated storage
        /// </summary>
        private void GetConfigSettings()
        {
            // Named mutex, so any code that opens "BatteryConfigDataMutex", in this or another
            // process, waits here before touching the same setting.
            using (Mutex dataMutex = new Mutex(false, "BatteryConfigDataMutex"))
            {
                dataMutex.WaitOne();
                
                try
                {
                    // A missing key throws here and the cast fails on a non-bool value; both land
                    // in the catch below, so the static default of true never survives a first
                    // run.
                    changeTileColor = (bool)IsolatedStorageSettings.ApplicationSettings["Battery_ChangeTileColor"];
                }
                catch (Exception)
                {
                    // Value does not exist
                    // In this case false is the default
                    changeTileColor = false;
                }
                finally
                {
                    // Released in finally so a failed read still frees the mutex for
                    // SetConfigSettings and other holders.
                    dataMutex.ReleaseMutex();
                }
            }

            return;
        }

        // Updates the status message when the page is navigated to.
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Each visit to the page recomputes the status, refreshes the tiles and rebuilds the
            // about text, so returning to the app shows current values.
            base.OnNavigatedTo(e);

            SetBatteryStatus();
            UpdateTile();
            SetAboutText();                      
        }

        /// <summary>
        /// Sets the about text panel
        /// </summary>
        private void SetAboutText()
        {            
            string line1 = string.Format(
                AppResources.AboutLine1, 
                Assembly.GetExecutingAssembly().GetName().Version.ToString());

            string line2 = AppResources.AboutLine2;

            string line3 = AppResources.AboutLine3;

            // The three lines are joined with a blank line between each.
            configTextBlockDescription.Text =
                string.Format("{0}\n\n{1}\n\n{2}", line1, line2, line3);

            buttonChangeLockScreenSettings.Content = AppResources.BtnLockScreenSettings;
            textChangeTileColor.Text = AppResources.ChangeTileColor;

            return;
        }

        #endregion


        // Event handler for battery status notifications.
        private void OnRemainingChargePercentChanged(object sender, object e)
        {
            // Both the page and the tiles are refreshed on every percent change reported by the
            // battery.
            SetBatteryStatus();
            UpdateTile();
        }

        // Event handler for DeviceStatus.PowerSourceChanged events.
        private void OnPowerSourceChanged(object sender, EventArgs e)
        {
            // Since we expect the battery level to change whenever the phone is connected to
            // or disconnected from power, we explicitly initiate a level update when we receive
            // this event.

            // Use BeginInvoke so the update runs on the UI thread
            Dispatcher.BeginInvoke(DeviceDisconnectedFromPower);
        }

        /// <summary>
        /// Runs for any power source change, connect or disconnect, and is queued onto the page's
        /// dispatcher by OnPowerSourceChanged.
        /// </summary>
        private void DeviceDisconnectedFromPower()
        {
            SetBatteryStatus();
            UpdateTile();
        }

        /// <summary>
        /// Set the main battery status message.
        /// </summary>
        private void SetBatteryStatus()
        {
            string batteryMessage = string.Empty;
            string strPhoneIsCharging = string.Empty;

            int remainingPercent = _battery.RemainingChargePercent;
            int totalBatteryRunTimeInHours;
            int restOfBatteryRunTimeInMinutes;

            // RemainingDischargeTime is a TimeSpan whose Hours part wraps at 24, so whole days are
            // folded back in below.
            TimeSpan remainingChargeTime = _battery.RemainingDischargeTime;

            // For 1 day 3 hours 20 minutes this gives 27 hours and 20 minutes; seconds are
            // dropped.
            totalBatteryRunTimeInHours = remainingChargeTime.Hours + (remainingChargeTime.Days * 24);
            restOfBatteryRunTimeInMinutes = remainingChargeTime.Minutes;

            // External power is treated as charging; the message then omits the run-time estimate
            // and uses only the percent.
            bool isCharging = DeviceStatus.PowerSource == PowerSource.External;

            if (isCharging)
            {
                strPhoneIsCharging = AppResources.PhoneIsCharging;
                batteryMessage = string.Format(AppResources.BatteryShortMessage, remainingPercent.ToString()); 
            }
            else
            {
                strPhoneIsCharging = AppResources.PhoneIsOnBattery;
                batteryMessage = string.Format(AppResources.BatteryLongMessage, remainingPercent.ToString(), totalBatteryRunTimeInHours.ToString(), restOfBatteryRunTimeInMinutes.ToString());
            }

            string uriImage = string.Empty;
            // Light themes get the black variant of the icon so it stays visible; the suffix comes
            // from GetIconForChargePercent, e.g. 40% on dark gives "/assets/Home_battery_37.png".
            if (CurrentTheme == AppTheme.Dark)
            {
                uriImage =
                    string.Format("/assets/Home_battery{0}", GetIconForChargePercent(remainingPercent));
            }
            else
            {
                uriImage =
                    string.Format("/assets/Home_battery_black{0}", GetIconForChargePercent(remainingPercent));
            }

            // The values are computed first and only the control updates are queued onto the
            // deployment dispatcher, so this method can be called from event threads.
            System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                // Update the UI with battery details.
                BitmapImage batteryImage = new BitmapImage();
                batteryImage.UriSource = new Uri(uriImage, UriKind.Relative);
                batteryIcon.Source = batteryImage;

                textBatteryPercentage.Text = string.Format("{0}%", remainingPercent);

                textBatteryStatus.Text = batteryMessage;

                textPhoneCharge.Text = strPhoneIsCharging;
            });
        }

        /// <summary>
        /// Sets the tile's battery status
        /// </summary>
        private void UpdateTile()
        {
            bool isCharging;
            
            string strUpdateTime = string.Empty;
            string batteryMessage = string.Empty;
            string strPhoneIsCharging = string.Empty;
            string strAdditionalPart2 = string.Empty;
            
            int remainingPercent = _battery.RemainingChargePercent;
            int totalBatteryRunTimeInHours;
            int restOfBatteryRunTimeInMinutes;

            TimeSpan remainingChargeTime = _battery.RemainingDischargeTime;

            totalBatteryRunTimeInHours = remainingChargeTime.Hours + (remainingChargeTime.Days * 24);
            restOfBatteryRunTimeInMinutes = remainingChargeTime.Minutes;

            isCharging = DeviceStatus.PowerSource == PowerSource.External;

            // Unlike the page, the tile always uses the short percent message and puts the
            // run-time estimate in the second and third wide lines.
            batteryMessage = string.Format(
                AppResources.BatteryShortMessage, remainingPercent.ToString());

            // Build up the tile's icon text accordingly
            if (isCharging)
            {
                strPhoneIsCharging = AppResources.PhoneIsCharging;
                strAdditionalPart2 = string.Empty;
            }
            else
            {
                strPhoneIsCharging = string.Format(AppResources.AdditionalPart1, 
                    totalBatteryRunTimeInHours.ToString(), 
                    restOfBatteryRunTimeInMinutes.ToString());

                // Formats a resource string with no arguments, so the result is the resource text
                // itself.
                strAdditionalPart2 = string.Format(AppResources.AdditionalPart2);
            }

            // The tile title shows when it was last refreshed, in the phone's short time format.
            strUpdateTime = AppResources.UpdatedAt + DateTime.Now.ToShortTimeString();

            string smallIconName 
                = string.Format("assets/tiles/IconicTileSmall_battery{0}", GetIconForChargePercent(remainingPercent));
            
            string mediumIconName
                = string.Format("assets/tiles/IconicTileMedium_battery{0}", GetIconForChargePercent(remainingPercent));

            // Count carries the raw percent so the iconic tile shows the number beside the icon.
            IconicTileData tileData = new IconicTileData
            {
                Title = strUpdateTime,
                Count = remainingPercent,
                WideContent1 = batteryMessage,
                WideContent2 = strPhoneIsCharging,
                WideContent3 = strAdditionalPart2,
                SmallIconImage = new Uri(smallIconName, UriKind.Relative),
                IconImage = new Uri(mediumIconName, UriKind.Relative),
            };

            // Only when the setting is on and the charge is at or below 25 does the tile turn red;
            // 25 gives red, 26 keeps the accent colour.
            if (changeTileColor && remainingPercent <= 25)
            {
                // Change tile background to red when battery is low
                tileData.BackgroundColor = Color.FromArgb(255, 229, 20, 0);
            }
            else
            {
                // Get and assign the normal tile background color
                Color normalTileColor = (Color)Application.Current.Resources["PhoneAccentColor"];
                tileData.BackgroundColor = normalTileColor;
            }

            // The first entry of ActiveTiles is updated unconditionally with the same data.
            ShellTile TileToFind = ShellTile.ActiveTiles.First();

            if (TileToFind != null)
            {
                TileToFind.Update(tileData);
            }

            // A second tile whose navigation URI contains "Iconic" is also updated; if it is the
            // same tile as above it is updated twice with identical data.
            ShellTile icontile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("Iconic"));
            if (icontile != null)
            {
                if (icontile.NavigationUri.ToString().Contains("Iconic"))
                {
                    icontile.Update(tileData);
                }
            }
        }

        /// <summary>
        /// Maps a percent to the suffix of an image file name, e.g. 40 gives "_37.png" and 12 gives
        /// "_12.png".
        /// </summary>
        private string GetIconForChargePercent(int chargePercent)
        {
            // This initial suffix is returned for 100 and also for any value below 0 or above 100,
            // none of which match a range below.
            string iconName = ".png";

            if (chargePercent >= 0 && chargePercent < 6)
            {
                iconName = "_00.png";
            }
            else if (chargePercent >= 6 && chargePercent < 18)
            {
                iconName = "_12.png";
            }
            else if (chargePercent >= 18 && chargePercent < 31)
            {
                iconName = "_25.png";
            }
            else if (chargePercent >= 31 && chargePercent < 43)
            {
                iconName = "_37.png";
            }
            else if (chargePercent >= 43 && chargePercent < 56)
            {
                iconName = "_50.png";
            }
            else if (chargePercent >= 56 && chargePercent < 69)
            {
                iconName = "_63.png";
            }
            else if (chargePercent >= 69 && chargePercent < 81)
            {
                iconName = "_75.png";
            }
            else if (chargePercent >= 81 && chargePercent < 93)
            {
                iconName = "_87.png";
            }
            else if (chargePercent >= 93 && chargePercent < 100)
            {
                // 93 to 99 reuse the 87 image, so only exactly 100 selects the plain full-battery
                // name.
                iconName = "_87.png";
            }
            else if (chargePercent == 100)
            {
                iconName = ".png";
            }
            
            return iconName;
        }

        #region Configuration panel event handlers

        /// <summary>
        /// Launches the Lock Screen option windows in Settings
        /// </summary>
        private async void buttonChangeLockScreenSettings_Click(object sender, RoutedEventArgs e)
        {
            // Opens the system lock screen settings page through the ms-settings-lock: URI scheme.
            await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings-lock:"));            
        }

        #endregion


        /// <summary>
        /// Called from the constructor, so the task is rescheduled each time the page is created.
        /// </summary>
        private void StartPeriodicAgent()
        {
            // Variable for tracking enabled status of background agents for this app.
            agentsAreEnabled = true;

            // Obtain a reference to the period task, if one exists
            periodicTask = ScheduledActionService.Find(periodicTaskName) as PeriodicTask;

            // If the task already exists and background agents are enabled for the
            // application, you must remove the task and then add it again to update 
            // the schedule
            if (periodicTask != null)
            {
                // An existing task is removed and added again so its schedule is renewed; a failed
                // removal is ignored.
                RemoveAgent(periodicTaskName);
            }

            // The Description set next must be present before Add accepts a periodic task.
            periodicTask = new PeriodicTask(periodicTaskName);

            // The description is required for periodic agents. This is the string that the user
            // will see in the background services Settings page on the device.
            periodicTask.Description = "Periodic task to update tile with battery charge level.";

            try
            {
                ScheduledActionService.Add(periodicTask);
            }
            catch (InvalidOperationException exception)
            {
                // Only the disabled-agents case informs the user and clears agentsAreEnabled; any
                // other InvalidOperationException is swallowed silently.
                if (exception.Message.Contains("BNS Error: The action is disabled"))
                {
                    MessageBox.Show(AppResources.BackgroundAgentsError);
                    agentsAreEnabled = false;
                }
            }
            catch (SchedulerServiceException)
            {
                // No user action required.
            }
        }

        /// <summary>
        /// Errors from Remove, for example when no action has that name, are deliberately ignored
        /// so scheduling can carry on.
        /// </summary>
        private void RemoveAgent(string name)
        {
            try
            {
                ScheduledActionService.Remove(name);
            }
            catch (Exception)
            {
            }
        }


        #region configuration panel event handlers

        /// <summary>
        /// Checking the box updates the shared flag and persists it; the next UpdateTile picks it
        /// up.
        /// </summary>
        private void checkChangeTileColor_Checked(object sender, RoutedEventArgs e)
        {
            changeTileColor = true;
            SetConfigSettings(changeTileColor);
        }

        private void checkChangeTileColor_Unchecked(object sender, RoutedEventArgs e)
        {
            changeTileColor = false;
            SetConfigSettings(changeTileColor);
        }

        #endregion


        /// <summary>
        /// Sets config settings in isolated storage
        /// </summary>
        /// <param name="changeTileColor">Change tile background color if true</param>
        private void SetConfigSettings(bool changeTileColor)
        {
            // Same named mutex as GetConfigSettings, so reads and writes of the setting never
            // interleave.
            using (Mutex dataMutex = new Mutex(false, "BatteryConfigDataMutex"))
            {
                dataMutex.WaitOne();

                try
                {
                    // Writes the parameter, which shadows the static field of the same name;
                    // callers pass that field's fresh value.
                    IsolatedStorageSettings.ApplicationSettings["Battery_ChangeTileColor"] = changeTileColor;
                }
                finally
                {
                    // Released in finally so an exception from the write does not leave the mutex
                    // held.
                    dataMutex.ReleaseMutex();
                }
            }
        }
    }    
}
