using System.Collections.Generic;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Configuration
{
    internal interface ISettingsService
    {
        /// <summary>
        /// Gets the list of user settings current in place
        /// </summary>
        Dictionary<string, IUserSettings> GetCurrentSettings();

        /// <summary>
        /// Gets the current setting for this key, otherwise <paramref name="fallback"/>
        /// </summary>
        T GetUserSetting<T>(string key, T fallback = default);

        /// <summary>
        /// Gets a list of languages supported
        /// </summary>
        string[] GetSupportedLanguages();

        /// <summary>
        /// Sets a setting under this key
        /// </summary>
        void SetUserSetting<T>(string key, T value);

        /// <summary>
        /// Sets the user settings to the dictionary given
        /// </summary>
        void SetUserSettings(Dictionary<string, object> settings);

        /// <summary>
        /// Registered observers get SettingsChanged when settings change.
        /// </summary>
        void AddObserver(ISettingsObserver observer);
    }

    public static class UserSettingsKey
    {
        public const string DebugMode = "ui.debug";

        public const string Language = "ui.language";
        /// <summary>
        /// Holds the DateTime of rating; ClientRpcRatingRequestHandler treats the default DateTime
        /// as never rated.
        /// </summary>
        public const string AppRated = "user.apprated";
    }
}
