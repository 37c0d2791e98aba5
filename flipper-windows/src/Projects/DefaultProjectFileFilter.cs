/*
 * Keeps only the paths whose extension matches one of the configured file associations, ignoring
 * case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using System.IO;


namespace Com.Lego.Flipper.Windows.Projects
{
    class DefaultProjectFileFilter : IProjectFileFilter {

        private readonly List<string> _supportedExtensions;

        public DefaultProjectFileFilter(IAppConfig cfg) {
            // A leading dot is added because Path.GetExtension returns the extension with its dot,
            // so a configured "abc" matches "c:\x\robot.ABC".
            _supportedExtensions = cfg.FileAssociations.Select(fa => fa.Ext).Select(x => "." + x).ToList();
        }

        public string[] Apply(string[] paths) {
            return paths.Where(p => _supportedExtensions.Contains(Path.GetExtension(p), StringComparer.OrdinalIgnoreCase)).ToArray();
        }
    }
}
