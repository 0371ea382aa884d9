// Stand-in for the phone's IsolatedStorageSettings: the app's settings, kept in a file of the
// program's own isolated store (in the user's profile, outside the checkout), so that a later
// start of the program, and the background agent, read what was set.
using System.Collections.Generic;
using System.Globalization;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";

        private static IsolatedStorageSettings applicationSettings;

        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private IsolatedStorageSettings()
        {
            if (!store.FileExists(FileName))
                return;

            using (StreamReader reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
            {
                for (string line; (line = reader.ReadLine()) != null; )
                {
                    string[] parts = line.Split('\t');
                    values[parts[0]] = Convert.ChangeType(parts[2], Type.GetType(parts[1]), CultureInfo.InvariantCulture);
                }
            }
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return applicationSettings ?? (applicationSettings = new IsolatedStorageSettings()); }
        }

        /// <summary>
        /// Reading a key never set throws; a value set is written to the store at once.
        /// </summary>
        public object this[string key]
        {
            get { return values[key]; }
            set
            {
                values[key] = value;
                using (StreamWriter writer = new StreamWriter(store.OpenFile(FileName, FileMode.Create)))
                {
                    foreach (KeyValuePair<string, object> pair in values)
                        writer.WriteLine("{0}\t{1}\t{2}", pair.Key, pair.Value.GetType().FullName, Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
