using System.IO.IsolatedStorage;
using BatteryStatus.Resources;


namespace BatteryStatus
{
    /// <summary>
    /// Provide access to the resource strings in the AppResources.resx file.
    /// </summary>
    public class LocalizedStrings
    {
        // A static instance of the AppResources class will be instantiated
        private static AppResources _localizedResources = new AppResources();

        public LocalizedStrings()
        {
        }

        // Provide access to the localized strings as provided by .Resx resource file
        public AppResources LocalizedResources
        {
            // Every LocalizedStrings instance returns the same static AppResources object, created
            // once when the class is first used.
            get { return _localizedResources; }
        }
    }
}
