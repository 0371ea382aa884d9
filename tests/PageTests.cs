/*
 * Checks the main page that Phone.Start opens: each test boots the app with a battery percentage
 * and minutes left, reads named text blocks and the battery icon, and sends event lines through
 * Phone.Do to watch the page refresh.
 */
using System.Windows;
using Xunit;

namespace BatteryStatus.Tests
{
    public class PageTests
    {
        [Fact]
        public void StartOpensTheManifestPageOnTheRootFrame()
        {
            Phone.Start(76, 315);

            Assert.IsType<MainPage>(App.RootFrame.Content);
            Assert.Same(App.RootFrame, Application.Current.RootVisual);
            Assert.Equal("en-US", App.RootFrame.Language.IetfLanguageTag);
            Assert.Equal(FlowDirection.LeftToRight, App.RootFrame.FlowDirection);
        }

        [Fact]
        public void StatusShowsBatteryOrCharging()
        {
            Phone.Start(76, 315);
            Assert.Equal("76%", Phone.Text("textBatteryPercentage"));
            Assert.Equal("Phone is running on battery", Phone.Text("textPhoneCharge"));
            // 315 minutes splits into 5 hours and 15 mins, and 76 percent falls in the band drawn
            // by the _75 icon.
            Assert.Equal("Battery Charged at 76%, battery runs 5 hours and 15 mins", Phone.Text("textBatteryStatus"));
            Assert.Equal("/assets/Home_battery_75.png", Phone.Icon);

            // Starting again with charging set drops the battery wording, and the status keeps
            // only the percentage.
            Phone.Start(76, 315, charging: true);
            Assert.Equal("Phone is charging", Phone.Text("textPhoneCharge"));
            Assert.Equal("Charged at 76%", Phone.Text("textBatteryStatus"));
        }

        [Fact]
        public void StatusRefreshesOnEachEvent()
        {
            Phone.Start(76, 315);

            // The event gives percent then minutes: 1560 minutes is 26 hours and 0 mins, and 40
            // percent maps to the _37 icon.
            Phone.Do("battery 40 1560");
            Assert.Equal("40%", Phone.Text("textBatteryPercentage"));
            Assert.Equal("Battery Charged at 40%, battery runs 26 hours and 0 mins", Phone.Text("textBatteryStatus"));
            Assert.Equal("/assets/Home_battery_37.png", Phone.Icon);

            // The charger event changes only the wording, and the percentage from the previous
            // event stays at 40.
            Phone.Do("charger on");
            Assert.Equal("Phone is charging", Phone.Text("textPhoneCharge"));
            Assert.Equal("Charged at 40%", Phone.Text("textBatteryStatus"));
        }

        [Fact]
        public void AboutTextNamesVersionAndCredits()
        {
            Phone.Start(76, 315);

            Assert.Equal("Battery Status for Windows Phone, version 1.0.0.0\n\nAuthor's credit line\n\nTranslators' credit line", Phone.Text("configTextBlockDescription"));
            Assert.Equal("TURN TILE BACKGROUND RED WHEN BATTERY IS LOW ", Phone.Text("textChangeTileColor"));
            Assert.Equal("LOCK SCREEN SETTINGS", ((System.Windows.Controls.Button)Phone.Page.FindName("buttonChangeLockScreenSettings")).Content);
        }

        [Fact]
        public void IconBandsChangeAtTheirEdges()
        {
            Phone.Start(76, 315);

            // Each pair is a percentage and the icon suffix it expects: 5 is still _00, 6 starts
            // _12, 92 through 99 share _87, and only 100 has no suffix.
            foreach (var band in new[] { (5, "_00"), (6, "_12"), (92, "_87"), (93, "_87"), (99, "_87"), (100, "") })
            {
                Phone.Do("battery " + band.Item1 + " 60");
                Assert.Equal("/assets/Home_battery" + band.Item2 + ".png", Phone.Icon);
            }
        }
    }
}
