/*
 * Keeps an in-memory catalogue of projects keyed by id, each pairing a storage file with metadata
 * read from its archive. Initialize fills the catalogue from the stored list. Files arriving by
 * drag-and-drop or on the command line go through AddFileFromPath, which copies manifest data onto
 * the file object and resolves id clashes. Save, SaveAs, MoveTo and Delete change storage while
 * holding _mutex; the save paths then rewrite the persisted list. The lookup methods return null
 * or false for an unknown id and stream content out of storage through the file loader.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;
using NanoidDotNet;
using Newtonsoft.Json;
using Com.Lego.Flipper.Windows.Monitoring;


namespace Com.Lego.Flipper.Windows.Projects
{
    class DefaultProjectService : IProjectService {

        class ProjectWrapper {

            public IProjectFile File { get; set; }

            public ProjectMetaData Meta { get; set; }

        }

        private readonly ConcurrentDictionary<string, ProjectWrapper> _projects = new ConcurrentDictionary<string, ProjectWrapper>();

        private object _mutex = new object();

        private readonly ILogger _logger;

        private readonly IProjectEventHandler _projectEventHandler;

        private readonly IJsonHelper _jsonHelper;

        private readonly IProjectStorage _projectStorage;

        private readonly IProjectFileLoader _projectFileLoader;

        private readonly IAppMonitoring _appMonitoring;

        /// <summary>
        /// Reading this property hands over the ids and resets the list, so a second read returns
        /// an empty list until new files arrive from the command line.
        /// </summary>
        public List<string> InitialProjects {
            get {
                var result = _initialProjects;
                _initialProjects = new List<string>();
                return result;
            }
            private set {
                _initialProjects = value;
            }
        }

        private List<string> _initialProjects = new List<string>();


        public DefaultProjectService(ILogger<DefaultProjectService> logger, IProjectFileLoader projectFileLoader, IProjectStorage projectStorage, IProjectEventHandler projectEventHandler, IJsonHelper jsonHelper, IAppMonitoring appMonitoring) {
            _logger = logger;
            _projectFileLoader = projectFileLoader;
            _projectStorage = projectStorage;
            _projectEventHandler = projectEventHandler;
            _jsonHelper = jsonHelper;
            _appMonitoring = appMonitoring;
        }

        /// <summary>
        /// Each metadata load is waited on synchronously. Files whose metadata cannot be loaded are
        /// left out. If listing throws, the error is logged and reported, and whatever entries were
        /// added before the failure stay.
        /// </summary>
        public void Initialize() {
            try {
                _projects.Clear();
                foreach (var file in _projectStorage.LoadList()) {
                    var meta = LoadMetaDataAsync(file).Result;
                    if (meta != null) {
                        _projects[file.Id] = new ProjectWrapper { File = file, Meta = meta };
                    }
                }
            } catch (Exception ex) {
                _logger.LogCritical(ex, "Failed to load project list");
                _appMonitoring.Capture(ex);
            }
        }

        private void RemoveProjectsNoLongerOnDisk() {
            lock (_projects) {
                // Locks _projects, not _mutex. Missing entries are collected into a list first and
                // then removed one by one by id.
                _projects.Values.Where(p => !_projectStorage.Exists(p.File)).ToList().ForEach(p => _projects.Remove(p.File.Id, out _));
            }
        }

        /// <summary>
        /// Converts any failure, including failing to open the file from storage, into a logged
        /// warning and a null result.
        /// </summary>
        private async Task<ProjectMetaData> LoadMetaDataAsync(IProjectFile file) {
            try {
                using (var s = _projectStorage.Load(file)) {
                    return await _projectFileLoader.LoadMetaDataAsync(s);
                }
            } catch (Exception ex) {
                _logger.LogWarning(ex, "Failed to load project meta data");
                return null;
            }
        }

        private void CopyManifestDataToFile(IProjectFile target, string manifest) {
            // Newtonsoft's PopulateObject sets the target's members from the matching fields of
            // the manifest JSON, overwriting their current values.
            JsonConvert.PopulateObject(manifest, target);
        }

        private object CreateManifestOverride(IProjectFile file) {
            // Passed to the JSON merge as override values, so the manifest returned or written out
            // carries the catalogue's current Id, Name and Size.
            return new { file.Id, file.Name, file.Size };
        }

        /// <summary>
        /// Failures are logged and reported but not thrown, so a save that has already written the
        /// project file still completes.
        /// </summary>
        private void SaveProjectList() {
            lock (_projects) {
                try {
                    _projectStorage.SaveList(_projects.Values.Select(w => w.File).ToList());
                } catch (Exception ex) {
                    var msg = "[SaveProjectList] Failed to save project list";
                    _logger.LogError(ex, msg);
                    _appMonitoring.Capture(msg);
                }
            }
        }

        #region RPC API (public methods called externally directly)
        public IEnumerable<IProjectFile> GetProjectList() {
            // Entries whose files have vanished are pruned first. The result is a snapshot list,
            // not a live view.
            RemoveProjectsNoLongerOnDisk();
            return _projects.Values.Select(p => p.File).ToList();
        }

        public string GetIcon(string id) {
            return _projects.GetValueOrDefault(id)?.Meta.Icon;
        }

        public string GetManifest(string id) {
            var proj = _projects.GetValueOrDefault(id);
            if (proj != null) {
                return _jsonHelper.Merge(proj.Meta.Manifest, CreateManifestOverride(proj.File));
            }
            return null;
        }

        public string GetMonitors(string id) {
            var proj = _projects.GetValueOrDefault(id);
            // Unlike GetIcon, this also tolerates a null Meta.
            return proj?.Meta?.Monitors;
        }

        public string GetName(string id) {
            return _projects.GetValueOrDefault(id)?.File.Name;
        }

        public async Task<bool> GetProgramAsync(string id, Stream stream) {
            var proj = _projects.GetValueOrDefault(id);
            if (proj != null) {
                using (var s = _projectStorage.Load(proj.File)) {
                    return await _projectFileLoader.CopyProgramToAsync(s, stream);
                }
            }
            return false;
        }

        public async Task<bool> GetProjectAsync(string id, Stream stream) {
            var proj = _projects.GetValueOrDefault(id);
            if (proj != null) {
                using (var s = _projectStorage.Load(proj.File)) {
                    var overrideObjects = CreateManifestOverride(proj.File);
                    await _projectFileLoader.CopyProjectToAsync(s, stream, overrideObjects);
                    return true;
                }
            }
            return false;
        }

        private string GetIdOfProjectOnPath(string path) {
            var file = _projectStorage.GetFileForPath(path);
            // Finds a registered project that storage considers to be the same file as path.
            // Returns its id, or null if there is none.
            var duplicate = _projects.Values.FirstOrDefault(p => _projectStorage.IsSameFile(file, p.File));
            return duplicate?.File.Id;
        }

        private string RemoveProjectOnPath(string path) {
            if (path != null) {
                var id = GetIdOfProjectOnPath(path);
                if (id != null) _projects.TryRemove(id, out _);
                return id;
            }
            return null;
        }

        /// <summary>
        /// The steps run in order: write the content, reload metadata from what was stored, copy
        /// the manifest onto the file, register the project under the file's id, and persist the
        /// list.
        /// </summary>
        private void DoSaveProject(ProjectWrapper proj, Stream contentStream) {
            _projectStorage.Save(proj.File, contentStream);
            proj.Meta = LoadMetaDataAsync(proj.File).Result;
            CopyManifestDataToFile(proj.File, proj.Meta.Manifest);
            _projects[proj.File.Id] = proj;
            SaveProjectList();
            _logger.LogDebug($"Saved {proj.File.Id} ({proj.File.Name}) to {proj.File}");
        }

        /// <summary>
        /// An unknown id creates a new file with a unique name and a null directory. A known id
        /// first deletes the old file, then writes a new uniquely named file in the same physical
        /// directory.
        /// </summary>
        public void Save(string id, string name, Stream contentStream) {
            lock(_mutex) {
                var proj = _projects.GetValueOrDefault(id);
                if (proj == null) {
                    //   Create a new project
                    proj = new ProjectWrapper {
                        File = _projectStorage.GetUniqueFile(name, null),
                    };
                } else {
                    //   Entry already exists, remove the old file
                    _projectStorage.Delete(proj.File);
                    proj.File = _projectStorage.GetUniqueFile(name, _projectStorage.GetPhysicalDir(proj.File));
                }
                DoSaveProject(proj, contentStream);
            }
        }

        /// <summary>
        /// The id argument is not used. A project already registered for the same path is only
        /// dropped from the catalogue, not deleted on disk, and its id is returned; the result is
        /// null if there was none.
        /// </summary>
        public string SaveAs(string id, string path, Stream contentStream) {
            lock(_mutex) {
                //   Remove duplicate if it exists
                var removedProjId = RemoveProjectOnPath(path);

                //   Create a new project
                var proj = new ProjectWrapper {
                    File = _projectStorage.GetFileForPath(path),
                };
                DoSaveProject(proj, contentStream);

                return removedProjId;
            }
        }

        public void MoveTo(string id, string newdir) {
            lock (_mutex) {
                var proj = _projects.GetValueOrDefault(id);
                if (proj != null) {
                    //   Move the project to the new directory

                    //   Load the file first
                    var ms = new MemoryStream();
                    // The content is buffered in memory first because the old file is deleted
                    // before the new one is written.
                    using (var s = _projectStorage.Load(proj.File)) {
                        s.CopyTo(ms);
                    }
                    ms.Position = 0;

                    //   Delete old project
                    _projectStorage.Delete(proj.File);

                    //   Create the new file
                    var oldFile = proj.File;
                    // The new file keeps the project's name but gets a unique file in newdir.
                    proj.File = _projectStorage.GetUniqueFile(proj.File.Name, newdir);
                    // If saving in the new place fails, the buffered content is rewound and
                    // written back to the old file, proj.File points there again, and the
                    // exception is rethrown.
                    try {
                        DoSaveProject(proj, ms);
                    } catch {
                        //   Put the project back where it was
                        proj.File = oldFile;
                        ms.Position = 0;
                        _projectStorage.Save(oldFile, ms);
                        throw;
                    }
                }
            }
        }

        public void Delete(string id) {
            lock (_mutex) {
                var proj = _projects.GetValueOrDefault(id);
                // TryRemove replaces proj with the removed value. The file is deleted only when
                // this call actually removed the entry.
                if (proj != null && _projects.TryRemove(id, out proj)) {
                    _projectStorage.Delete(proj.File);
                }
            }
        }

        /// <summary>
        /// Appends -1, -2 and so on until no registered project has the name. For example, if
        /// "robot" and "robot-1" are taken, the result is "robot-2".
        /// </summary>
        private string GetNameFromFileName(IProjectFile file) {
            var basename = _projectStorage.GetPhysicalFileNameNoExt(file);
            var cnt = 1;
            var retval = basename;
            while (_projects.Values.Any(p => p.File.Name == retval)) {
                retval = $"{basename}-{cnt++}";
            }
            return retval;
        }

        /// <summary>
        /// Returns null for a path that does not exist or an archive without a manifest. Otherwise
        /// the manifest data is copied onto the file, the id is resolved against the catalogue, and
        /// the id is returned.
        /// </summary>
        private string AddFileFromPath(string path) {
            if (!File.Exists(path)) return null;
            RemoveProjectsNoLongerOnDisk();

            var file = _projectStorage.GetFileForPath(path);

            var meta = LoadMetaDataAsync(file).Result;
            if (meta?.Manifest == null) return null;
            CopyManifestDataToFile(file, meta.Manifest);

            //   Check if new file is the same project as before
            var existing = _projects.GetValueOrDefault(file.Id);
            // A new id is registered under a name derived from the file name, made unique among
            // registered names.
            if (existing == null) {
                file.Name = GetNameFromFileName(file);
                _projects[file.Id] = new ProjectWrapper { File = file, Meta = meta };
            } else if (!_projectStorage.IsSameFile(existing.File, file)) {
                if (_projectStorage.Exists(existing.File)) {
                    //   The id already exists (copied the file)
                    //   Generate a new unique id
                    file.Id = GetNanoId();
                    file.Name = GetNameFromFileName(file);
                    _projects[file.Id] = new ProjectWrapper { File = file, Meta = meta };
                } else {
                    //   The file is no longer there.
                    //   Maybe the file was just moved somewhere else
                    file.Name = GetNameFromFileName(file);
                    _projects[file.Id] = new ProjectWrapper { File = file, Meta = meta };
                }
            }
            // The list is saved in every case that reaches here, including when the existing entry
            // was kept.
            SaveProjectList();
            return file.Id;
        }

        private List<string> AddFilesFromPaths(string[] paths) {
            // Paths that fail to add give null and are dropped, so the result holds only added
            // ids, in path order.
            return paths.Select(p => AddFileFromPath(p)).Where(p => p != null).ToList();
        }

        /// <summary>
        /// Errors are logged and not rethrown. OpenProjects is called only when at least one file
        /// was added.
        /// </summary>
        public void HandleFilesDropped(string[] validPaths) {
            try {
                var ids = AddFilesFromPaths(validPaths);
                if (ids.Any()) _projectEventHandler.OpenProjects(ids);
            } catch (Exception ex) {
                _logger.LogError(ex, "Failed to drop files");
            }
        }

        public void HandleFilesFromCmdLine(string[] validPaths) {
            try {
                // Replaces any ids not yet read through InitialProjects. If adding throws, the
                // previous list stays.
                InitialProjects = AddFilesFromPaths(validPaths);
            } catch (Exception ex) {
                _logger.LogError(ex, "Failed to open files from command line");
            }
        }

        private string GetNanoId() {
            string id;
            do {
                // Generates 12-character ids from the given alphabet, retrying until the id is not
                // already a key in the catalogue.
                id = Nanoid.Generate("_-0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ", 12);
            } while (_projects.ContainsKey(id));
            return id;
        }

        /// <summary>
        /// Returns null for an unknown id; otherwise storage maps the file to its physical path.
        /// </summary>
        public string GetPhysicalPath(string id) {
            if (!_projects.TryGetValue(id, out var info)) {
                return null;
            }
            return _projectStorage.GetPhysicalPath(info.File);
        }
        #endregion
    }
}
