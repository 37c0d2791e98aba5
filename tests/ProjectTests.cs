/*
 * Exercises project handling through the RPC socket, the file drop handler and the project
 * service. One test uses two hosts on the same root, to check that the project list survives a
 * restart and forgets files removed from disk. Others check which dropped files open and how a
 * repeated id is renamed. AnsweringUIService answers the move, save-as, open and share dialogs,
 * including a move whose target cannot be written. WaitUntil covers results that arrive after the
 * request has been answered.
 */
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.UI;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Tests;

public class ProjectTests
{
    /// <summary>
    /// Returns the result's "projects" array; each entry has at least id, name, size and created.
    /// </summary>
    private static async Task<JArray> ListAsync(RpcClient web) => (JArray)(await web.RequestAsync("/projects/list"))["result"]!["projects"]!;

    [Fact]
    public async Task ListsDeletesAndForgetsProjectsGoneFromDisk()
    {
        // Both hosts below use this root, so the second one starts with whatever project list the
        // first one saved.
        var root = Path.Combine(Path.GetTempPath(), "flipper-tests", Guid.NewGuid().ToString("N"));
        var a = ProjectFiles.Create(Path.Combine(root, "in"), "a" + ProjectFiles.Extension, "ida");
        var b = ProjectFiles.Create(Path.Combine(root, "in"), "b" + ProjectFiles.Extension, "idb");
        var c = ProjectFiles.Create(Path.Combine(root, "in"), "c" + ProjectFiles.Extension, "idc");
        // The first host is started with the three project files.
        await using (var first = await TestHost.StartAsync(new[] { a, b, c }, root: root))
        {
            await using var web = await first.ConnectAsync();
            // initialprojects hands the ids over once, in the order the files were given; a second
            // call answers an empty list.
            Assert.Equal(new[] { "ida", "idb", "idc" }, (await web.RequestAsync("/projects/initialprojects"))["result"]!["projectIds"]!.ToObject<string[]>());
            Assert.Empty((await web.RequestAsync("/projects/initialprojects"))["result"]!["projectIds"]!);

            // Deleting by id removes the project's file from disk as well.
            await web.RequestAsync("/projects/delete", new { projectId = "idb" });
            Assert.False(File.Exists(b));
        }

        // the next start reads the saved list
        await using var host = await TestHost.StartAsync(root: root);
        await using var web2 = await host.ConnectAsync();
        var projects = await ListAsync(web2);
        // Sorted before comparing, since only the set of listed ids is checked, not the order.
        Assert.Equal(new[] { "ida", "idc" }, projects.Select(p => p["id"]!.Value<string>()).OrderBy(x => x));
        var listedA = projects.Single(p => p["id"]!.Value<string>() == "ida");
        Assert.Equal("a", listedA["name"]!.Value<string>());
        // size is the file's byte length on disk, and created holds a real date.
        Assert.Equal(new FileInfo(a).Length, listedA["size"]!.Value<long>());
        Assert.True(listedA["created"]!.Value<DateTime>() > DateTime.MinValue);

        // The file is removed outside the app, and the next list no longer has idc.
        File.Delete(c);
        Assert.Equal(new[] { "ida" }, (await ListAsync(web2)).Select(p => p["id"]!.Value<string>()));
        // Removed here by hand because this test chose its own root.
        Directory.Delete(root, true);
    }

    [Fact]
    public async Task DroppedProjectFilesOpenAndOtherFilesAreIgnored()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();
        var dropHandler = host.Get<IFileDropHandler>();
        var original = ProjectFiles.Create(Path.Combine(host.Root, "one"), "robot" + ProjectFiles.Extension, "same");
        var copy = Path.Combine(host.Root, "two", "robot" + ProjectFiles.Extension);
        Directory.CreateDirectory(Path.GetDirectoryName(copy)!);
        File.Copy(original, copy);
        var text = Path.Combine(host.Root, "notes.txt");
        File.WriteAllText(text, "not a project");

        // A list holding only a non-project file is refused, and in a mixed drop the text file is
        // skipped.
        Assert.False(dropHandler.AllowDrop(new[] { text }));
        dropHandler.OpenDroppedFiles(new[] { text, original });
        var opened = await web.NotificationAsync("/projects/opennotification");
        // The copy's manifest has the same id as a project already open, so it opens under a new
        // id and is listed as "robot-1".
        dropHandler.OpenDroppedFiles(new[] { copy });
        var openedCopy = await web.NotificationAsync("/projects/opennotification");

