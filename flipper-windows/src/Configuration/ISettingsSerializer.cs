using System.Collections.Generic;

namespace Com.Lego.Flipper.Windows.Configuration
{
    /// <summary>
    /// Persists settings as a key-to-value dictionary.
    /// </summary>
    internal interface ISettingsSerializer
    {
        /// <summary>
        /// Load the file
        /// </summary>
        Dictionary<string, object> Load();

        /// <summary>
        /// Save the file
        /// </summary>
        void Save(Dictionary<string, object> settings);
    }
}
