/*
 * Creates one RPC connection object per accepted WebSocket and hands it the shared services
 * injected once into the factory. A connection's Run loop reads each whole text message into a 16
 * MiB buffer, decodes it as UTF-8 and deserializes it to a packet. It passes the packet to the
 * inspector, then to the request handler together with the connection itself, so the handler can
 * answer through SendResponseAsync, SendErrorAsync or SendNotificationAsync. Outgoing packets are
 * built by the packet factory, inspected, serialized and sent as single text frames. The loop
 * stops when the peer sends a close frame; an exception also stops it and is logged and captured
 * by monitoring.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Rpc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.ClientRpc;

internal class DefaultClientRpcConnectionFactory : IClientRpcConnectionFactory
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly IClientRpcRequestHandler _requestHandler;
    private readonly IJsonRpcPacketFactory _packetFactory;
    private readonly IJsonRpcPacketSerializer _packetSerializer;
    private readonly IJsonRpcPacketInspector _packetInspector;
    private readonly IAppMonitoring _appMonitoring;

    public DefaultClientRpcConnectionFactory(ILoggerFactory loggerFactory, IClientRpcRequestHandler requestHandler,
        IJsonRpcPacketFactory packetFactory, IFlipperJsonRpcPacketSerializer packetSerializer,
        IJsonRpcPacketInspector packetInspector, IAppMonitoring appMonitoring)
    {
        _loggerFactory = loggerFactory;
        _requestHandler = requestHandler;
        _packetFactory = packetFactory;
        _packetSerializer = packetSerializer;
        _packetInspector = packetInspector;
        _appMonitoring = appMonitoring;
    }

    /// <summary>
    /// Each call wraps the given socket in a new Connection. Nothing here tracks or starts it, so
    /// the caller must call Run to begin receiving.
    /// </summary>
    public IClientRpcConnection CreateConnection(WebSocket socket)
    {
        return new Connection(_loggerFactory, _requestHandler, _packetFactory, _packetSerializer, _packetInspector,
            socket, _appMonitoring);
    }

    private class Connection : IClientRpcConnection
    {
        private readonly ILogger _logger;
        private readonly IJsonRpcPacketSerializer _rpcSerializer;
        private readonly IJsonRpcPacketInspector _packetInspector;
        private readonly IClientRpcRequestHandler _requestHandler;
        private readonly IJsonRpcPacketFactory _packetFactory;
        private readonly WebSocket _socket;
        private readonly IAppMonitoring _appMonitoring;

        public Connection(ILoggerFactory loggerFactory, IClientRpcRequestHandler requestHandler,
            IJsonRpcPacketFactory packetFactory, IJsonRpcPacketSerializer rpcSerializer,
            IJsonRpcPacketInspector packetInspector, WebSocket socket, IAppMonitoring appMonitoring)
        {
            // The logger category is the outer factory type, so connection log lines appear under
            // the factory's name.
            _logger = loggerFactory.CreateLogger<DefaultClientRpcConnectionFactory>();
            _rpcSerializer = rpcSerializer;
            _packetInspector = packetInspector;
            _requestHandler = requestHandler;
            _packetFactory = packetFactory;
            _socket = socket;
            _appMonitoring = appMonitoring;
        }

        /// <summary>
        /// Completes only when DoRun stops. Exceptions are logged, captured and swallowed, so a
        /// caller awaiting Run never sees a faulted task from it.
        /// </summary>
        public async Task Run()
        {
            try
            {
                _logger.LogInformation("WebSocket connected");
                await DoRun();
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "WebSocket died badly");
                _appMonitoring.Capture(e);
            }
        }

        /// <summary>
        /// Collects the frames of one message into buffer from offset 0 until EndOfMessage and
        /// returns the total byte count, or -1 as soon as a close frame arrives. For example,
        /// frames of 100 and 50 bytes are received into segments starting at 0 and then at 100, and
        /// the result is 150.
        /// </summary>
        private async Task<int> ReadFromSocketAsync(byte[] buffer, CancellationToken token)
        {
            var offset = 0;
            ArraySegment<byte> segment;
            WebSocketReceiveResult result;
            do
            {
                segment = new ArraySegment<byte>(buffer, offset, buffer.Length - offset);
                result = await _socket.ReceiveAsync(segment, token);
                if (result.MessageType == WebSocketMessageType.Close)
                    return -1;
                offset += result.Count;
            } while (!result.EndOfMessage);

            return offset;
        }

        private async Task DoRun()
        {
            var cts = new CancellationTokenSource();
            // One buffer is reused for every message on this connection. Each read starts again at
            // offset 0 and overwrites earlier content.
            var buffer = new byte[16 * 1024 * 1024];
            while (true)
            {
                var len = await ReadFromSocketAsync(buffer, cts.Token);

                if (len < 0)
                {
                    _logger.LogInformation("Web closed socket connection");
                    break;
                }

                // Only the first len bytes are decoded; any bytes after them are left over from
                // earlier, longer messages.
                var jsonStr = Encoding.UTF8.GetString(buffer, 0, len);
                var pkg = _rpcSerializer.Deserialize(jsonStr);
                _packetInspector.InspectRx(pkg);
                // The handler receives this connection so that it can reply on the same socket.
                _requestHandler.HandleRequestAsync(this, pkg);
            }
        }


        /// <summary>
        /// If the socket is not Open, the send is skipped and a completed task is returned.
        /// Otherwise the whole string goes out as one text message with EndOfMessage set.
        /// </summary>
        private Task SendAsync(string reqStr)
        {
            if (_socket.State != WebSocketState.Open)
            {
                return Task.CompletedTask;
            }

            var responseBuffer = new ArraySegment<byte>(Encoding.UTF8.GetBytes(reqStr));
            return _socket.SendAsync(responseBuffer, WebSocketMessageType.Text, true, CancellationToken.None);
        }

        /// <summary>
        /// The inspector sees each outgoing packet before serialization, matching InspectRx on the
        /// receive side.
        /// </summary>
        private Task SendAsync(IJsonRpcPacket pkg)
        {
            _packetInspector.InspectTx(pkg);
            return SendAsync(_rpcSerializer.Serialize(pkg));
        }

        public Task SendNotificationAsync(ClientApiNotificationEnum method, JToken token = null)
        {
            return SendAsync(_packetFactory.CreateNotification(method, token));
        }

        public Task SendResponseAsync(IJsonRpcPacket request, JToken token = null)
        {
            return SendAsync(_packetFactory.CreateResponse(request, token));
        }

        public Task SendErrorAsync(IJsonRpcPacket request, string errorMessage, params JToken[] parms)
        {
            // The error code passed is 0. The extra parameters are wrapped in a JArray, which is
            // empty when none are given.
            return SendAsync(_packetFactory.CreateError(request, 0, errorMessage, new JArray(parms)));
        }
    }
}
