using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.UI
{
    // Values as the Store's rate-and-review status (StoreRateAndReviewStatus) that AppRatingInterop returns
    public enum AppRatingResult
    {
        RateNow = 0,
        NotRated = 1,
        /// <summary>
        /// DefaultAppRatingService also returns Error when the interop cannot be loaded or the call
        /// throws.
        /// </summary>
        Error = 3,
    }

    public interface IAppRatingService
    {
        Task<AppRatingResult> ShowAppRatingDialog();
    }
}
