/*
 * Tests use this to make project files on disk and get back their paths. The manifest carries the
 * caller's id, and the file name without its extension as the name, so tests can find a listed
 * project by either.
 */
using System.IO.Compression;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Tests;

// Project files as the app writes them: a zip with manifest.json, icon.svg and the program
public static class ProjectFiles
{
    public const string Extension = ".flipper";

    public static string Create(string dir, string fileName, string id, string program = "print('hi')")
    {
        Directory.CreateDirectory(dir);
        var path = Path.Combine(dir, fileName);
        // Create mode opens the file as new, so creating the same path twice throws rather than
        // overwriting.
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        void Add(string name, string text)
        {
            // Disposing the writer closes the entry before the next one is made, since a zip being
            // created allows only one open entry at a time.
            using var writer = new StreamWriter(zip.CreateEntry(name).Open());
            writer.Write(text);
        }
        Add("manifest.json", new JObject { ["id"] = id, ["name"] = Path.GetFileNameWithoutExtension(fileName), ["type"] = "python" }.ToString());
        Add("icon.svg", "<svg xmlns=\"http://www.w3.org/2000/svg\"/>");
        // The program text goes under "main" in projectbody.json; the default is a one-line Python
        // print.
        Add("projectbody.json", new JObject { ["main"] = program }.ToString());
        return path;
    }
}
