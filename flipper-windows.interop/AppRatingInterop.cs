/*
 * Opens the Store rate-and-review dialog for the running app and returns its result status as an
 * integer.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Windows.Services.Store;

namespace Com.Lego.Flipper.Windows.Interop
{
    public class AppRatingInterop
    {
        public async Task<int> ShowAppRatingDialog()
        {
            var context = StoreContext.GetDefault();
            // A desktop process must give the Store context this window handle to parent the
            // dialog before requesting it.
            var hwnd = Process.GetCurrentProcess().MainWindowHandle;
            ((IInitializeWithWindow)(object)context).Initialize(hwnd);
            var result = await context.RequestRateAndReviewAppAsync();
            return (int)result.Status;
        }            
    }
}
