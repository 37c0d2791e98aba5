/*
 * Serves web content from a zip archive embedded as a manifest resource, through the file-provider
 * interfaces. The constructor indexes every entry once: files by full path, and directories by a
 * folder prefix ending in '/'. Reading a file unpacks the whole entry into a byte array. The array
 * is kept alive in a small recent-items list and linked to its entry by a weak reference, so later
 * reads reuse it while it survives. Watch returns the library's null change token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
namespace Com.Lego.Flipper.Windows.Content.Providers
{
    class EmbeddedZipWebContentProvider : IWebContentProvider
    {
        private readonly string _resourceName;
        private readonly ZipArchive _archive;
        private readonly Dictionary<string, EntryWrapper> _files;
        private readonly Dictionary<string, List<EntryWrapper>> _dirs;
        private readonly LinkedList<byte[]> _streamCache = new LinkedList<byte[]>();
        public EmbeddedZipWebContentProvider(string name)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // Takes the first resource whose name ends with the given name, so a suffix is enough
            // to select it.
            _resourceName = assembly.GetManifestResourceNames().FirstOrDefault((n) => { return n.EndsWith(name); });
            _archive = new ZipArchive(assembly.GetManifestResourceStream(_resourceName), ZipArchiveMode.Read);
            var entries = _archive.Entries;
            // Entries with an empty Name are directory entries, keyed by their full name including
            // the trailing slash.
            _dirs = entries.Where(e => e.Name.Length == 0).ToDictionary(d => d.FullName, d => new List<EntryWrapper>());
            _files = new Dictionary<string,EntryWrapper>();
            foreach(var e in entries.Where(f => f.Name.Length > 0))
            {
                // For "web/js/app.js" pos is 6 and folder is "web/js/"; for a root file
                // "index.html" pos is -1 and folder is "", so root contents are keyed by the empty
                // string.
                var pos = e.FullName.LastIndexOf('/');
                var folder = e.FullName.Substring(0, pos + 1);
                if (!_dirs.ContainsKey(folder))
                {
                    _dirs.Add(folder, new List<EntryWrapper>());
                }
                var w = new EntryWrapper(e, GetStream);
                // Add throws if two entries share a full name.
                _files.Add(e.FullName, w);
                _dirs[folder].Add(w);
            }
        }

        private Stream GetStream(EntryWrapper wrapper)
        {
            byte[]? bytes = null;
            // Data is null until the first read; afterwards the bytes are reused unless the
            // collector has reclaimed them.
            if(!(wrapper.Data?.TryGetTarget(out bytes)??false))
            {
                bytes = new byte[wrapper.Entry.Length];
                // Decompression is serialised on the shared archive.
                lock(_archive)
                {
                    using var stream = wrapper.Entry.Open();
                    var total = 0;
                    // Read may return fewer bytes than requested, so it loops until the array is
                    // full or the stream ends.
                    while (total < bytes.Length)
                    {
                        var read = stream.Read(bytes, total, bytes.Length - total);
                        if (read == 0)
                        {
                            break;
                        }
                        total += read;
                    }
                }
                {
                    lock(_streamCache)
                    {
                        // Trims to ten before adding, so at most eleven arrays stay strongly held
                        // and their weak references stay valid.
                        while (_streamCache.Count > 10)
                        {
                            _streamCache.RemoveFirst();
                        }
                        _streamCache.AddLast(bytes);
                        wrapper.Data = new WeakReference<byte[]>(bytes);
                    }
                }
                
            }
            // Each caller gets its own stream over the shared array.
            return new MemoryStream(bytes);
        }

        public IDirectoryContents GetDirectoryContents(string subpath)
        {
            // The subpath must match a key exactly, including the trailing slash.
            if (_dirs.TryGetValue(subpath, out var files))
            {
                return new DirectoryWrapper(true, files);
            }
            return new DirectoryWrapper(false);
        }

        public IFileInfo GetFileInfo(string subpath)
        {
            if (_files.TryGetValue(subpath, out var file))
            {
                return file;
            }
            // A wrapper with no entry reports Exists as false.
            return new EntryWrapper(null, null);
        }

        public IChangeToken Watch(string filter)
        {
            return NullChangeToken.Singleton;
        }

        private class EntryWrapper : IFileInfo
        {
            private readonly Func<EntryWrapper, Stream>? _streamFactory;
            public EntryWrapper(ZipArchiveEntry entry, Func<EntryWrapper, Stream>? streamFactory)
            {
                Entry = entry;
                _streamFactory = streamFactory;
            }
            public ZipArchiveEntry Entry { get; }

            public bool Exists => Entry != null;

            public long Length => Entry.Length;

            public string? PhysicalPath => null;

            public string Name => Entry.Name;

            public DateTimeOffset LastModified => Entry.LastWriteTime;

            /// <summary>
            /// Uses a null-conditional, so for a missing entry this compares null with 0 and gives
            /// false.
            /// </summary>
            public bool IsDirectory => Entry?.Name.Length == 0;

            /// <summary>
            /// Set by the provider after the entry's bytes are first read.
            /// </summary>
            public WeakReference<byte[]>? Data { get; set; }

            public Stream CreateReadStream() => _streamFactory.Invoke(this);
        }

        private class DirectoryWrapper : IDirectoryContents
        {
            private readonly IEnumerable<EntryWrapper> _files;
            public DirectoryWrapper(bool exists, IEnumerable<EntryWrapper>? files = null)
            {
                Exists = exists;
                _files = files??Array.Empty<EntryWrapper>();
            }
            public bool Exists { get; }

            public IEnumerator<IFileInfo> GetEnumerator()
            {
                return _files.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _files.GetEnumerator();
            }
        }
    }
}
