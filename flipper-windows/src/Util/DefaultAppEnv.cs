using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class DefaultAppEnv : IAppEnv
    {
        public DefaultAppEnv(IAppConfig appCfg)
        {
#if DEBUG
            IsProductionBuild = false;
#else
            IsProductionBuild = true;
#endif
            IsUwp = HasPackageIdentity();
            WebFullVersion = appCfg.FullVersion;
            WebVersion = Version.TryParse(appCfg.Version, out var version) ? version : new Version(0, 0, 0);
            HostVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            LaunchFromPort8080 = !IsProductionBuild
                && System.Environment.GetCommandLineArgs().Any(a => a.ToLower() == "--launchfromport8080");
        }

        private const int AppModelErrorNoPackage = 15700;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        // Only an app installed from the Store runs with a package identity
        private static bool HasPackageIdentity()
        {
            try
            {
                var length = 0;
                return GetCurrentPackageFullName(ref length, null) != AppModelErrorNoPackage;
            }
            catch
            {
                return false;
            }
        }

        public bool IsProductionBuild { get; }
        public bool IsUwp { get; }
        public bool UseDetailedLogging => !IsProductionBuild;
        public bool LaunchFromPort8080 { get; }
        public string Environment => IsProductionBuild ? "production" : "development";
        public PlatformTypeEnum Platform => IsUwp ? PlatformTypeEnum.Win10S : PlatformTypeEnum.Win10I;
        public string HostVersion { get; }
        public Version WebVersion { get; }
        public string WebFullVersion { get; }
    }
}
