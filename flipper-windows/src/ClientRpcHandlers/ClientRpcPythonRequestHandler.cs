/*
 * Handles the client's paste trigger by reading the clipboard through the UI service and sending
 * the text back. Delegates routes only the trigger-paste request, to TriggerPaste.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Rpc;
using Com.Lego.Flipper.Windows.UI;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.ClientRpcHandlers
{
    class ClientRpcPythonRequestHandler : IClientRpcSubsystemRequestHandler
    {
        readonly IUIService _uiService;
        readonly IJsonHelper _jsonHelper;

        public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

        public ClientRpcPythonRequestHandler(IUIService uiService, IJsonHelper jsonHelper)
        {
            _uiService = uiService;
            _jsonHelper = jsonHelper;

            Delegates = new Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate>
            {
                {ClientApiRequestEnum.PythonTriggerpaste, TriggerPaste},
            };
        }

        /// <summary>
        /// Sends no response to the request itself; the clipboard text goes back as a PythonPaste
        /// notification on the same connection instead.
        /// </summary>
        async Task TriggerPaste(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            var clipboardText = await _uiService.GetClipboardContentsAsync();
            await connection.SendNotificationAsync(
                ClientApiNotificationEnum.PythonPaste,
                _jsonHelper.ToJObject(new RpcNotifyPythonPasteParams
                {
                    Text = clipboardText,
                })
            );
        }
    }
}
