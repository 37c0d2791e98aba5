/*
 * Manages app content. It covers initialization and the deletion of legacy, all or selected
 * content. It writes resources either directly or under a temporary id that can later be confirmed
 * or cleaned. It also opens external links and reads files and directory listings from prepacked
 * or content storage.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.Content
{
    public interface IContentService
    {
        void Initialize();
        Task DeleteLegacyContent();

        Task CleanTmp(string tmpId);
        Task ConfirmDownloadResource(string tmpId);
        Task DeleteContent();
        Task DeleteContent(string[] relPaths);
        Task OpenExternalLink(string link);
        Task WriteResource(string relPath, string content);
        Task WriteTmpResource(string tmpId, string relPath, Stream content);

        Task<string> ReadPrepackedFile(string path);
        Task<string> ReadContentFile(string path);
        Task<IEnumerable<string>> ReadPrepackedDir(string path);
        Task<IEnumerable<string>> ReadContentDir(string path);
    }
}
