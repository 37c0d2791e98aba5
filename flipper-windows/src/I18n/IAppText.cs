/*
 * Groups the host's text keys the way the translations are grouped: the menus with their titles
 * and items, and the Bluetooth turn-on dialog. ITextService.GetKeys returns an instance of one of
 * these groups, whose string properties are dotted keys to pass to GetTranslation.
 */
namespace Com.Lego.Flipper.Windows.I18n
{
    // The host's texts, as key groups; the translations live in hostapp.<lang>.json
    public interface IAppText
    {
        public interface IMenu
        {
            IFile File { get; }
            IView View { get; }
            IWindow Window { get; }
            IDebug Debug { get; }
            IHelp Help { get; }
            /// <summary>
            /// A plain text on the menu group, not a group of its own like the menus beside it.
            /// </summary>
            string Settings { get; }

            public interface IFile
            {
                string Title { get; }
                string NewProject { get; }
                string Open { get; }
                string SaveAs { get; }
                string MoveTo { get; }
                string Share { get; }
            }

            public interface IView
            {
                string Title { get; }
                string Fullscreen { get; }
                /// <summary>
                /// The View menu holds both texts, one to enter and one to leave fullscreen.
                /// </summary>
                string ExitFullscreen { get; }
            }

            public interface IWindow
            {
                string Title { get; }
                string Close { get; }
            }

            public interface IDebug
            {
                string Title { get; }
                string Reload { get; }
                string ForceReload { get; }
                string ToggleDevTools { get; }
            }

            public interface IHelp
            {
                string Title { get; }
                string Item { get; }
            }
        }

        public interface IBluetooth
        {
            ITurnOnDialog TurnOnDialog { get; }

            public interface ITurnOnDialog
            {
                /// <summary>
                /// The dialog has two texts: its main message and an informative line.
                /// </summary>
                string Message { get; }
                string Informative { get; }
            }
        }
    }
}
