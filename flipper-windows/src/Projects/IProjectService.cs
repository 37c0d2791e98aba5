/*
 * Contracts around the user's projects. IProjectService keeps the project list and takes in files
 * that are dropped or given on the command line; IProjectStorage maps project records to physical
 * files and saves the list; IProjectFileLoader reads metadata and copies content out of a project
 * stream; IProjectFileFilter narrows a set of paths. IFileDropHandler is what MainWindow asks
 * about each drag and then hands the dropped paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.Projects
{
    public interface IProjectFile
    {
        string Id { get; set; }
        string Name { get; set; }
        /// <summary>
        /// Nullable, so a project may have no known creation or save time.
        /// </summary>
        DateTime? Created { get; set; }
        DateTime? LastSaved { get; set; }
        /// <summary>
        /// Read-only, unlike the other members, which the service can set.
        /// </summary>
        long Size { get; }
    }

    public interface IProjectService
    {
        // Ids of the projects opened from the command line; reading them empties the list
        List<string> InitialProjects { get; }

        void Initialize();
        IEnumerable<IProjectFile> GetProjectList();
        string GetPhysicalPath(string id);
        void MoveTo(string id, string newdir);
        void Delete(string id);
        void HandleFilesDropped(string[] validPaths);
        void HandleFilesFromCmdLine(string[] validPaths);
    }

    public interface IProjectStorage
    {
        IList<IProjectFile> LoadList();
        void SaveList(IList<IProjectFile> projectList);
        Stream Load(IProjectFile projectFile);
        void Save(IProjectFile projectFile, Stream content);
        void Delete(IProjectFile file);
        bool Exists(IProjectFile file);
        bool IsSameFile(IProjectFile a, IProjectFile b);
        IProjectFile GetFileForPath(string path);
        IProjectFile GetUniqueFile(string name, string dir);
        string GetPhysicalPath(IProjectFile file);
        string GetPhysicalDir(IProjectFile file);
        string GetPhysicalFileNameNoExt(IProjectFile file);
    }

    public interface IProjectFileLoader
    {
        Task<ProjectMetaData> LoadMetaDataAsync(Stream projstream);
        Task<bool> CopyProgramToAsync(Stream projstream, Stream dest);
        Task CopyProjectToAsync(Stream projstream, Stream dest, object manifestOverrides);
    }

    public interface IProjectFileFilter
    {
        string[] Apply(string[] paths);
    }

    public interface IProjectEventHandler
    {
        /// <summary>
        /// Projects are opened by their ids, not by paths.
        /// </summary>
        void OpenProjects(List<string> ids);
    }

    public interface IFileDropHandler
    {
        /// <summary>
        /// MainWindow calls this on every drag over the window and shows the copy effect only when
        /// it returns true.
        /// </summary>
        bool AllowDrop(string[] paths);
        void OpenDroppedFiles(string[] paths);
        /// <summary>
        /// Takes the raw command-line arguments, not a list of paths.
        /// </summary>
        void OpenFilesFromArgv(string[] argv);
    }
}
