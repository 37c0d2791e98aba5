/*
 * Host UI operations: switching menu items on or off and refreshing their translations, showing
 * file, move and share dialogs, a Bluetooth message and a clipboard read. Menu clicks come back
 * through IUIEventHandler as the clicked item's key.
 */
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.UI
{
    public interface IUIService
    {
        void MenuSetDebugEnabled(bool isDebug);
        void MenuUpdateTranslations();
        void MenuSetFileSaveEnabled(bool isEnabled);
        void MenuSetInitialItemsEnabled(bool isEnabled);

        Task<string> ShowSaveAsDialogAsync(string path, string[] exts = null);
        Task<string[]> ShowOpenDialogAsync();
        Task<string> ShowOpenSingleDialogAsync(string[] exts);
        Task<string> ShowMoveToDialogAsync(string initialPath);
        Task ShowShareDialogAsync(string projectPath);
        void ShowBluetoothMessageDialog();

        Task<string> GetClipboardContentsAsync();
    }

    public interface IUIEventHandler
    {
        void OnMenuItemClicked(string key);
    }
}
