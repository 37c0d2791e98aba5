using System.Collections.Generic;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.UI;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows
{
    // The main window without a window (--runheadless, not in production builds): the web server runs,
    // and the page it would show is logged so that a browser can be pointed at it.
    public class HeadlessWindow : IMainWindow
    {
        private ILogger _logger;
        private string _address;

        public string Title { get; set; }

        public string FullVersion { get; set; }

        public IFileDropHandler FileDropHandler { get; set; }

        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                // Address can be set before EnableLogging supplies a logger. Such values are
                // stored but not logged.
                _logger?.LogInformation("Headless window shows " + value);
            }
        }

        public IList<IUIMenuItem> MenuItems { get; set; }

        /// <summary>
        /// Only the flag toggles; nothing is shown.
        /// </summary>
        public bool DebugToolsVisible { get; private set; }

        public void ToggleDebugTools()
        {
            DebugToolsVisible = !DebugToolsVisible;
        }

        /// <summary>
        /// Nothing is reloaded, whatever reloadLocal is. Only the current address is logged.
        /// </summary>
        public void Reload(bool reloadLocal)
        {
            _logger?.LogInformation("Headless window reloads " + _address);
        }

        /// <summary>
        /// appMonitor is not used by this window.
        /// </summary>
        public void EnableLogging(ILogger logger, IAppMonitoring appMonitor)
        {
            _logger = logger;
        }

        public void MoveIntoForeground()
        {
        }
    }
}
