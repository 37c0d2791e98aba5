/*
 * Runs the content service against a started test host, over both its JSON-RPC socket and its
 * plain HTTP endpoint. The tests write, upload, confirm, clean and delete content by RPC, then
 * check that /content/... serves or stops serving each file. One test seeds legacy folders before
 * start, to check that startup removes them. The last test builds the service directly, to check
 * when prepacked content replaces what is already on disk.
 */
using System.Net;
using Com.Lego.Flipper.Windows.Content;
using Com.Lego.Flipper.Windows.Content.Providers;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Tests;

public class ContentTests
{
    /// <summary>
    /// Posts one multipart part named "file" to /content/tmp/{tmpId}/{path} and returns only the
    /// status code, so callers can assert on OK without reading a body.
    /// </summary>
    private static async Task<HttpStatusCode> UploadAsync(TestHost host, string tmpId, string path, string text)
    {
        using var form = new MultipartFormDataContent { { new StringContent(text), "file", "upload.bin" } };
        return (await host.Http.PostAsync($"/content/tmp/{tmpId}/{path}", form)).StatusCode;
    }

    [Fact]
    public async Task WrittenResourceIsServedUnderContent()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();

        // localPath is relative to the content folder, and the same path under /content/ then
        // serves the text unchanged.
        var response = await web.RequestAsync("/content/writeresource", new { localPath = "en-US/u1/notes.json", resource = "{\"a\":1}" });

        Assert.NotNull(response["result"]);
        Assert.Equal("{\"a\":1}", await host.Http.GetStringAsync("/content/en-US/u1/notes.json"));
    }

    [Fact]
    public async Task UploadedResourceBecomesContentOnlyWhenConfirmed()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();

        // The upload lands in temporary storage keyed by t1: it answers OK but is not served yet,
        // which gives the 404 on the next line.
        Assert.Equal(HttpStatusCode.OK, await UploadAsync(host, "t1", "en-US/img/a.txt", "kept"));
        Assert.Equal(HttpStatusCode.NotFound, (await host.Http.GetAsync("/content/en-US/img/a.txt")).StatusCode);
        // Confirming t1 moves its files into content, and only after that does the GET return the
        // uploaded text.
        Assert.NotNull((await web.RequestAsync("/content/confirmdownloadresource", new { tmpId = "t1" }))["result"]);
        Assert.Equal("kept", await host.Http.GetStringAsync("/content/en-US/img/a.txt"));

        Assert.Equal(HttpStatusCode.OK, await UploadAsync(host, "t2", "en-US/img/b.txt", "dropped"));
        // cleantemp discards t2's upload, so confirming t2 then answers an error and b.txt never
        // becomes content.
        Assert.NotNull((await web.RequestAsync("/content/cleantemp", new { tmpId = "t2" }))["result"]);
        Assert.NotNull((await web.RequestAsync("/content/confirmdownloadresource", new { tmpId = "t2" }))["error"]);
        Assert.Equal(HttpStatusCode.NotFound, (await host.Http.GetAsync("/content/en-US/img/b.txt")).StatusCode);
    }

    [Fact]
    public async Task DeletesSomeContentThenAllWithANotification()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();
        await web.RequestAsync("/content/writeresource", new { localPath = "en-US/u1/a.json", resource = "1" });
        await web.RequestAsync("/content/writeresource", new { localPath = "en-US/u2/b.json", resource = "2" });

        // Deleting en-US/u1 removes that whole folder, while the file under u2 keeps being served.
        await web.RequestAsync("/content/deleteresources", new { localPaths = new[] { "en-US/u1" } });

        Assert.False(Directory.Exists(Path.Combine(host.Paths.ContentPath, "en-US", "u1")));
        Assert.Equal("2", await host.Http.GetStringAsync("/content/en-US/u2/b.json"));

        // deletecontent both answers the request and sends a contentdeleted notification.
        // Afterwards the content folder still exists but has no entries.
        var response = await web.RequestAsync("/content/deletecontent");
        var deleted = await web.NotificationAsync("/content/contentdeleted");

        Assert.NotNull(response["result"]);
        Assert.NotNull(deleted);
        Assert.Empty(Directory.EnumerateFileSystemEntries(host.Paths.ContentPath));
    }

    [Fact]
    public async Task StartRemovesLegacyContentAndCopiesThePrepackedContent()
    {
        // beforeStart runs against the host's root before the app starts, so each legacy folder
        // already holds an en-US manifest when startup runs.
        await using var host = await TestHost.StartAsync(beforeStart: root =>
        {
            var paths = new TestPaths(root);
            foreach (var legacy in new[] { paths.LegacyDocumentsPath, paths.LegacyPublicPath })
            {
                Directory.CreateDirectory(Path.Combine(legacy, "en-US"));
                File.WriteAllText(Path.Combine(legacy, "en-US", "manifest.json"), "{}");
            }
        });

        Assert.False(Directory.Exists(host.Paths.LegacyDocumentsPath));
        Assert.False(Directory.Exists(host.Paths.LegacyPublicPath));
        // The served en-US manifest has a "units" key, while the seeded legacy manifests were
        // "{}", so what is served came from the prepacked content.
        Assert.NotNull(JObject.Parse(await host.Http.GetStringAsync("/content/en-US/manifest.json"))["units"]);
    }

    [Fact]
    public void PrepackedContentIsCopiedOnlyWhenItsBundledVersionIsNewer()
    {
        var folder = Path.Combine(Path.GetTempPath(), "flipper-tests", Guid.NewGuid().ToString("N"));
        var manifest = Path.Combine(folder, "en-US", "manifest.json");
        // Each call builds a fresh service on the same temporary folder, with only the bundled
        // en-US version changed.
        DefaultContentService Service(double bundled) => new(NullLogger<DefaultContentService>.Instance,
            Options.Create(new DefaultContentService.Options { ContentFolder = folder, BundledVersions = new() { ["en-US"] = bundled } }),
            new EmbeddedResourcesPrepackedContentProvider(), new DefaultEmbeddedResourceProvider());
        try
        {
            // Trace: with no manifest yet, version 1 copies the prepacked one. After the file is
            // overwritten, version 1 leaves "downloaded" alone. Version 2 is newer, so it copies
            // again and replaces it.
            Service(1).Initialize();
            Assert.True(File.Exists(manifest));

            File.WriteAllText(manifest, "downloaded");
            Service(1).Initialize();
            Assert.Equal("downloaded", File.ReadAllText(manifest));

            Service(2).Initialize();
            Assert.NotEqual("downloaded", File.ReadAllText(manifest));
        }
        finally
        {
            // Removes the temporary folder even when an assertion fails.
            Directory.Delete(folder, true);
        }
    }
}
