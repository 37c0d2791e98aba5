/*
 * Gives tests an IUIService whose dialogs return whatever the matching answer property holds, as
 * an already completed task. Save-as, move-to and share calls also append a line to Asked, so a
 * test can check which dialog was shown and with what path. Menu calls and the Bluetooth message
 * do nothing.
 */
using Com.Lego.Flipper.Windows.UI;

namespace Com.Lego.Flipper.Windows.Tests;

// In place of DefaultUIService's Windows Forms dialogs: answers as a user would, and notes what was asked
public class AnsweringUIService : IUIService
{
    public string SaveAsAnswer { get; set; }
    public string[] OpenAnswer { get; set; }
    public string OpenSingleAnswer { get; set; }
    public string MoveToAnswer { get; set; }
    public string Clipboard { get; set; }
    /// <summary>
    /// Entries read "saveAs &lt;path&gt; &lt;exts&gt;", "moveTo &lt;path&gt;" or "share
    /// &lt;path&gt;", in call order; tests match them with Contains.
    /// </summary>
    public List<string> Asked { get; } = new();

    public void MenuSetDebugEnabled(bool isDebug) { }
    public void MenuUpdateTranslations() { }
    public void MenuSetFileSaveEnabled(bool isEnabled) { }
    public void MenuSetInitialItemsEnabled(bool isEnabled) { }

    public Task<string> ShowSaveAsDialogAsync(string path, string[] exts = null)
    {
        // A null extension list joins as empty, so the entry then ends in "saveAs <path> " with a
        // trailing space.
        Asked.Add($"saveAs {path} {string.Join(",", exts ?? Array.Empty<string>())}");
        return Task.FromResult(SaveAsAnswer);
    }

    /// <summary>
    /// The open dialogs and the clipboard record nothing in Asked; only their answers can be
    /// checked.
    /// </summary>
    public Task<string[]> ShowOpenDialogAsync() => Task.FromResult(OpenAnswer);

    public Task<string> ShowOpenSingleDialogAsync(string[] exts) => Task.FromResult(OpenSingleAnswer);

    public Task<string> ShowMoveToDialogAsync(string initialPath)
    {
        Asked.Add("moveTo " + initialPath);
        return Task.FromResult(MoveToAnswer);
    }

    public Task ShowShareDialogAsync(string projectPath)
    {
        Asked.Add("share " + projectPath);
        return Task.CompletedTask;
    }

    public void ShowBluetoothMessageDialog() { }

    public Task<string> GetClipboardContentsAsync() => Task.FromResult(Clipboard);
}
