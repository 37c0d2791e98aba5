/*
 * Keeps the app's content folder on disk in step with the content shipped in the app and with what
 * the web app downloads. On start, Initialize compares the bundled versions with the installed
 * ones in .versions.json and copies each outdated key's files out of the embedded prepacked zip.
 * Downloads are written under .tmp/<id> and only reach the content folder when
 * ConfirmDownloadResource moves them there; CleanTmp drops them instead. The other members read,
 * write and delete paths relative to the content folder, or read the prepacked content through the
 * provider.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.Content.Providers;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace Com.Lego.Flipper.Windows.Content
{
    // The content folder holds the content the web app downloads, served under /content/.
    // The prepacked content ships one folder per content key (content/<key>/ in the prepacked zip),
    // and BundledVersions tells which version of each key ships with this build.
    internal class DefaultContentService : IContentService
    {
        /// <summary>
        /// DefaultEmbeddedResourceProvider matches this against the end of the manifest resource
        /// names, so the resource's namespace prefix is not needed here.
        /// </summary>
        public const string PrepackedResourceName = "PrepackedContent.zip";
        /// <summary>
        /// Stripped from entry names on extraction, so content/&lt;key&gt;/x.json lands at
        /// &lt;key&gt;/x.json in the content folder.
        /// </summary>
        private const string PrepackedContentDir = "content/";
        /// <summary>
        /// Lives inside the content folder itself, so DeleteContent() removes it too and the next
        /// Initialize copies every bundled key again.
        /// </summary>
        private const string InstalledVersionsFile = ".versions.json";
        private const string TmpDir = ".tmp";

        /// <summary>
        /// Bound through IOptions; ContentFolder is the root of every path built here, and either
        /// legacy dir may be null.
        /// </summary>
        public class Options
        {
            public string ContentFolder { get; set; }
            public Dictionary<string, double> BundledVersions { get; set; }
            public string LegacyDocumentsDir { get; set; }
            public string LegacyPublicDir { get; set; }
        }

        private readonly ILogger _logger;
        private readonly Options _opts;
        private readonly IPrepackedContentProvider _prepackedContentProvider;
        private readonly IEmbeddedResourceProvider _embeddedResourceProvider;

        public DefaultContentService(ILogger<DefaultContentService> logger, IOptions<Options> opts,
            IPrepackedContentProvider prepackedContentProvider, IEmbeddedResourceProvider embeddedResourceProvider)
        {
            _logger = logger;
            _opts = opts.Value;
            _prepackedContentProvider = prepackedContentProvider;
            _embeddedResourceProvider = embeddedResourceProvider;
        }

        /// <summary>
        /// Leading slashes and backslashes are trimmed because Path.Combine returns a rooted second
        /// part on its own; with them trimmed, "/abc/x.json" becomes
        /// &lt;ContentFolder&gt;\abc/x.json.
        /// </summary>
        private string ContentPath(string relPath) => Path.Combine(_opts.ContentFolder, relPath.TrimStart('/', '\\'));

        private string TmpPath(string tmpId) => Path.Combine(_opts.ContentFolder, TmpDir, tmpId);

        private Dictionary<string, double> LoadInstalledVersions()
        {
            var path = ContentPath(InstalledVersionsFile);
            // A missing file gives an empty map, so every bundled key then counts as outdated.
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, double>>(File.ReadAllText(path))
                : new Dictionary<string, double>();
        }

        public void Initialize()
        {
            Directory.CreateDirectory(_opts.ContentFolder);

            var installed = LoadInstalledVersions();
            // A key is outdated when it is not installed or its installed version is lower; with
            // bundled 2.1, installed 2.0 is recopied while 2.1 or 3.0 is left alone. A null
            // BundledVersions means nothing to copy.
            var outdated = (_opts.BundledVersions ?? new Dictionary<string, double>())
                .Where(v => !installed.TryGetValue(v.Key, out var version) || version < v.Value)
                .ToList();
            if (!outdated.Any())
            {
                // Returning here skips opening the zip and rewriting the versions file.
                return;
            }

            using var archive = new ZipArchive(_embeddedResourceProvider.Get(PrepackedResourceName), ZipArchiveMode.Read);
            foreach (var bundled in outdated)
            {
                var prefix = PrepackedContentDir + bundled.Key + "/";
                // The prefix ends with "/" so key "abc" does not match "abcd/", and an empty Name
                // skips the zip's directory entries.
                foreach (var entry in archive.Entries.Where(e => e.FullName.StartsWith(prefix) && e.Name.Length > 0))
                {
                    var dest = ContentPath(entry.FullName.Substring(PrepackedContentDir.Length));
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    // Existing files are overwritten; files of an older version that the zip no
                    // longer holds are left in place.
                    entry.ExtractToFile(dest, true);
                }

                // Only set after every entry of the key is extracted; if extraction throws, the
                // versions file below is not written and all outdated keys are retried on the next
                // start.
                installed[bundled.Key] = bundled.Value;
                _logger.LogInformation($"Copied prepacked content {bundled.Key} v{bundled.Value}");
            }

            File.WriteAllText(ContentPath(InstalledVersionsFile), JsonConvert.SerializeObject(installed));
        }

        /// <summary>
        /// Deletes a folder recursively or a single file; a path that exists as neither is ignored.
        /// </summary>
        private static void DeletePath(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            else if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public Task DeleteLegacyContent()
        {
            return Task.Run(() =>
            {
                // Runs on the thread pool, and a null legacy dir is skipped.
                foreach (var dir in new[] { _opts.LegacyDocumentsDir, _opts.LegacyPublicDir }.Where(d => d != null))
                {
                    DeletePath(dir);
                }
            });
        }

        public Task CleanTmp(string tmpId)
        {
            DeletePath(TmpPath(tmpId));
            return Task.CompletedTask;
        }

        public Task ConfirmDownloadResource(string tmpId)
        {
            var tmpPath = TmpPath(tmpId);
            // The .tmp/<id> folder must exist, or Directory.GetFiles throws; every file in every
            // subfolder is moved.
            foreach (var file in Directory.GetFiles(tmpPath, "*", SearchOption.AllDirectories))
            {
                // Keeps the path relative to the tmp folder, so .tmp/42/abc/x.json goes to
                // abc/x.json, replacing any file already there.
                var dest = ContentPath(Path.GetRelativePath(tmpPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(dest));
                File.Move(file, dest, true);
            }

            return CleanTmp(tmpId);
        }

        public Task DeleteContent()
        {
            // The folder is recreated at once so later writes and reads find the root.
            DeletePath(_opts.ContentFolder);
            Directory.CreateDirectory(_opts.ContentFolder);
            return Task.CompletedTask;
        }

        public Task DeleteContent(string[] relPaths)
        {
            foreach (var relPath in relPaths)
            {
                // Each path is relative to the content folder; paths that do not exist are
                // skipped.
                DeletePath(ContentPath(relPath));
            }

            return Task.CompletedTask;
        }

        public Task OpenExternalLink(string link)
        {
            // UseShellExecute hands the link to the system, which opens it in its default handler.
            Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
            return Task.CompletedTask;
        }

        public async Task WriteResource(string relPath, string content)
        {
            var path = ContentPath(relPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            await File.WriteAllTextAsync(path, content);
        }

        public async Task WriteTmpResource(string tmpId, string relPath, Stream content)
        {
            // Trimmed like ContentPath, but rooted at the download's tmp folder.
            var path = Path.Combine(TmpPath(tmpId), relPath.TrimStart('/', '\\'));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // File.Create truncates a file left from an earlier write of the same path.
            using var file = File.Create(path);
            await content.CopyToAsync(file);
        }

        public async Task<string> ReadPrepackedFile(string path)
        {
            var file = _prepackedContentProvider.GetFileInfo(path);
            // A missing prepacked file gives null, whereas ReadContentFile throws for a missing
            // file.
            if (!file.Exists)
            {
                return null;
            }

            using var reader = new StreamReader(file.CreateReadStream());
            return await reader.ReadToEndAsync();
        }

        public Task<string> ReadContentFile(string path)
        {
            return File.ReadAllTextAsync(ContentPath(path));
        }

        public Task<IEnumerable<string>> ReadPrepackedDir(string path)
        {
            // Names only, not paths; ToList reads the listing now rather than when the result is
            // enumerated.
            return Task.FromResult(_prepackedContentProvider.GetDirectoryContents(path).Select(f => f.Name).ToList().AsEnumerable());
        }

        public Task<IEnumerable<string>> ReadContentDir(string path)
        {
            // File and folder names only, without the content folder path.
            return Task.FromResult(Directory.EnumerateFileSystemEntries(ContentPath(path)).Select(Path.GetFileName).ToList().AsEnumerable());
        }
    }
}
