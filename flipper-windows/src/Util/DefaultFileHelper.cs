/*
 * Passes each IFileHelper call on to System.IO; only WriteAllText does more, creating the parent
 * folder first.
 */
using System.IO;

namespace Com.Lego.Flipper.Windows.Util
{
    public class DefaultFileHelper : IFileHelper
    {
        public bool Exists(string path) => File.Exists(path);

        public string ReadAllText(string path) => File.ReadAllText(path);

        public void WriteAllText(string path, string contents)
        {
            // Lets AppData's first save succeed before its folder exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, contents);
        }

        public Stream OpenRead(string path) => File.OpenRead(path);

        public Stream OpenCreate(string path) => File.Create(path);

        public void Delete(string path) => File.Delete(path);

        /// <summary>
        /// Without overwrite, File.Move throws when the destination already exists.
        /// </summary>
        public void Move(string sourcePath, string destPath) => File.Move(sourcePath, destPath);

        public FileInfo FileInfo(string path) => new FileInfo(path);
    }
}
