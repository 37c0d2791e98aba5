/*
 * Builds the two start-up URLs for the web app. Each one is the splash URL with its path cleared,
 * plus the app configuration added as query parameters. Initialise must run before BootUrl or
 * DebugUrl are read, because both stay null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Configuration;

public class DefaultAppUrlService : IAppUrlService
{
    private readonly IJsonHelper _jsonHelper;

    public DefaultAppUrlService(IJsonHelper jsonHelper)
    {
        _jsonHelper = jsonHelper;
    }

    private Dictionary<string, string> AsKeyValuePairs(IAppConfiguration cfg)
    {
        // Each property of the serialized config becomes one query key, with its value formatted
        // through JToken.ToString.
        return _jsonHelper.ToJObject(cfg).Properties().ToDictionary(prop => prop.Name, prop => $"{prop.Value}");
    }

    public void Initialise(string splashUrl, string appId, string defaultLanguage, int webServerPort,
        SentryEnabled sentryEnabled, string fullVersion)
    {
        var baseUrl = new UriBuilder(splashUrl) { Path = "" }.Uri.ToString();
        var config = new IAppConfiguration
        {
            AppId = appId,
            DefaultLanguage = defaultLanguage,
            WsUrl = $"ws://localhost:{webServerPort}",
            WebUrl = $"http://localhost:{webServerPort}",
            SentryEnabled = sentryEnabled,
            FullVersion = fullVersion
        };
        // DebugUrl is built before config.DebugUrl is set, so only BootUrl carries the debug
        // endpoint parameter. Swapping these lines would put the parameter in both URLs.
        DebugUrl = QueryHelpers.AddQueryString(baseUrl, AsKeyValuePairs(config));
        config.DebugUrl = $"http://localhost:{webServerPort}/debug";
        BootUrl = QueryHelpers.AddQueryString(baseUrl, AsKeyValuePairs(config));
    }

    public string BootUrl { get; private set; }
    public string DebugUrl { get; private set; }
}
