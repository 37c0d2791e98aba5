/*
 * Downloads a URL with a timeout in seconds, or posts an object as JSON; both yield an
 * HttpResponse<string>.
 */
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface IHttpHelper
    {
        Task<HttpResponse<string>> DownloadFileAsync(string url, int timeoutSec);
        Task<HttpResponse<string>> PostJsonAsync(string url, object data);
    }
}
