/*
 * Exposes prepacked content through FileProviders directory and file lookups by subpath.
 */
using Microsoft.Extensions.FileProviders;

namespace Com.Lego.Flipper.Windows.Content.Providers
{
    public interface IPrepackedContentProvider
    {
        IDirectoryContents GetDirectoryContents(string subpath);

        IFileInfo GetFileInfo(string subpath);
    }
}
