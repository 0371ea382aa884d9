// Stand-in for the phone's Windows Runtime parts that Battery Status uses: the battery, a device
// that the phone's host program (stubs/PhoneHost) sets, and the launcher, which shows in the
// program's output the URI that the phone would open.
using System;
using System.Threading.Tasks;

namespace Windows.Phone.Devices.Power
{
    public sealed class Battery
    {
        private static readonly Battery battery = new Battery();

        public static Battery GetDefault()
        {
            return battery;
        }

        public int RemainingChargePercent { get; private set; }

        public TimeSpan RemainingDischargeTime { get; private set; }

        public event EventHandler<object> RemainingChargePercentChanged;

        /// <summary>
        /// The battery's level and time left change (the phone).
        /// </summary>
        public void Change(int remainingChargePercent, TimeSpan remainingDischargeTime)
        {
            RemainingChargePercent = remainingChargePercent;
            RemainingDischargeTime = remainingDischargeTime;
            RemainingChargePercentChanged?.Invoke(this, null);
        }
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            Console.WriteLine("[Launcher] the phone opens " + uri);
            return Task.FromResult(true);
        }
    }
}
