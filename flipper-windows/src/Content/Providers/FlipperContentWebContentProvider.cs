/*
 * Serves language-specific content under "/content/" from the injected file provider, falling back
 * to the configured default language when a file for the requested language is missing. For a
 * top-level units manifest ("<lang>/manifest.json") it parses the JSON and sets
 * "unavailableOffline" on each unit that has activities but lacks one or more activity manifests
 * in that language's tree. The rewritten JSON is returned as an in-memory file. Directory listings
 * only strip a "/content" prefix and get no fallback, and change watching throws.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.FileProviders;
using Newtonsoft.Json.Linq;

using System.IO;
using System.Text;

namespace Com.Lego.Flipper.Windows.Content.Providers
{
    public class FlipperContentWebContentProvider : IWebContentProvider
    {
        public class Options
        {
            public string DefaultLanguage { get; set; }
        }
        private readonly Options _opts;
        private readonly IFileProvider _fileProvider;

        public FlipperContentWebContentProvider(Microsoft.Extensions.Options.IOptions<Options> opts, IFileProvider fileProvider)
        {
            _opts = opts.Value;
            _fileProvider = fileProvider;
        }

        public IDirectoryContents GetDirectoryContents(string subpath)
        {
            // Only the leading "/content" is removed, so "/content/en" becomes "/en" before it
            // reaches the inner provider.
            return _fileProvider.GetDirectoryContents(subpath.StartsWith("/content") ? subpath.Substring("/content".Length) : subpath);
        }

        public IFileInfo GetFileInfo(string pathstr)
        {
            if (!pathstr.StartsWith("/content/"))
            {
                //not for us
                return null;
            }
            // Splitting "/content/en/manifest.json" gives ["content","en","manifest.json"], and
            // Skip(1) leaves ["en","manifest.json"].
            var path = pathstr.Split("/", System.StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();

            // The first remaining segment is treated as the language; it is null when the path was
            // just "/content/".
            var lang = path.FirstOrDefault();
            var fi = _fileProvider.GetFileInfo(string.Join("/", path));
            if (!fi.Exists)
            {
                //if content for this langugae does not exist, fallback to default langauge
                lang = _opts.DefaultLanguage;
                // Only the language segment is swapped: "fr/unit1/a.json" becomes
                // "<default>/unit1/a.json".
                var newpath = string.Join("/", new[] { lang }.Concat(path.Skip(1)));
                fi = _fileProvider.GetFileInfo(newpath);
            }
            // A missing file is returned as-is with Exists false, and non-manifest files pass
            // through unchanged.
            if (!fi.Exists || !IsUnitsManifest(path))
            {
                return fi;
            }
            // lang is the language that actually resolved, so activity checks look in the same
            // language tree as the manifest that was read.
            return GetEnhancedUnitsManifest(fi, lang);
        }

        private bool IsUnitsManifest(string[] path)
        {
            // Exactly two segments, so only "<lang>/manifest.json" matches; deeper manifests such
            // as activity manifests are not rewritten.
            return path.Length == 2 && path[1] == "manifest.json";
        }

        // This converter adds info to the GET HW/content/manifest.json file about which activities we have not translated yet
        // and are not available in offline mode.
        private IFileInfo GetEnhancedUnitsManifest(IFileInfo fi, string lang)
        {
            using var reader = new StreamReader(fi.CreateReadStream(), Encoding.UTF8);
            dynamic json = JObject.Parse(reader.ReadToEnd());
            foreach (var unit in json.units)
            {
                var hasActivities = unit.activities.Count > 0;
                // Each activity must have
                // "<lang>/<unit.id>/activities/<activity.id>/manifest.json"; a null file info
                // counts as missing.
                bool allActivitiesAvailable = (unit.activities as IEnumerable<dynamic>).All(activity => (bool)(_fileProvider.GetFileInfo(string.Join("/", lang, unit.id, "activities", activity.id, "manifest.json"))?.Exists ?? false));
                // A unit with an empty activities list is never marked unavailable.
                unit.unavailableOffline = hasActivities && !allActivitiesAvailable;
            }
            return new UnitManifestFileInfo(fi, json.ToString());
        }

        /// <summary>
        /// Holds the rewritten JSON as UTF-8 bytes, so Length is the byte count, while Name and
        /// LastModified come from the original file.
        /// </summary>
        class UnitManifestFileInfo : IFileInfo
        {
            private readonly IFileInfo _fileInfo;
            private readonly byte[] _json;

            public UnitManifestFileInfo(IFileInfo fileInfo, string json)
            {
                _fileInfo = fileInfo;
                _json = Encoding.UTF8.GetBytes(json);
            }

            public bool Exists => true;
            public long Length => _json.Length;
            /// <summary>
            /// No physical path exists, so callers must read the content through CreateReadStream.
            /// </summary>
            public string PhysicalPath => null;
            public string Name => _fileInfo.Name;
            public System.DateTimeOffset LastModified => _fileInfo.LastModified;
            public bool IsDirectory => false;
            public Stream CreateReadStream()
            {
                // Each call returns a new stream over the shared buffer, so separate readers do
                // not share a position.
                return new MemoryStream(_json);
            }
        }

        public Microsoft.Extensions.Primitives.IChangeToken Watch(string filter)
        {
            // wouldn't make sense to support this
            throw new System.NotSupportedException();
        }
    }
}
