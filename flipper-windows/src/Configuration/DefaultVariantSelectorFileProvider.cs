/*
 * Reads the variant selector's app configuration and version data from embedded resources by fixed
 * resource names. The app configuration is available either deserialized from JSON or as the raw
 * resource stream.
 */
using System.IO;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;

namespace Com.Lego.Flipper.Windows.Configuration;

internal class DefaultVariantSelectorFileProvider : IVariantSelectorFileProvider
{
    private const string AppConfigPath = "VariantSelector.appconfig.json";
    private const string VersionsPath = "VariantSelector.versions.json";

    private readonly IEmbeddedResourceProvider _embeddedResourceProvider;

    public DefaultVariantSelectorFileProvider(IEmbeddedResourceProvider embeddedResourceProvider)
    {
        _embeddedResourceProvider = embeddedResourceProvider;
    }

    public IAppConfig LoadAppConfig()
    {
        return _embeddedResourceProvider.GetFromJson<IAppConfig>(AppConfigPath);
    }

    public Stream LoadAppConfigRaw()
    {
        return _embeddedResourceProvider.Get(AppConfigPath);
    }

    public IAppVersion LoadAppVersion()
    {
        return _embeddedResourceProvider.GetFromJson<IAppVersion>(VersionsPath);
    }
}
