// Stand-in for CefSharp, the Chromium browser engine (a renderer: not rebuilt here, and not served by the
// package registry). It holds only what Program and MainWindow call: the settings and Cef.Initialize, and a
// WPF control in place of the browser that keeps its address and shows it as text instead of rendering it.
using System.Collections.Generic;
using System.Windows.Controls;

namespace CefSharp
{
    public abstract class CefSettingsBase
    {
        public string CachePath { get; set; }
        public string LogFile { get; set; }
        public uint BackgroundColor { get; set; }
        public string BrowserSubprocessPath { get; set; }
        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class Cef
    {
        public static bool Initialize(CefSettingsBase settings, bool performDependencyCheck)
        {
            return true;
        }
    }
}

namespace CefSharp.WinForms
{
    public class CefSettings : CefSettingsBase
    {
    }
}

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl
    {
        private string _address;

        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                Content = value;
            }
        }

        public void Reload(bool ignoreCache)
        {
            Content = _address;
        }

        // There is no page to inspect without the engine
        public void ShowDevTools()
        {
        }

        public void CloseDevTools()
        {
        }
    }
}
