/*
 * Checks the background agent from two sides. Starting with agents allowed schedules the task
 * named "PeriodicAgent". Starting with them blocked shows a message box, leaves the task
 * unscheduled and makes an agent run do nothing. With the task scheduled, an agent run fills the
 * live tile from the battery's state.
 */
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using System.Linq;
using Xunit;

namespace BatteryStatus.Tests
{
    public class AgentTests
    {
        [Fact]
        public void StartSchedulesTheAgentUnlessBlocked()
        {
            Phone.Start(60, 200);
            Assert.True(Phone.Page.agentsAreEnabled);
            Assert.Equal("Periodic task to update tile with battery charge level.", ScheduledActionService.Find("PeriodicAgent").Description);

            var output = Phone.Start(60, 200, agentsBlocked: true);
            Assert.Contains("[MessageBox] Please enable 'background agents' for Battery Status in the application settings on the phone.", output.ToString());
            Assert.False(Phone.Page.agentsAreEnabled);
            Assert.Null(ScheduledActionService.Find("PeriodicAgent"));
            // Blocking the agents still leaves the page showing the charge level.
            Assert.Equal("60%", Phone.Text("textBatteryPercentage"));

            Phone.Do("agent");
            Assert.Contains("nothing runs", output.ToString());
        }

        [Fact]
        public void AgentFromTheManifestUpdatesTheTile()
        {
            var output = Phone.Start(60, 200, option: true);
            Phone.Do("battery 20 50");

            // Clearing the tile first means the values checked below can only have come from the
            // agent's run, not from the page.
            ShellTile.ActiveTiles.First().Update(null);
            Phone.Do("agent");
            Assert.Equal(20, Phone.Tile.Count);
            Assert.Equal("Charged at 20%", Phone.Tile.WideContent1);
            // A time left of 50 minutes is written as zero hours and 50 minutes.
            Assert.Equal("Additional:0 hrs, 50 mins", Phone.Tile.WideContent2);
            Assert.Equal("assets/tiles/IconicTileMedium_battery_25.png", Phone.Tile.IconImage.OriginalString);
            Assert.Equal(Phone.Red, Phone.Tile.BackgroundColor);
            Assert.Contains("NotifyComplete", output.ToString());

            // Ticking checkChangeTileColor is expected to turn the agent's tile from red to the
            // accent color.
            Phone.Do("tap checkChangeTileColor");
            ShellTile.ActiveTiles.First().Update(null);
            Phone.Do("agent");
            Assert.Equal(Phone.Accent, Phone.Tile.BackgroundColor);
        }
    }
}
