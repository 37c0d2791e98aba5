/*
 * Facts about the running build and host: production or development, Store packaging, platform,
 * and the host and web app versions.
 */
using System;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface IAppEnv
    {
        bool IsProductionBuild { get; }
        bool IsUwp { get; }
        bool UseDetailedLogging { get; }
        bool LaunchFromPort8080 { get; }
        string Environment { get; }
        PlatformTypeEnum Platform { get; }
        string HostVersion { get; }
        Version WebVersion { get; }
        string WebFullVersion { get; }
    }
}
