/*
 * Puts IMainWindow onto a WPF window. Setters and actions hand their work to the window thread
 * with Dispatcher.Invoke, which blocks the caller until that thread has run it. Dropped files go
 * to FileDropHandler, and failures are logged and reported only after EnableLogging has supplied
 * the logger and monitoring.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.UI;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows
{
    // The app's window: the menu built from MenuItems over the browser that shows the web app.
    // Its members are called from the web server's threads too, so they hand over to the window's thread.
    public partial class MainWindow : Window, IMainWindow
    {
        /// <summary>
        /// Kept here so the getter need not read ItemsSource from the window thread.
        /// </summary>
        private IList<IUIMenuItem> _menuItems;
        /// <summary>
        /// Set before the dispatch, so the getter shows the new value at once.
        /// </summary>
        private bool _debugToolsVisible;
        private ILogger _logger;
        private IAppMonitoring _appMonitoring;

        public MainWindow()
        {
            InitializeComponent();
            DragOver += OnDragOver;
            Drop += OnDrop;
        }

        public string FullVersion { get; set; }

        public IFileDropHandler FileDropHandler { get; set; }

        /// <summary>
        /// Write-only: the current address is never read back from the browser.
        /// </summary>
        public string Address
        {
            set => Dispatcher.Invoke(() => Browser.Address = value);
        }

        public IList<IUIMenuItem> MenuItems
        {
            get => _menuItems;
            set
            {
                _menuItems = value;
                Dispatcher.Invoke(() => MainMenu.ItemsSource = value);
            }
        }

        public bool DebugToolsVisible
        {
            get => _debugToolsVisible;
            set
            {
                _debugToolsVisible = value;
                Dispatcher.Invoke(() =>
                {
                    if (value)
                    {
                        Browser.ShowDevTools();
                    }
                    else
                    {
                        Browser.CloseDevTools();
                    }
                });
            }
        }

        // The web server's start subscribes to this from its own thread, and the window's events are the window thread's
        public new event CancelEventHandler Closing
        {
            // Declared with new, so this wrapper is only used through a MainWindow or IMainWindow
            // reference; subscribing through a plain Window reference uses base.Closing directly.
            add => Dispatcher.Invoke(() => base.Closing += value);
            remove => Dispatcher.Invoke(() => base.Closing -= value);
        }

        public void ToggleDebugTools()
        {
            // Goes through the setter, so the dev tools actually open or close.
            DebugToolsVisible = !DebugToolsVisible;
        }

        public void Reload(bool reloadLocal)
        {
            Dispatcher.Invoke(() => Browser.Reload(reloadLocal));
        }

        public void EnableLogging(ILogger logger, IAppMonitoring appMonitor)
        {
            _logger = logger;
            _appMonitoring = appMonitor;
        }

        public void MoveIntoForeground()
        {
            Dispatcher.Invoke(() =>
            {
                // A minimized window is restored first so it comes back on screen before Activate
                // brings it forward.
                if (WindowState == WindowState.Minimized)
                {
                    WindowState = WindowState.Normal;
                }

                Activate();
            });
        }

        private static string[] DroppedPaths(DragEventArgs e)
        {
            // Drags that carry no file list give an empty array, so the handler never gets null.
            return e.Data.GetData(DataFormats.FileDrop) as string[] ?? Array.Empty<string>();
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            // ?? binds tighter than ?:, so this reads (AllowDrop(...) ?? false) ? Copy : None;
            // with no FileDropHandler the drop is refused.
            e.Effects = FileDropHandler?.AllowDrop(DroppedPaths(e)) ?? false ? DragDropEffects.Copy : DragDropEffects.None;
            // Marked handled so the effect chosen here is the one used.
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Failures are caught so a bad file does not escape the drop event; before
                // EnableLogging they are dropped without a trace.
                FileDropHandler?.OpenDroppedFiles(DroppedPaths(e));
            }
            catch (Exception ex)
            {
                _logger?.LogError(ex, "Failed to open dropped files");
                _appMonitoring?.Capture(ex);
            }
        }
    }
}
