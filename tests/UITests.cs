/*
 * Tests the UI-facing side of the server: menu commands on the headless main window, the rating
 * request, clipboard paste, and the save and load dialogs of the file service. Tests that need
 * dialog or clipboard answers register an AnsweringUIService through StartAsync's swap hook; it is
 * the last registration, so it is the IUIService that gets resolved. Effects on the web side are
 * observed as notifications on an RpcClient.
 */
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.Files;
using Com.Lego.Flipper.Windows.I18n;
using Com.Lego.Flipper.Windows.UI;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Tests;

public class UITests
{
    [Fact]
    public async Task MenuClicksReachTheWebOrTheWindow()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();
        var window = (HeadlessWindow)host.Get<IMainWindow>();
        // Items are looked up by text-service key, so the test does not depend on what the menu
        // labels read.
        var keys = host.Get<ITextService>().GetKeys<IAppText.IMenu>();
        // Searches the top-level items and their children for the one item with that key and runs
        // its command; Single throws if the key is missing or appears twice.
        void Click(string key) => ((System.Windows.Input.ICommand)window.MenuItems
            .SelectMany(i => i.Children.Prepend(i)).Single(i => i.Key == key).Command).Execute(null);

        Click(keys.File.SaveAs);
        Assert.Equal("saveAs", (await web.NotificationAsync("/menu/itemClicked"))["params"]!["item"]!.Value<string>());
        Click(keys.File.NewProject);
        Assert.Equal("newProject", (await web.NotificationAsync("/menu/itemClicked"))["params"]!["item"]!.Value<string>());

        Click(keys.Debug.ToggleDevTools);
        // The devtools flag may be set after Execute returns, so it is polled for up to about 2
        // seconds (100 × 20 ms).
        for (var i = 0; i < 100 && !window.DebugToolsVisible; i++) await Task.Delay(20);
        Assert.True(window.DebugToolsVisible);
        // The window handles the devtools item itself, so no itemClicked notification should reach
        // the web within 300 ms.
        Assert.False(await web.ReceivesAsync(m => m["method"]?.Value<string>() == "/menu/itemClicked", 300));
    }

    [Fact]
    public async Task RatingOutsideTheStoreAnswersAndRemembersNothing()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();

        var response = await web.RequestAsync("/misc/requestrating");

        Assert.Null(response["error"]);
        // No rating date is stored, so the setting still reads as its default.
        Assert.Equal(default, host.Get<ISettingsService>().GetUserSetting(UserSettingsKey.AppRated, default(DateTime)));
    }

    [Fact]
    public async Task PasteSendsTheClipboardTextToPython()
    {
        var ui = new AnsweringUIService { Clipboard = "print(42)" };
        await using var host = await TestHost.StartAsync(swap: s => s.AddSingleton<IUIService>(ui));
        await using var web = await host.ConnectAsync();

        // Sent raw without a version field, and no response is awaited; the paste notification is
        // the only result checked.
        await web.SendRawAsync("{\"jsonrpc\":\"2.0\",\"id\":1,\"method\":\"/python/triggerpaste\",\"params\":{\"values\":{}}}");

        Assert.Equal("print(42)", (await web.NotificationAsync("/python/paste"))["params"]!["text"]!.Value<string>());
    }

    [Fact]
    public async Task FileServiceSavesAndLoadsWhereTheDialogsAnswer()
    {
        var ui = new AnsweringUIService();
        await using var host = await TestHost.StartAsync(swap: s => s.AddSingleton<IUIService>(ui));
        var files = host.Get<IFileService>();
        ui.SaveAsAnswer = Path.Combine(host.Root, "saved.py");

        using var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("print(1)"));
        // The position is 3, yet the whole text is expected on disk, so SaveAsAsync is expected to
        // write the stream from its start.
        stream.Position = 3;
        await files.SaveAsAsync("program.py", stream, "py");
        ui.OpenSingleAnswer = ui.SaveAsAnswer;
        var loaded = await files.LoadAsync(new[] { ".py" });
        // With no answer set, the open dialog counts as cancelled, and the last LoadAsync is
        // expected to return null.
        ui.OpenSingleAnswer = null;

        Assert.Equal("print(1)", File.ReadAllText(ui.SaveAsAnswer));
        // Asked records each dialog request; the save dialog is expected exactly once, with text
        // ending in the suggested name and extension.
        Assert.EndsWith("program.py py", ui.Asked.Single());
        Assert.Equal(ui.SaveAsAnswer, loaded.File);
        Assert.Equal("print(1)", loaded.Content);
        Assert.Null(await files.LoadAsync(new[] { ".py" }));
    }
}
