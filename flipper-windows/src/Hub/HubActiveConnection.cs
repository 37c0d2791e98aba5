/*
 * Wraps one hub connection. ConnectAsync opens it and, on success, starts a background loop that
 * waits up to 500 ms for each message and passes it with the hub id to the handler. The loop runs
 * until the connection reports disconnected or a receive throws. Every failure path ends in
 * Disconnect, which clears the handler before closing the connection and logs errors rather than
 * propagating them.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Hub
{
    class HubActiveConnection
    {
        public delegate Task MessageHandler(string hubId, byte[] message);

        private readonly ILogger _logger;

        private readonly IHubConnection _connection;

        public bool IsDisconnected
        {
            get => _connection.IsDisconnected;
        }

        public IDeviceFound Info { get; }


        private MessageHandler _messageHandler;

        public HubActiveConnection(ILogger logger, IDeviceFound deviceInfo, IHubConnection connection, MessageHandler messageHandler)
        {
            _logger = logger;
            Info = deviceInfo;

            _connection = connection;
            _messageHandler = messageHandler;

        }

        /// <summary>
        /// Returns false instead of throwing when the connect call reports failure or throws. In
        /// both cases Disconnect runs, so the connection is left closed.
        /// </summary>
        public async Task<bool> ConnectAsync(TimeSpan timeout, RpcRequestHubConnectParams parameters)
        {
            try
            {
                if (await _connection.ConnectAsync(parameters))
                {
                    _logger.LogInformation("Connected to " + Info.Id);

                    // The loop starts without being awaited and its task is discarded, so it must
                    // catch its own exceptions.
                    _ = RunReceiveLoopAsync().ConfigureAwait(false);

                    return true;
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Connect failed");
            }

            Disconnect();

            return false;

        }

        public void Disconnect()
        {
            _logger.LogInformation("Disconnecting from " + Info.Id);

            try
            {
                // Cleared before closing, so any message the loop receives while winding down is
                // dropped by the null-conditional Invoke.
                _messageHandler = null;
                _connection.Disconnect();
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Disconnect failed");
            }
        }

        private async Task RunReceiveLoopAsync()
        {
            try
            {
                while (!(_connection?.IsDisconnected ?? false))
                {
                    var message = await _connection?.RecvAsync(TimeSpan.FromMilliseconds(500));

                    // A null result is skipped and the loop checks the disconnection state again.
                    if (message != null)
                    {
                        // The handler's returned Task is not awaited, so the next receive begins
                        // without waiting for the handler to finish.
                        _messageHandler?.Invoke(Info.Id, message);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.LogInformation(e, "Falling out of receive loop");
            }

            // Reached after a normal exit or an exception alike, so the connection is closed
            // whenever the loop ends.
            Disconnect();
        }

        public Task SendAsync(byte[] payload)
        {
            return _connection.SendAsync(payload, 0, payload.Length);
        }


    }
}
