/*
 * Provides the desktop UI operations behind IUIService. The main menu is built once and cached on
 * the main window, then walked recursively to change item visibility, enabled state or titles,
 * matched by text key. File, folder, share, message and clipboard operations run synchronously
 * through Application.Current.Dispatcher.Invoke on the WPF UI thread. Dialog results reach the
 * caller through a TaskCompletionSource that is already completed when the method returns. A null
 * result means the dialog was cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Windows.ApplicationModel.DataTransfer;
using Windows.Foundation;
using Windows.Storage;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.I18n;
using static Com.Lego.Flipper.Windows.I18n.IAppText;
using static Com.Lego.Flipper.Windows.I18n.IAppText.IMenu;
using Com.Lego.Flipper.Windows.Util;
using MenuItem = System.Windows.Controls.MenuItem;
using Application = System.Windows.Application;

namespace Com.Lego.Flipper.Windows.UI
{
    internal class DefaultUIService : IUIService
    {
        private readonly ILogger _logger;
        private readonly ITextService _textService;
        private readonly IUIEventHandler _eventHandler;
        private readonly IMainWindow _mainWindow;
        private readonly Options _opts;
        
        /// <summary>
        /// Bound through IOptions. The first entry of Extensions supplies default extensions, so it
        /// must be non-empty, because First throws on an empty sequence.
        /// </summary>
        public class Options
        {
            public FileAssociationElement[] Extensions { get; set; }
            
            public bool IsRunningFromWindowsStore { get; set; }
            
            public string ShortName { get; set; }

            public bool IsMindstorms { get; set; }
        }

        public DefaultUIService(ILogger<DefaultUIService> logger, IOptions<Options> opts, ITextService textService,
            IUIEventHandler eventHandler, IMainWindow mainWindow)
        {
            _logger = logger;
            _textService = textService;
            _eventHandler = eventHandler;
            _mainWindow = mainWindow;
            _opts = opts.Value;
        }
        
        /// <summary>
        /// Because the menu is stored on the main window, only the first call builds it. Later
        /// calls return the same list, so every change made through EachMenuItem persists.
        /// </summary>
        private IList<IUIMenuItem> GetMainMenu()
        {
            var menu = _mainWindow.MenuItems;

            if (menu == null)
            {
                var builder = new UIMenuBuilder(_textService.GetKeys<IMenu>(), _eventHandler, _opts.IsRunningFromWindowsStore, _opts.IsMindstorms);
                menu = builder.BuildMenu().ToList();
                _mainWindow.MenuItems = menu;
            }

            return menu;
        }

        /// <summary>
        /// Walks the menu depth-first, visiting each parent before its children. Every item's
        /// Children must be non-null, because foreach over null throws.
        /// </summary>
        private void EachMenuItem(IList<IUIMenuItem> items, Action<IUIMenuItem> action)
        {
            foreach (var item in items)
            {
                action(item);
                EachMenuItem(item.Children, action);
            }
        }

        public void MenuSetDebugEnabled(bool isDebug)
        {
            // Items are matched by text key, not by translated title, so this works in any
            // language.
            var debugKey = _textService.GetKeys<IDebug>().Title;

            EachMenuItem(GetMainMenu(), i =>
            {
                if (i.Key == debugKey)
                {
                    i.IsVisible = isDebug;
                }
            });
        }

        public void MenuUpdateTranslations()
        {
            EachMenuItem(GetMainMenu(), i =>
            {
                // Each title is re-read from the current translations with the {{name}}
                // placeholder filled in. For example, "About {{name}}" with ShortName "Hub"
                // becomes "About Hub".
                i.Title = _textService.GetTranslation(i.Key).Replace("{{name}}", _opts.ShortName);
            });
        }

        public void MenuSetFileSaveEnabled(bool isEnabled)
        {
            var fileKeys = _textService.GetKeys<IFile>();
            var targets = new[]
            {
                fileKeys.MoveTo,
                fileKeys.SaveAs,
                fileKeys.Share,
            };

            EachMenuItem(GetMainMenu(), i =>
            {
                if (targets.Contains(i.Key))
                {
                    // Each item whose key is a target must have a non-null Command.
                    i.Command.Enabled = isEnabled;
                }
            });
        }

        public void MenuSetInitialItemsEnabled(bool isEnabled)
        {
            var fileKeys = _textService.GetKeys<IFile>();
            var helpKeys = _textService.GetKeys<IHelp>();
            var targets = new[]
            {
                fileKeys.Title,
                helpKeys.Title,
            };

            EachMenuItem(GetMainMenu(), i =>
            {
                if (targets.Contains(i.Key))
                {
                    i.Command.Enabled = isEnabled;
                }
            });
        }

        public Task<string> ShowSaveAsDialogAsync(string path, string[] exts = null)
        {
            var key = _textService.GetKeys<IFile>().SaveAs;
            var tcs = new TaskCompletionSource<string>();
            // Invoke blocks the calling thread until the dialog closes, so SetResult has run
            // before the task is returned.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new SaveFileDialog();
                dialog.Title = _textService.GetTranslation(key);
                // With exts of ["py","txt"] the default extension is ".py". Without exts it is the
                // first configured extension.
                dialog.DefaultExt = "."+(exts == null ? _opts.Extensions.First().Ext : exts.First());
                dialog.Filter = GetFilter(exts);
                dialog.FileName = Path.GetFileName(path);
                dialog.InitialDirectory = Path.GetDirectoryName(path);
                dialog.OverwritePrompt = true;

                var result = dialog.ShowDialog();
                
                // OK or Yes yields the chosen path. Any other result yields null, which callers
                // read as a cancel.
                tcs.SetResult(result is DialogResult.OK or DialogResult.Yes ? dialog.FileName : null);
            });

            return tcs.Task;
        }

        public Task<string[]> ShowOpenDialogAsync()
        {
            var key = _textService.GetKeys<IFile>().Open;
            var tcs = new TaskCompletionSource<string[]>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new OpenFileDialog();
                dialog.Title = _textService.GetTranslation(key);
                dialog.DefaultExt = $".{_opts.Extensions.First().Ext}";
                dialog.Filter = GetFilter();
                dialog.Multiselect = true;

                var result = dialog.ShowDialog();
                
                // Multiselect is on, so every selected path is returned through FileNames.
                tcs.SetResult(result is DialogResult.OK or DialogResult.Yes ? dialog.FileNames : null);
            });

            return tcs.Task;
        }

        public Task<string> ShowOpenSingleDialogAsync(string[] exts)
        {
            var key = _textService.GetKeys<IFile>().Open;
            var tcs = new TaskCompletionSource<string>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new OpenFileDialog();
                dialog.Title = _textService.GetTranslation(key);
                // The default extension comes from the configured extensions even when exts
                // supplies the filter.
                dialog.DefaultExt = $".{_opts.Extensions.First().Ext}";
                dialog.Filter = GetFilter(exts);
                dialog.Multiselect = false;

                var result = dialog.ShowDialog();
                
                tcs.SetResult(result is DialogResult.OK or DialogResult.Yes ? dialog.FileName : null);
            });

            return tcs.Task;
        }

        public Task<string> ShowMoveToDialogAsync(string initialPath)
        {
            var key = _textService.GetKeys<IFile>().MoveTo;
            var tcs = new TaskCompletionSource<string>();
            Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new FolderBrowserDialog
                {
                    UseDescriptionForTitle = true,
                    Description = _textService.GetTranslation(key),
                    SelectedPath = $@"{Path.GetDirectoryName(initialPath)}\",
                    ShowNewFolderButton = true
                };

                var result = dialog.ShowDialog();

                tcs.SetResult(result is DialogResult.OK or DialogResult.Yes ? dialog.SelectedPath : null);
            });

            return tcs.Task;
        }

        public Task ShowShareDialogAsync(string projectPath)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var mainWindow = Application.Current.MainWindow;
                // The Windows share broker is tied to a native window, so the WPF main window's
                // handle is obtained through interop.
                var hwnd = (new System.Windows.Interop.WindowInteropHelper(mainWindow)).Handle;
                
                var dataTransferManager = DataTransferManagerInterop.GetForWindow(hwnd);
                // The handler is declared before it is assigned so that the lambda can refer to
                // itself when it unsubscribes.
                TypedEventHandler<DataTransferManager, DataRequestedEventArgs> onDataRequested = null;
                onDataRequested = async (sender, e) =>
                {
                    // Unsubscribing on the first request makes the handler one-shot, so later
                    // share calls do not also run this project's handler.
                    sender.DataRequested -= onDataRequested;
                    var request = e.Request;
                    request.Data.Properties.Title = Path.GetFileName(projectPath);
                    request.Data.Properties.Description = "";

                    // The deferral keeps the share request open across the asynchronous file
                    // lookup. The finally block completes it even when GetFileFromPathAsync
                    // throws.
                    var deferral = request.GetDeferral();

                    try
                    {
                        var file = await StorageFile.GetFileFromPathAsync(projectPath);

                        request.Data.SetStorageItems(new List<IStorageItem>() { file });
                    }
                    finally
                    {
                        deferral.Complete();
                    }
                };
                dataTransferManager.DataRequested += onDataRequested;
                
                DataTransferManagerInterop.ShowShareUIForWindow(hwnd);
            });
            // The task completes once the share UI has been requested, not when the user finishes
            // sharing.
            return Task.CompletedTask;
        }

        public void ShowBluetoothMessageDialog()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var keys = _textService.GetKeys<IBluetooth>();
                // MessageBox.Show takes the text first and the caption second, so the Informative
                // string is the body and the Message string is the title.
                MessageBox.Show(
                    _textService.GetTranslation(keys.TurnOnDialog.Informative),
                    _textService.GetTranslation(keys.TurnOnDialog.Message),
                    MessageBoxButtons.OK
                );
            });
        }

        private string GetFilter(string[] exts = null)
        {
            if (exts == null)
            {
                // Extensions {Name "Project", Ext "abc"} and {Name "Text", Ext "txt"} give
                // "Project (*.abc)|*.abc|Text (*.txt)|*.txt". TrimEnd drops the trailing separator
                // that each entry adds.
                return string.Join("", _opts.Extensions.Select(x => $"{x.Name} (*.{x.Ext})|*.{x.Ext}|")).TrimEnd('|');
            }
            // Plain extensions are used as their own labels: ["py"] gives "py (*.py)|*.py".
            return string.Join("|", exts.Select(x => $"{x} (*.{x})|*.{x}"));
        }

        public void ToggleDebugTools()
        {
            _mainWindow.ToggleDebugTools();
        }

        public void Reload(bool force)
        {
            _mainWindow.Reload(force);
        }

        public Task<string> GetClipboardContentsAsync()
        {
            var tcs = new TaskCompletionSource<string>();

            Application.Current.Dispatcher.Invoke(() =>
            {
                // Clipboard access needs the STA UI thread, which is why this runs inside Invoke.
                // GetText returns an empty string when the clipboard holds no text.
                var contents = System.Windows.Forms.Clipboard.GetText();

                tcs.SetResult(contents);
            });

            return tcs.Task;
        }
    }
}
