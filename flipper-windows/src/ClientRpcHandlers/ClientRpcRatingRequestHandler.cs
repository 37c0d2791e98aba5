/*
 * Answers the client's rating request and may then show the app rating dialog. The reply is sent
 * first with no payload. The dialog is offered only when running as UWP and no rating date has
 * been stored. Its result either stores the current time under the app-rated setting or records a
 * failure message with app monitoring.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Rpc;
using Com.Lego.Flipper.Windows.UI;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.ClientRpcHandlers
{
    class ClientRpcRatingRequestHandler : IClientRpcSubsystemRequestHandler
    {
        readonly IAppMonitoring _appMonitoring;
        readonly ISettingsService _settingsService;
        readonly IAppRatingService _appRatingService;
        readonly IAppEnv _appEnv;

        public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

        public ClientRpcRatingRequestHandler(
            IAppMonitoring appMonitoring,
            ISettingsService settingsService,
            IAppRatingService appRatingService,
            IAppEnv appEnv)
        {
            Delegates = new Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate>
            {
                {ClientApiRequestEnum.MiscRequestrating, RequestRating},
            };

            _appMonitoring = appMonitoring;
            _settingsService = settingsService;
            _appRatingService = appRatingService;
            _appEnv = appEnv;
        }

        async Task RequestRating(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            await connection.SendResponseAsync(req);

            // The setting holds a DateTime, read with default(DateTime) as the fallback, so any
            // stored non-default date counts as already rated and the dialog is skipped.
            if (!_appEnv.IsUwp || _settingsService.GetUserSetting(
                UserSettingsKey.AppRated,
                default(System.DateTime)!) != default)
            {
                return;
            }

            var result = await _appRatingService.ShowAppRatingDialog();
            // Both NotRated and RateNow store the time, which suppresses later prompts; any other
            // result is captured as a monitoring message and leaves the setting unchanged.
            if (result is AppRatingResult.NotRated or AppRatingResult.RateNow)
            {
                _settingsService.SetUserSetting(UserSettingsKey.AppRated, System.DateTime.Now);
            }
            else
            {
                _appMonitoring.Capture("App rating failed");
            }
        }
    }
}
