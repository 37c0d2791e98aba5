using System.IO;
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.Files
{
    public interface IFileService
    {
        /// <summary>
        /// ext is a single extension string, unlike the list that LoadAsync takes.
        /// </summary>
        Task SaveAsAsync(string name, Stream file, string ext);

        // What's "ext"? It's the extension of the file in the form of a list I.e.,
        // exts=[".py",".json"]. The string has to contain the "."
        Task<FileContainer> LoadAsync(string[] exts);
    }
}
