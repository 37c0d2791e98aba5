/*
 * Answers four menu requests from the client by switching groups of menu items on or off through
 * the UI service, then replying on the same connection. The constructor fills Delegates, which
 * maps each request method to a lambda that wraps a private method, so a caller can look up the
 * method and invoke it with the connection and packet. Each handler changes the menu state first
 * and replies second, so the UI change has already been made by the time the client sees the
 * response, which is built from a newly constructed params object.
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
    class ClientRpcMenuRequestHandler : IClientRpcSubsystemRequestHandler
    {
        readonly ILogger _logger;
        readonly IUIService _uiService;
        readonly IJsonHelper _jsonHelper;

        public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

        public ClientRpcMenuRequestHandler(ILogger<ClientRpcMenuRequestHandler> logger, IUIService uiService,
            IJsonHelper jsonHelper)
        {
            _logger = logger;
            _uiService = uiService;
            _jsonHelper = jsonHelper;
            // Show and hide drive the file-save items, and enable and disable drive the initial
            // items; a request method missing from this table is not handled by this class.
            Delegates = new Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate>
            {
                {ClientApiRequestEnum.MenuShowProjectItems, (conn, req) => SetFileSaveMenuEnabled(conn, req)},
                {ClientApiRequestEnum.MenuHideProjectItems, (conn, req) => SetFileSaveMenuDisabled(conn, req)},
                {ClientApiRequestEnum.MenuEnableInitialItems, (conn, req) => SetInitialMenuEnabled(conn, req)},
                {ClientApiRequestEnum.MenuDisableInitialItems, (conn, req) => SetInitialMenuDisabled(conn, req)},
            };
        }

        /// <summary>
        /// Enables the file-save items, then returns the send task, so the caller's await ends when
        /// the reply has gone out.
        /// </summary>
        Task SetFileSaveMenuEnabled(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            _uiService.MenuSetFileSaveEnabled(true);
            return connection.SendResponseAsync(
                req,
                _jsonHelper.ToJObject(new RpcRequestMenuShowProjectItemsParams())
            );
        }

        /// <summary>
        /// Mirrors the show case by passing false to the same UI call before replying.
        /// </summary>
        Task SetFileSaveMenuDisabled(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            _uiService.MenuSetFileSaveEnabled(false);
            return connection.SendResponseAsync(
                req,
                _jsonHelper.ToJObject(new RpcResponseMenuHideProjectItemsParams())
            );
        }

        /// <summary>
        /// Turns the initial menu items on before replying.
        /// </summary>
        Task SetInitialMenuEnabled(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            _uiService.MenuSetInitialItemsEnabled(true);
            return connection.SendResponseAsync(
                req,
                _jsonHelper.ToJObject(new RpcResponseMenuEnableInitialItemsParams())
            );
        }

        /// <summary>
        /// Passes false to the initial-items call, then replies.
        /// </summary>
        Task SetInitialMenuDisabled(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            _uiService.MenuSetInitialItemsEnabled(false);
            return connection.SendResponseAsync(
                req,
                _jsonHelper.ToJObject(new RpcResponseMenuDisableInitialItemsParams())
            );
        }
    }
}
