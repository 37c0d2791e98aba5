/*
 * Reads project archives, which are zip files, from a stream. ForEachEntryAsync opens the stream
 * as a read-only ZipArchive and walks its entries until the callback returns true. The public
 * methods supply callbacks that do one of three things: collect the icon, manifest and monitors
 * text; copy the first program entry to a destination stream; or rebuild the whole archive as a
 * new zip with the manifest merged with override values. Because the archive is disposed without
 * leaveOpen, each call also disposes the stream it was given.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;


namespace Com.Lego.Flipper.Windows.Projects
{
    /// <summary>
    /// Holds the raw text of three archive entries. A property stays null when its entry is absent
    /// or was not reached before reading stopped.
    /// </summary>
    public class ProjectMetaData {

        public string Icon { get; set; }

        public string Manifest { get; set; }

        public string Monitors { get; set; }

    }

    public class DefaultProjectFileLoader : IProjectFileLoader {

        private readonly ILogger<DefaultProjectFileLoader> _logger;

        private readonly IJsonHelper _jsonHelper;

        public DefaultProjectFileLoader(ILogger<DefaultProjectFileLoader> logger, IJsonHelper jsonHelper) {
            _logger = logger;
            _jsonHelper = jsonHelper;

        }

        private static class ProjectFileName {
            public const string Icon = "icon.svg";
            public const string Manifest = "manifest.json";
            public const string Scratch = "scratch.sb3";
            public const string Python = "projectbody.json";
            public const string Monitors = "monitors.json";
        }

        /// <summary>
        /// Matching uses the lowercased full path, so "Manifest.JSON" matches but an entry inside a
        /// folder such as "sub/manifest.json" does not. Entries with any other name are ignored.
        /// </summary>
        private async Task DeserializeEntryAsync(ProjectMetaData output, ZipArchiveEntry entry) {
            switch (entry.FullName.ToLower()) {
                case ProjectFileName.Icon:
                    output.Icon = await GetStringAsync(entry);
                    break;
                case ProjectFileName.Manifest:
                    output.Manifest = await GetStringAsync(entry);
                    break;
                case ProjectFileName.Monitors:
                    output.Monitors = await GetStringAsync(entry);
                    break;
            }
        }

        private async Task<string> GetStringAsync(ZipArchiveEntry entry) {
            using (var reader = new StreamReader(entry.Open())) {
                return await reader.ReadToEndAsync();
            }
        }

        /// <summary>
        /// Returns true as soon as the action returns true for an entry, and false after all
        /// entries are seen without that happening.
        /// </summary>
        private async Task<bool> ForEachEntryAsync(Stream projstream, Func<ZipArchiveEntry, Task<bool>> action) {
            using (var archive = new ZipArchive(projstream, ZipArchiveMode.Read)) {
                foreach(var entry in archive.Entries) {
                    if (await action(entry)) return true;
                }
            }
            return false;
        }

        public async Task<ProjectMetaData> LoadMetaDataAsync(Stream projstream) {
            var output = new ProjectMetaData();
            await ForEachEntryAsync(projstream, async entry => {
                await DeserializeEntryAsync(output, entry);
                // Reading stops once the icon and manifest are both set, so Monitors is filled
                // only if its entry comes earlier in the archive.
                return output.Icon != null && output.Manifest != null;
            });
            return output;
        }

        /// <summary>
        /// Copies the first entry named as a Scratch or Python program, in archive order, and ends
        /// the walk there. Returns false when there is neither. The dest stream is written to but
        /// not disposed.
        /// </summary>
        public async Task<bool> CopyProgramToAsync(Stream projstream, Stream dest) {
            string[] programs = new string[] { ProjectFileName.Scratch, ProjectFileName.Python };
            return await ForEachEntryAsync(projstream, async entry => {
                if (programs.Contains(entry.FullName.ToLower())) {
                    using (var s = entry.Open()) {
                        await s.CopyToAsync(dest);
                    }
                    return true;
                }
                return false;
            });
        }

        private async Task CopyEntry(ZipArchiveEntry src, ZipArchiveEntry dest) {
            using(var sstream = src.Open()) 
            using(var dstream = dest.Open()) {
                await sstream.CopyToAsync(dstream);
            }
        }

        /// <summary>
        /// The whole manifest is read into a string before being merged with manifestOverrides and
        /// written out, so the merge sees the complete JSON.
        /// </summary>
        private async Task CopyManifest(ZipArchiveEntry src, ZipArchiveEntry dest, object manifestOverrides) {
            using(var sstream = new StreamReader(src.Open()))
            using(var dstream = new StreamWriter(dest.Open())) {
                var manifest = sstream.ReadToEnd();
                manifest = _jsonHelper.Merge(manifest, manifestOverrides);
                await dstream.WriteAsync(manifest);
            }
        }

        public async Task CopyProjectToAsync(Stream projstream, Stream dest, object manifestOverrides) {
            // Disposing the output ZipArchive writes the zip directory, so dest holds a complete
            // archive only after this using block ends. Disposal also disposes dest.
            using (var outputzip = new ZipArchive(dest, ZipArchiveMode.Create)) {
                await ForEachEntryAsync(projstream, async entry => {
                    // Entries are recreated under entry.Name, the name without any folder part, so
                    // nested entries end up at the root. The manifest check below is
                    // case-sensitive, unlike the lowercased match used when loading.
                    var outputentry = outputzip.CreateEntry(entry.Name, CompressionLevel.Fastest);
                    if (entry.Name.Equals(ProjectFileName.Manifest)) {
                        await CopyManifest(entry, outputentry, manifestOverrides);
                    } else {
                        await CopyEntry(entry, outputentry);
                    }
                    // Returning false keeps the walk going, so every entry is copied.
                    return false;  // false means continue
                });
            }
        }
    }
}
