/*
 * Builds the application menu as a tree of bindable items whose keys come from the localized menu
 * text. Every item, parent menus included, carries a command that passes the item's own key to the
 * event handler on a thread-pool task. BuildMenu returns the File, Debug and Help menus in that
 * order. Items raise PropertyChanged for Title and IsVisible. Commands raise CanExecuteChanged
 * through the UI dispatcher, so bound controls refresh when an item is hidden, retitled or
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using Com.Lego.Flipper.Windows.I18n;

namespace Com.Lego.Flipper.Windows.UI
{
    internal class UIMenuBuilder
    {
        private readonly IAppText.IMenu _keys;

        private readonly IUIEventHandler _eventHandler;
        
        private readonly bool _isRunningFromWindowsStore;
        
        /// <summary>
        /// Selects the last File menu entry: Share when set, MoveTo otherwise.
        /// </summary>
        private readonly bool _isMindstorms;

        public UIMenuBuilder(IAppText.IMenu keys, IUIEventHandler eventHandler, bool isRunningFromWindowsStore, bool isMindstorms)
        {
            _keys = keys;
            _eventHandler = eventHandler;
            _isRunningFromWindowsStore = isRunningFromWindowsStore;
            _isMindstorms = isMindstorms;
        }

        public IEnumerable<IUIMenuItem> BuildMenu()
        { 
            return new List<IUIMenuItem>
            {
                GetFileMenu(),
                GetDebugMenu(),
                GetHelpMenu()
            };
        }

        /// <summary>
        /// Menu node for UI binding. Children is a growable list copied from the constructor
        /// arguments, so entries can be appended after creation.
        /// </summary>
        private class SimpleMenuItem : IUIMenuItem, INotifyPropertyChanged
        {
            private bool _isVisible;

            private string _title;

            public string Title 
            {
                // Until a title is assigned, the key doubles as the displayed text; e.g. an item
                // created with key K shows K.
                get => _title ?? Key;
                set
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }

            public string Key { get; }

            public bool IsVisible
            {
                get => _isVisible;
                set
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }

            public IUIMenuItemCommand Command { get; }

            public IList<IUIMenuItem> Children { get; }

            public SimpleMenuItem(string key, IUIMenuItemCommand command, params IUIMenuItem[] children)
            {
                Key = key;
                // Going through the setter raises PropertyChanged, but nothing can be subscribed
                // yet, so this only stores true.
                IsVisible = true;
                Command = command;
                // ToList copies the params array into a List, so later Children.Add calls do not
                // hit a fixed-size array, which would throw NotSupportedException.
                Children = children.ToList();
            }

            private void OnPropertyChanged(string name)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Command object for one menu item, exposed to WPF bindings through ICommand; Enabled is
        /// what CanExecute reports.
        /// </summary>
        private class SimpleCommand : IUIMenuItemCommand, ICommand
        {
            private readonly Action _action;

            public event EventHandler CanExecuteChanged;

            private bool _enabled = true;

            public SimpleCommand(Action action) 
            {
                _action = action;
            }

            public bool Enabled
            {
                get => _enabled;
                // Without a WPF Application the ?. skips the notification, and only the stored
                // flag changes.
                set
                {
                    // The field is written before notifying, so handlers that re-query CanExecute
                    // read the new value.
                    _enabled = value;

                    // this same mechanism is used for notifying command state changes,
                    // do a dispatch so that commands are updated properly in UI
                    Application.Current?.Dispatcher.Invoke(() =>
                    {
                        CanExecuteChanged?.Invoke(this, new EventArgs());
                    });
                }
            }

            public bool CanExecute(object parameter)
            {
                return _enabled;
            }

            /// <summary>
            /// Returns at once and runs the action on the thread pool, so a slow handler does not
            /// block the thread that invoked the command.
            /// </summary>
            public void Execute(object parameter)
            {
                Task.Run(() =>
                {
                    try
                    {
                        _action();
                    }
                    catch
                    {
                        // if either of these fail, it's fatal, so don't even bother trying to report anything
                    }
                });
            }
        }

        /// <summary>
        /// The command captures the key, so the handler tells clicks apart by that key string
        /// alone; e.g. clicking the Open entry calls OnMenuItemClicked with _keys.File.Open.
        /// </summary>
        private SimpleMenuItem Create(string key, params IUIMenuItem[] children)
        {
            return new SimpleMenuItem(key, new SimpleCommand(() => { _eventHandler.OnMenuItemClicked(key); }), children);
        }

        private IUIMenuItem GetFileMenu()
        {
            // Both the Share and the MoveTo variant report their own key, so the handler can tell
            // which of the two entries was shown.
            return Create(_keys.File.Title,
                Create(_keys.File.NewProject),
                Create(_keys.File.Open),
                Create(_keys.File.SaveAs),
                Create(_isMindstorms ? _keys.File.Share : _keys.File.MoveTo)
            );
        }

        private IUIMenuItem GetViewMenu()
        {
            return Create(_keys.View.Title,
                Create(_keys.View.Fullscreen),
                Create(_keys.View.ExitFullscreen)
            );
        }

        private IUIMenuItem GetWindowMenu()
        {
            return Create(_keys.Window.Title,
                Create(_keys.Window.Close)
            );
        }

        private IUIMenuItem GetDebugMenu()
        {
            return Create(_keys.Debug.Title,
                Create(_keys.Debug.Reload),
                Create(_keys.Debug.ForceReload),
                Create(_keys.Debug.ToggleDevTools)
            );
        }

        private IUIMenuItem GetHelpMenu()
        {
            // Children are added after construction, which works because SimpleMenuItem copied its
            // params array into a List; Settings ends up as the second Help entry.
            var item = Create(_keys.Help.Title);
            item.Children.Add(Create(_keys.Help.Item));
            item.Children.Add(Create(_keys.Settings));
            return item;
        }
    }
}
