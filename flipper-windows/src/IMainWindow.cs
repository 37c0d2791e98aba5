/*
 * Lets app code configure the main window through write-only properties for the title, version,
 * address and file-drop handler. The menu items can be both read and replaced. Methods ask the
 * window to toggle debug tools, reload, enable logging with a logger and monitor, or move into the
 * foreground.
 */
using System.Collections.Generic;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.UI;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows
{
    public interface IMainWindow
    {
        string Title
        {
            set;
        }

        string FullVersion
        {
            set;
        }

        IFileDropHandler FileDropHandler
        {
            set;
        }

        string Address
        {
            set;
        }

        IList<IUIMenuItem> MenuItems
        {
            get;
            set;
        }

        void ToggleDebugTools();
        void Reload(bool reloadLocal);
        void EnableLogging(ILogger logger, IAppMonitoring appMonitor);
        void MoveIntoForeground();
    }
}
