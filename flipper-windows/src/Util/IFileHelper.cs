/*
 * File operations that AppData goes through; DefaultFileHelper passes them on to System.IO.
 */
using System.IO;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface IFileHelper
    {
        bool Exists(string path);
        string ReadAllText(string path);
        void WriteAllText(string path, string contents);
        Stream OpenRead(string path);
        Stream OpenCreate(string path);
        void Delete(string path);
        void Move(string sourcePath, string destPath);
        FileInfo FileInfo(string path);
    }
}
