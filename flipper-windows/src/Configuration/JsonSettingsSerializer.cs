/*
 * Stores the settings map as JSON at the configured path. Loading prefers that file and otherwise
 * reads the usersettings section of the legacy file. If neither file exists, or reading or parsing
 * fails, Load returns an empty map instead of null. Save writes only to the main path, so once it
 * exists the legacy file is no longer read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Configuration;

internal class JsonSettingsSerializer : ISettingsSerializer
{
    private readonly ILogger _logger;
    private readonly IJsonHelper _jsonHelper;
    private readonly Options _opts;

    public class Options
    {
        public string Path { get; set; }
        public string LegacyPath { get; set; }
    }

    public JsonSettingsSerializer(ILogger<JsonSettingsSerializer> logger, IOptions<Options> options,
        IJsonHelper jsonHelper)
    {
        _logger = logger;
        _jsonHelper = jsonHelper;
        _opts = options.Value;
    }

    private Dictionary<string, object> DoLoad()
    {
        try
        {
            if (File.Exists(_opts.Path))
            {
                var rawcontent = File.ReadAllText(_opts.Path);
                return _jsonHelper.Deserialize<Dictionary<string, object>>(rawcontent);
            }

            if (File.Exists(_opts.LegacyPath))
            {
                return ReadLegacySettings();
            }
        }
        catch (Exception e)
        {
            // The message names the main path even when it was the legacy read that failed.
            _logger.LogWarning(e, $"Failed to load {_opts.Path}");
        }

        return null;
    }

    public Dictionary<string, object> Load()
    {
        return DoLoad() ?? new Dictionary<string, object>();
    }

    public void Save(Dictionary<string, object> settings)
    {
        try
        {
            var rawcontent = _jsonHelper.Serialize(settings, true);
            File.WriteAllText(_opts.Path, rawcontent);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, $"Failed to write {_opts.Path}");
        }
    }

    private Dictionary<string, object> ReadLegacySettings()
    {
        var rawcontent = File.ReadAllText(_opts.LegacyPath);
        var root = JObject.Parse(rawcontent);
        var settingsToken = root.SelectToken("$.usersettings");
        var settings = new Dictionary<string, object>();
        foreach (var item in (settingsToken as JObject).Properties())
        {
            // In the legacy layout, each property under usersettings is an object whose "value"
            // field holds the setting, and only that field is kept. For example,
            // {"usersettings":{"language":{"value":"en-US"}}} gives language = "en-US". A missing
            // section or an entry that is not an object throws, which DoLoad catches, so Load
            // returns an empty map.
            settings.Add(item.Name, (item.Value as JObject).Value<object>("value"));
        }

        return settings;
    }
}
