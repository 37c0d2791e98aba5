/*
 * Stores projects as files on disk and keeps a JSON index of them. Every IProjectFile it hands out
 * is a private MyProjectFile holding a path, and the path-based methods cast back to that type.
 * LoadList reads the index, falling back to its .tmp copy, fills in missing timestamps from the
 * file system and drops entries whose files are gone. SaveList writes the index to .tmp first and
 * then replaces the real file, which is why that fallback exists. GetUniqueFile picks a free file
 * name by sanitising the name and appending a counter.
 */
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Com.Lego.Flipper.Windows.Projects
{
    public class ProjectFileStorage : IProjectStorage
    {
        public class Options
        {
            public string Extension { get; set; }
            public string ProjectFolder { get; set; }
            public string ProjectListPath { get; set; }
        }

        readonly ILogger<ProjectFileStorage> _logger;
        readonly IJsonHelper _jsonHelper;
        readonly Options _opts;
        readonly Monitoring.IAppMonitoring _appMonitoring;
        readonly IFileHelper _fileHelper;


        public ProjectFileStorage(ILogger<ProjectFileStorage> logger, IOptions<Options> opts, IJsonHelper jsonHelper, Monitoring.IAppMonitoring appMonitoring, IFileHelper fileHelper)
        {
            _logger = logger;
            _jsonHelper = jsonHelper;
            _opts = opts.Value;
            _appMonitoring = appMonitoring;
            _fileHelper = fileHelper;
        }

        private string FilePath(IProjectFile projectFile)
        {
            // A direct cast, so an IProjectFile of any other class throws InvalidCastException
            // here.
            return ((MyProjectFile)projectFile).FilePath;
        }

        /// <summary>
        /// Returns an open read stream that the caller must dispose. Returns null when the file is
        /// missing or opening fails; such errors are logged, not thrown.
        /// </summary>
        public Stream Load(IProjectFile projectFile)
        {
            var mf = projectFile as MyProjectFile;

            try
            {
                if (_fileHelper.Exists(mf.FilePath))
                {
                    return _fileHelper.OpenRead(mf.FilePath);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error loading project from disk: " + mf.FilePath);
            }
            return null;
        }

        private string RemoveIllegalPathChars(string filename)
        {
            const string Separator = " ";

            // Every invalid character becomes a split point joined by a space. For example,
            // "a/b:c" becomes "a b c", and adjacent invalid characters leave several spaces.
            return string.Join(Separator, filename.Split(System.IO.Path.GetInvalidFileNameChars()));
        }

        private IProjectFile GetUnique(string folder, string name)
        {

            name = RemoveIllegalPathChars(name);
            string filePath = Path.Combine(folder, name + "." + _opts.Extension);

            int cnt = 0;

            // If "Robot.ext" exists, the loop tries "Robot-0.ext", then "Robot-1.ext", and so on
            // until a path is free. Only existence is checked; no file is created.
            while (_fileHelper.Exists(filePath))
            {
                filePath = Path.Combine(folder, $"{name}-{cnt++}.{_opts.Extension}");
            }

            return new MyProjectFile { FilePath = filePath };

        }

        public IProjectFile GetFileForPath(string path)
        {
            return new MyProjectFile { FilePath = path };
        }

        public IProjectFile GetUniqueFile(string name, string dir)
        {
            // A null dir means the configured default project folder.
            return GetUnique(dir ?? _opts.ProjectFolder, name);
        }

        public void Save(IProjectFile projectFile, Stream content)
        {
            // Creates only the default project folder; a file in another directory relies on that
            // directory already existing.
            Directory.CreateDirectory(_opts.ProjectFolder);

            try
            {
                using (var writer = _fileHelper.OpenCreate(FilePath(projectFile)))
                {
                    // Copies from the content stream's current position. The output stream is
                    // disposed here, while content stays owned by the caller.
                    content.CopyTo(writer);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error saving project to disk: " + FilePath(projectFile));
                // Unlike Load, a save error is rethrown after logging, so the caller learns that
                // the save failed.
                throw;
            }
        }

        public bool IsSameFile(IProjectFile a, IProjectFile b)
        {
            var aPath = Path.GetFullPath(FilePath(a));
            var bPath = Path.GetFullPath(FilePath(b));

            // Full paths are compared ignoring case, so "C:\P\a.x" and "c:\p\A.X" count as the
            // same file. Relative paths resolve against the current directory.
            return string.Equals(aPath, bPath, StringComparison.CurrentCultureIgnoreCase);

        }

        public bool Exists(IProjectFile file)
        {
            return _fileHelper.Exists(FilePath(file));
        }

        public string GetPhysicalPath(IProjectFile file)
        {
            return FilePath(file);
        }

        public string GetPhysicalDir(IProjectFile file)
        {
            return Path.GetDirectoryName(FilePath(file));
        }

        public string GetPhysicalFileNameNoExt(IProjectFile file)
        {
            return Path.GetFileNameWithoutExtension(FilePath(file));
        }

        public void Delete(IProjectFile file)
        {
            // Deleting a file that does not exist does nothing.
            if (_fileHelper.Exists(FilePath(file)))
            {
                _fileHelper.Delete(FilePath(file));
            }
        }

        private IList<IProjectFile> TryLoadProjectList(string path)
        {
            try
            {
                if (_fileHelper.Exists(path))
                {
                    var data = _fileHelper.ReadAllText(path);
                    // The index is a JSON object whose values are project records. Its keys (I0,
                    // I1, …) are ignored on read.
                    var list = _jsonHelper.Deserialize<Dictionary<string, MyProjectFile>>(data).Values.Cast<IProjectFile>().ToList();

                    list.ForEach(p =>
                    {
                        // Records without Created take both timestamps from the file system. A
                        // record that has Created but no LastSaved is left unchanged.
                        if (!p.Created.HasValue)
                        {
                            var fileInfo = _fileHelper.FileInfo((p as MyProjectFile).FilePath);

                            p.Created = fileInfo.CreationTimeUtc;
                            p.LastSaved = fileInfo.LastWriteTimeUtc;
                        }
                    });

                    return list;
                }
            }
            catch (Exception e)
            {
                var message = "[TryLoadProjectList] Failed to load project list";

                _logger.LogError(e, message);
                _appMonitoring.Capture(message);
            }

            // Returning null rather than an empty list marks the index as missing or unreadable,
            // which lets LoadList try the .tmp copy.
            return null;

        }

        /// <summary>
        /// Adds each project-folder file with the configured extension that dest does not already
        /// hold, comparing full paths.
        /// </summary>
        private void ScanProjectDir(IList<IProjectFile> dest)
        {

            foreach (var path in Directory.GetFiles(_opts.ProjectFolder, "*." + _opts.Extension))
            {
                var file = GetFileForPath(path);

                if (!dest.Any(f => IsSameFile(file, f)))
                {
                    dest.Add(file);
                }
            }

        }

        public IList<IProjectFile> LoadList()
        {
            var list = TryLoadProjectList(_opts.ProjectListPath);

            if (list == null)
            {
                // A .tmp copy is left when SaveList wrote it but stopped before moving it into
                // place.
                list = TryLoadProjectList(_opts.ProjectListPath + ".tmp");
            }

            if (list == null)
            {
                list = new List<IProjectFile>();
            }

            // Entries whose files were deleted outside the app are dropped from the returned list.
            list = list.Where(f => _fileHelper.Exists(FilePath(f))).ToList();

            return list;

        }

        public void SaveList(IList<IProjectFile> projectList)
        {
            try
            {
                int cnt = 0;

                // Keys run I0, I1, … in list order. Because Where runs before ToDictionary, the
                // counter advances only for entries whose files exist.
                var dict = projectList
                    .Where(f => _fileHelper.Exists(FilePath(f)))
                    .ToDictionary(p => $"I{cnt++}");

                var data = _jsonHelper.Serialize(dict, true);

                // With this write–delete–move order, an interruption after the delete still leaves
                // the complete .tmp file for LoadList to read.
                _fileHelper.WriteAllText(_opts.ProjectListPath + ".tmp", data);
                _fileHelper.Delete(_opts.ProjectListPath);
                _fileHelper.Move(_opts.ProjectListPath + ".tmp", _opts.ProjectListPath);
            }
            catch (Exception e)
            {
                // Failures are logged and reported but not thrown, so the caller cannot tell the
                // index was not saved.
                var message = "[SaveList] Failed to save project list";

                _logger.LogError(e, message);
                _appMonitoring.Capture(message);
            }
        }

        /// <summary>
        /// The record serialised into the index. Size is read-only and is measured from disk on
        /// every read.
        /// </summary>
        private class MyProjectFile : IProjectFile
        {
            public string Id { get; set; }
            public string Name { get; set; }

            public DateTime? Created { get; set; }
            public DateTime? LastSaved { get; set; }

            public long Size
            {
                get
                {
                    try
                    {
                        return new System.IO.FileInfo(this.FilePath).Length;
                    }
                    catch
                    {
                        // Returns 0 instead of throwing when the file is missing or cannot be
                        // read.
                        return 0;
                    }
                }
            }

            public string FilePath { get; set; }

            public override string ToString()
            {
                return FilePath;
            }
        }
    }
}
