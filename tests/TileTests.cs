/*
 * Checks the live tile and the option that colours it: tests start the app, send events through
 * Phone.Do, and read the first active tile's iconic data and the stored red-tile setting.
 */
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using Xunit;

namespace BatteryStatus.Tests
{
    public class TileTests
    {
        [Fact]
        public void TileShowsBatteryOrCharging()
        {
            Phone.Start(60, 200);
            Assert.StartsWith("Updated at ", Phone.Tile.Title);
            Assert.Equal(60, Phone.Tile.Count);
            Assert.Equal("Charged at 60%", Phone.Tile.WideContent1);
            // 200 minutes left reads as 3 hrs, 20 mins, and 60 percent picks the _63 icons.
            Assert.Equal("Additional:3 hrs, 20 mins", Phone.Tile.WideContent2);
            Assert.Equal("", Phone.Tile.WideContent3);
            Assert.Equal("assets/tiles/IconicTileSmall_battery_63.png", Phone.Tile.SmallIconImage.OriginalString);
            Assert.Equal("assets/tiles/IconicTileMedium_battery_63.png", Phone.Tile.IconImage.OriginalString);

            Phone.Do("charger on");
            Assert.Equal("Phone is charging", Phone.Tile.WideContent2);
            Assert.Equal("", Phone.Tile.WideContent3);
        }

        [Fact]
        public void RedTileOptionIsStoredAndFollowed()
        {
            Phone.Start(20, 90);
            Assert.False(((CheckBox)Phone.Page.FindName("checkChangeTileColor")).IsChecked);

            Phone.Do("tap checkChangeTileColor");
            // The tile is checked after a battery event that follows the tap, so it is drawn with
            // the new option.
            Phone.Do("battery 19 80");
            Assert.True((bool)IsolatedStorageSettings.ApplicationSettings["Battery_ChangeTileColor"]);
            Assert.Equal(19, Phone.Tile.Count);
            Assert.Equal(Phone.Red, Phone.Tile.BackgroundColor);

            // Restarting through PhoneHost directly, not Phone.Start, keeps the saved option
            // instead of overwriting it with false.
            PhoneHost.Program.Start(19, 80, false, false, false);
            Assert.True(((CheckBox)Phone.Page.FindName("checkChangeTileColor")).IsChecked);

            Phone.Do("tap checkChangeTileColor");
            Phone.Do("battery 18 70");
            Assert.False((bool)IsolatedStorageSettings.ApplicationSettings["Battery_ChangeTileColor"]);
            Assert.Equal(Phone.Accent, Phone.Tile.BackgroundColor);
        }

        [Fact]
        public void TileColourRuleAtItsEdge()
        {
            // The edge lies between 25 and 26 percent: 25 with the option on is red and 26 is not,
            // while with the option off even 20 keeps the accent colour.
            Phone.Start(25, 60, option: true);
            Assert.Equal(Phone.Red, Phone.Tile.BackgroundColor);

            Phone.Do("battery 26 60");
            Assert.Equal(Phone.Accent, Phone.Tile.BackgroundColor);

            Phone.Start(20, 60, option: false);
            Assert.Equal(Phone.Accent, Phone.Tile.BackgroundColor);
        }

        [Fact]
        public void LockScreenButtonOpensLockScreenSettings()
        {
            // Phone.Start redirects the console, so the line the tap prints can be searched in
            // this output.
            var output = Phone.Start(60, 200);

            Phone.Do("tap buttonChangeLockScreenSettings");

            Assert.Contains("[Launcher] the phone opens ms-settings-lock:", output.ToString());
        }
    }
}