        Assert.Equal(new[] { "same" }, opened["params"]!["ids"]!.ToObject<string[]>());
        var copyId = openedCopy["params"]!["ids"]![0]!.Value<string>();
        Assert.NotEqual("same", copyId);
        var projects = await ListAsync(web);
        Assert.Equal(2, projects.Count);
        Assert.Equal("robot-1", projects.Single(p => p["id"]!.Value<string>() == copyId)["name"]!.Value<string>());
    }

    [Fact]
    public async Task DialogAnswersMoveSaveAsOpenAndShareProjects()
    {
        var ui = new AnsweringUIService();
        await using var host = await TestHost.StartAsync(swap: s => s.AddSingleton<IUIService>(ui));
        await using var web = await host.ConnectAsync();
        var file = ProjectFiles.Create(Path.Combine(host.Root, "in"), "robot" + ProjectFiles.Extension, "p1");
        var other = ProjectFiles.Create(Path.Combine(host.Root, "in"), "other" + ProjectFiles.Extension, "p2");
        var projects = host.Get<IProjectService>();
        projects.HandleFilesDropped(new[] { file });
        await web.NotificationAsync("/projects/opennotification");

        // The move dialog's answer folder must exist beforehand; the project's file moves into it
        // under its old file name.
        ui.MoveToAnswer = Path.Combine(host.Root, "moved");
        Directory.CreateDirectory(ui.MoveToAnswer);
        await web.RequestAsync("/projects/move", new { projectId = "p1" });
        // The move request can answer before the file has moved, so this polls the project's
        // physical path until it changes.
        await WaitUntil(() => projects.GetPhysicalPath("p1") != file);
        Assert.Equal(Path.Combine(ui.MoveToAnswer, "robot" + ProjectFiles.Extension), projects.GetPhysicalPath("p1"));
        Assert.False(File.Exists(file));
        // The move dialog is opened at the project's current file path.
        Assert.Contains("moveTo " + file, ui.Asked);

        ui.SaveAsAnswer = Path.Combine(host.Root, "copy" + ProjectFiles.Extension);
        var saveAs = await web.RequestAsync("/projects/saveAs", new { projectId = "p1" });
        Assert.Equal(ui.SaveAsAnswer, saveAs["result"]!["filePath"]!.Value<string>());
        // Without a projectId, saveAs answers an error instead of opening the dialog.
        Assert.NotNull((await web.RequestAsync("/projects/saveAs", new { }))["error"]);

        ui.OpenAnswer = new[] { other };
        await web.RequestAsync("/projects/showOpenDialog");
        Assert.Equal(new[] { "p2" }, (await web.NotificationAsync("/projects/opennotification"))["params"]!["ids"]!.ToObject<string[]>());

        await web.RequestAsync("/projects/share", new { projectId = "p2" });
        // Sharing runs after the request is answered, so the share dialog call is awaited by
        // polling, with p2's file path.
        await WaitUntil(() => ui.Asked.Contains("share " + other));
    }

    [Fact]
    public async Task AProjectThatCannotBeWrittenFailsItsSaveAndAFailedMoveKeepsIt()
    {
        var ui = new AnsweringUIService();
        await using var host = await TestHost.StartAsync(swap: s => s.AddSingleton<IUIService>(ui));
        await using var web = await host.ConnectAsync();
        ui.MoveToAnswer = Path.Combine(host.Root, "gone");
        var storage = host.Get<IProjectStorage>();
        // The "gone" folder is never created, so saving there throws an IOException, as the next
        // assert checks.
        var unwritable = storage.GetFileForPath(Path.Combine(ui.MoveToAnswer, "robot" + ProjectFiles.Extension));
        var file = ProjectFiles.Create(Path.Combine(host.Root, "in"), "robot" + ProjectFiles.Extension, "p1");
        host.Get<IProjectService>().HandleFilesDropped(new[] { file });

        Assert.ThrowsAny<IOException>(() => storage.Save(unwritable, new MemoryStream(new byte[] { 1 })));
        await web.RequestAsync("/projects/move", new { projectId = "p1" });
        // Waits for the next incoming message that has an error, since the failed move reports
        // through one.
        await web.NextAsync(m => m["error"] != null);
        Assert.True(File.Exists(file));
        // After the failed move the file is still in place and the project still points at it.
        Assert.Equal(file, host.Get<IProjectService>().GetPhysicalPath("p1"));
    }

    /// <summary>
    /// Polls up to 100 times at 50 ms, then asserts once more, so a condition that never becomes
    /// true fails the test.
    /// </summary>
    private static async Task WaitUntil(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(50);
        Assert.True(condition());
    }
}
