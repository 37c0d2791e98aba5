using Microsoft.Extensions.FileProviders;

namespace Com.Lego.Flipper.Windows.Content.Providers
{
    // A file provider the web server serves static files from
    public interface IWebContentProvider : IFileProvider
    {
    }
}
