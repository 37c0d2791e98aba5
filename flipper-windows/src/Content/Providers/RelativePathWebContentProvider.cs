/*
 * Serves files from a directory formed by joining the entry assembly's folder with the given path
 * segments, forwarding every call unchanged to a PhysicalFileProvider rooted there.
 */
using System.Linq;

using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.FileProviders.Physical;
using System.Reflection;
using System.IO;

namespace Com.Lego.Flipper.Windows.Content.Providers
{
    class RelativePathWebContentProvider : IWebContentProvider
    {
        private readonly PhysicalFileProvider _physicalFileProvider;

        // assumes relpath is relative to the entry assembly
        public RelativePathWebContentProvider(params string[] relpath)
        {
            // The executable's folder becomes the first element, so segments "wwwroot","app" give
            // "<exe dir>/wwwroot/app"; an absolute segment would replace the earlier parts under
            // Path.Combine's rules.
            var paths = Enumerable.Repeat(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), 1).Concat(relpath).ToArray();
            var dir = Path.Combine(paths);
            _physicalFileProvider = new PhysicalFileProvider(dir);
        }

        public IDirectoryContents GetDirectoryContents(string subpath)
        {
            return _physicalFileProvider.GetDirectoryContents(subpath);
        }

        public IFileInfo GetFileInfo(string subpath)
        {
            return _physicalFileProvider.GetFileInfo(subpath);
        }

        public Microsoft.Extensions.Primitives.IChangeToken Watch(string filter)
        {
            return _physicalFileProvider.Watch(filter);
        }
    }
}
