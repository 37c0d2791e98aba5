/*
 * Implements save and open through the UI service's file dialogs. Saving suggests the given name
 * inside the user's Documents folder and copies the stream into the chosen file. Loading reads the
 * chosen file as text and returns its path together with the content. A null dialog result makes
 * save do nothing and load return null.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.UI;


namespace Com.Lego.Flipper.Windows.Files;

internal class DefaultFileService : IFileService
{ 
    private readonly IUIService _uiService;

    public DefaultFileService(IUIService uiService)
    {
        _uiService = uiService;
    }

    public async Task SaveAsAsync(string name, Stream file, string ext)
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name);
        var target = await _uiService.ShowSaveAsDialogAsync(path, new[] { ext });

        if (target != null)
        {
            using var fileStream = File.Create(target);

            // Rewinding first means the whole stream is written even if it was read before, so the
            // stream passed in must be seekable.
            file.Seek(0, SeekOrigin.Begin);
            await file.CopyToAsync(fileStream);
            fileStream.Close();
        }
    }

    public async Task<FileContainer> LoadAsync(string[] exts)
    {
        var file = await _uiService.ShowOpenSingleDialogAsync(exts);

        if (file != null)
        {
            var content = await File.ReadAllTextAsync(file);
            return new FileContainer() { File = file, Content = content };
        }

        return null;
    }
}
