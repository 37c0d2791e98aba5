/*
 * Assembles the host description sent to clients: current language, version parts parsed from the
 * host version string, device model from WMI, OS version, platform and region.
 * GetGeneralConfiguration returns this together with the persisted user settings as a JObject with
 * "host" and "userSettings" keys. Each call reads the settings and queries WMI again.
 */
using System;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using Com.Lego.Flipper.Windows.Util;

namespace Com.Lego.Flipper.Windows.Configuration;

internal class DefaultConfigurationService : IConfigurationService
{
    private readonly ILogger _logger;
    private readonly Options _opts;
    private readonly ISettingsService _settingsService;
    private readonly IJsonHelper _jsonHelper;
    private readonly IAppEnv _appEnv;
    private string _region = RegionHelper.Region;

    public class Options
    {
        public string AppId { get; set; }
        public string DefaultLanguage { get; set; }
    }

    public DefaultConfigurationService(ILogger<DefaultConfigurationService> logger, IOptions<Options> opts,
        ISettingsService settingsService, IJsonHelper jsonHelper, IAppEnv appEnv)
    {
        _logger = logger;
        _opts = opts.Value;
        _settingsService = settingsService;
        _jsonHelper = jsonHelper;
        _appEnv = appEnv;
    }

    private string GetHostVersion()
    {
        // Example: "2.3.14-beta.57" gives groups "2", "3" and "14", which are joined to "2.3.14".
        var hostVersionMatcher = new Regex(@"^([0-9]+)\.([0-9]+)\.([0-9]+)");
        var match = hostVersionMatcher.Match(_appEnv.HostVersion);
        return string.Join('.', match.Groups.Cast<Group>().Skip(1).Take(3).Select(g => g.Value));
    }

    private string GetHostBuildVersion()
    {
        var hostVersionMatcher = new Regex(@"^[0-9]+\.[0-9]+\.[0-9]+.*?\.([0-9]+)$");
        var match = hostVersionMatcher.Match(_appEnv.HostVersion);
        return match.Groups.Cast<Group>().Skip(1).FirstOrDefault()?.Value;
    }

    public JObject GetGeneralConfiguration()
    {
        var osVersion = Environment.OSVersion.Version;
        // Patch is filled from the Build field of System.Version. The language falls back to the
        // configured default when no setting is stored.
        var config = new IHostConfiguration
        {
            CurrentLanguage = _settingsService.GetUserSetting(UserSettingsKey.Language, _opts.DefaultLanguage),
            DeviceType = DeviceTypeEnum.Desktop,
            HasUsb = true,
            HostVersion = GetHostVersion(),
            HostBuild = GetHostBuildVersion(),
            DeviceModelDescription = GetDeviceModelDescription(),
            OperatingSystemDescription = Environment.OSVersion.VersionString,
            OperatingSystemVersion = new OsVersion
            {
                Major = osVersion.Major,
                Minor = osVersion.Minor,
                Patch = osVersion.Build
            },
            Platform = _appEnv.Platform,
            SupportsReleaseChannels = false,
            Region = _region,
        };
        var persistedSettings = _settingsService.GetCurrentSettings();
        return new JObject
        {
            ["host"] = _jsonHelper.ToJObject(config),
            ["userSettings"] = _jsonHelper.ToJObject(persistedSettings)
        };
    }

    /// <summary>
    /// Returns the manufacturer and model of the first Win32_ComputerSystem instance, followed by
    /// the platform in parentheses. If WMI throws or returns no instance, the method returns
    /// "Unknown model" with the platform instead.
    /// </summary>
    private string GetDeviceModelDescription()
    {
        try
        {
            using var searcher = new ManagementObjectSearcher(new SelectQuery("Select * from Win32_ComputerSystem"));
            foreach (ManagementObject computerSystem in searcher.Get())
            {
                // Binds the management object so that its properties are loaded before
                // Manufacturer and Model are read.
                computerSystem.Get();
                return $"{computerSystem["Manufacturer"]} {computerSystem["Model"]} ({_appEnv.Platform})";
            }
        }
        catch
        {
        }

        return $"Unknown model ({_appEnv.Platform})";
    }
}
