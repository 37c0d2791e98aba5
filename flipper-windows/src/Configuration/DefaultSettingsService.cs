/*
 * Holds user settings in memory as a concurrent key/value map, loaded once from the settings
 * serializer. Every change writes the whole map back through the serializer and then notifies
 * registered observers. The constructor resolves the language, using the stored value or a default
 * derived from the install language, and saves it. As a result, the map holds a language key and
 * the file is written at start-up. Reads convert stored values to the requested type and return
 * the fallback when a value is missing or cannot be converted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Monitoring;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Com.Lego.Flipper.Windows.Configuration;

internal class DefaultSettingsService : ISettingsService
{
    private readonly ILogger _logger;
    private readonly ISettingsSerializer _settingSerializer;
    private readonly Options _opts;
    private readonly ConcurrentBag<ISettingsObserver> _observers = new();
    private readonly ConcurrentDictionary<string, object> _settingsValues;
    private readonly IAppMonitoring _appMonitoring;

    public class Options
    {
        public string AppId { get; set; }
        public string FallbackLanguage { get; set; }
        public string[] AvailableLanguages { get; set; }
        public string WindowsInstallLanguage { get; set; }
    }

    public DefaultSettingsService(ILogger<DefaultSettingsService> logger, IOptions<Options> options,
        ISettingsSerializer settingSerializer, IAppMonitoring appMonitoring)
    {
        _logger = logger;
        _settingSerializer = settingSerializer;
        _opts = options.Value;
        _appMonitoring = appMonitoring;
        _settingsValues = new ConcurrentDictionary<string, object>(_settingSerializer.Load());
        // This must run after _settingsValues is assigned, because GetCurrentLanguage reads from
        // it. No observers are registered yet, so this save notifies no one.
        SetUserSetting<string>(UserSettingsKey.Language, GetCurrentLanguage());
    }

    private void Save()
    {
        // Hands the serializer a plain Dictionary copy of the current map.
        _settingSerializer.Save(_settingsValues.ToDictionary(s => s.Key, s => s.Value));
        NotifyObservers();
    }

    private void NotifyObservers()
    {
        // An observer that throws is logged and captured, and the remaining observers are still
        // notified.
        foreach (var observer in _observers)
        {
            try
            {
                observer.SettingsChanged();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error notifying observers");
                _appMonitoring.Capture(ex);
            }
        }
    }

    public void AddObserver(ISettingsObserver observer) { _observers.Add(observer); }

    public T GetUserSetting<T>(string key, T fallback = default)
    {
        // A missing key and a stored null both lead to the fallback.
        var val = _settingsValues.GetValueOrDefault(key);
        if (val != null)
        {
            try
            {
                // Converts with invariant culture, so a stored long 5 read as int gives 5 and a
                // stored "true" read as bool gives true. A value that cannot be converted is
                // logged and captured, and the fallback is returned.
                return (T)Convert.ChangeType(val, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, $"Failed to parse user setting {key}={val} as {typeof(T)}");
                _appMonitoring.Capture(e);
            }
        }

        return fallback;
    }

    private void SetUserSettingValue(string key, object value)
    {
        _settingsValues[key] = value;
    }

    public void SetUserSetting<T>(string key, T value)
    {
        SetUserSettingValue(key, value);
        Save();
    }

    /// <summary>
    /// Writes all values first, then performs one save and one round of notifications for the whole
    /// batch.
    /// </summary>
    public void SetUserSettings(Dictionary<string, object> settings)
    {
        foreach (var setting in settings)
        {
            SetUserSettingValue(setting.Key, setting.Value);
        }

        Save();
    }

    /// <summary>
    /// Example: for an install language of "zh-Hans-CN", the candidates are "zh-Hans-CN", "zh-Hans"
    /// and "zh-CN". The first entry of AvailableLanguages that matches a candidate wins; with no
    /// match, FallbackLanguage is used. A two-part tag such as "en-US" is tried only as it is.
    /// </summary>
    private string GetDefaultLanguage()
    {
        var windowsInstallLanguage = _opts.WindowsInstallLanguage;
        var parts = windowsInstallLanguage.Split('-');
        var defaultLanguages = new List<string> { windowsInstallLanguage };
        if (parts.Length == 3)
        {
            defaultLanguages.Add(parts[0] + "-" + parts[1]);
            defaultLanguages.Add(parts[0] + "-" + parts[2]);
        }

        return _opts.AvailableLanguages.Intersect(defaultLanguages).FirstOrDefault() ?? _opts.FallbackLanguage;
    }

    private string GetCurrentLanguage()
    {
        return GetUserSetting(UserSettingsKey.Language, GetDefaultLanguage());
    }


    /// <summary>
    /// Wraps each stored value in an IUserSettings object, keyed by the setting name.
    /// </summary>
    public Dictionary<string, IUserSettings> GetCurrentSettings()
    {
        return _settingsValues.ToDictionary(s => s.Key, s => new IUserSettings
        {
            Value = s.Value
        });
    }

    public string[] GetSupportedLanguages()
    {
        return _opts.AvailableLanguages;
    }
}
