/*
 * Pairs a file's path with its full text content, as produced by loading.
 */
namespace Com.Lego.Flipper.Windows.Files;

public class FileContainer
{
    public string File { get; set; }

    public string Content { get; set; }
}
