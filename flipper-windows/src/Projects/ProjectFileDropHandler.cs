/*
 * Connects file drops and command-line arguments to the project service, passing on only paths the
 * project file filter accepts. AllowDrop reports whether any path passes the filter. The open
 * methods call the service only when at least one path passes.
 */
using System.Linq;
using Com.Lego.Flipper.Windows.ClientRpcApi;


namespace Com.Lego.Flipper.Windows.Projects
{
    class ProjectFileDropHandler : IFileDropHandler {

        private readonly IProjectFileFilter _filter;

        private readonly IProjectService _projectService;

        public ProjectFileDropHandler(IProjectFileFilter filter, IProjectService projectService) {
            _filter = filter;
            _projectService = projectService;
        }

        public bool AllowDrop(string[] paths) {
            return _filter.Apply(paths).Any();
        }

        public void OpenDroppedFiles(string[] paths) {
            var validPaths = _filter.Apply(paths);
            if (validPaths.Any()) _projectService.HandleFilesDropped(validPaths);
        }

        public void OpenFilesFromArgv(string[] argv) {
            var validPaths = _filter.Apply(argv);
            if (validPaths.Any()) _projectService.HandleFilesFromCmdLine(validPaths);
        }
    }
}
