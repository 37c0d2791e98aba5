/*
 * Talks to a hub over a classic Bluetooth RFCOMM serial-port link. ConnectAsync runs on the WPF
 * dispatcher and retries ConnectToDeviceAsync, which pairs the device if needed, opens a
 * StreamSocket and wraps it in a little-endian DataWriter and DataReader. On success a background
 * receive loop reads chunks into _recvQueue, which RecvAsync drains, while SendAsync writes
 * through _dataWriter. Disconnect is the one shutdown path, called by the owner, a failed send,
 * the receive loop on end of stream or error, and the device's connection-status event; its body
 * runs once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Windows.Foundation;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using Microsoft.Extensions.Logging;
using System.Windows;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Rfcomm;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;

namespace Com.Lego.Flipper.Windows.Hub
{
    class HubBluetoothConnection: IHubConnection
    {
        private readonly string _deviceId;
        private readonly ILogger _logger;
        private readonly int _connectionRetry;
        private readonly bool _usePinPairing;

        /// <summary>
        /// Set to true only by Disconnect and never cleared here, so after a disconnect this object
        /// is not reused; the receive loop polls it to know when to stop.
        /// </summary>
        public bool IsDisconnected { private set; get; }

        private StreamSocket _stream;

        // These are for receiving data in an Async manner
        private DataWriter _dataWriter;
        private DataReader _dataReader;

        /// <summary>
        /// Holds each received chunk in arrival order until RecvAsync takes it; chunk boundaries
        /// follow what the socket delivered, not message boundaries.
        /// </summary>
        private readonly SlimQueue<byte[]> _recvQueue = new SlimQueue<byte[]>();
        private readonly uint _chunkSize = 1024;
        /// <summary>
        /// Assigned after a successful connect to detach the ConnectionStatusChanged handler from
        /// the captured device; Disconnect invokes it so the handler stops firing.
        /// </summary>
        private Action _unsubscribeConnectionStatusEvents;

        public HubBluetoothConnection(ILoggerFactory loggerFactory, string deviceId, int connectionRetry, bool usePinPairing)
        {
            _deviceId = deviceId;
            _connectionRetry = connectionRetry;
            _usePinPairing = usePinPairing;

            _logger = loggerFactory.CreateLogger<HubBluetoothConnection>();
        }

        public Task<bool> ConnectAsync(RpcRequestHubConnectParams parameters)
        {
            // The returned task completes when the dispatcher-run retry loop finishes, not when
            // this method returns.
            var retval = new TaskCompletionSource<bool>();

            RunInUIContext(async () =>
            {
                var retries = _connectionRetry;

                // Post-decrement gives exactly _connectionRetry attempts: with 3 the test sees 3,
                // 2, 1 and stops at 0.
                while (retries-- > 0)
                {
                    if (await ConnectToDeviceAsync())
                    {
                        // Not awaited, so the receive loop keeps running until disconnect while
                        // the connect task completes at once with true.
                        RunRecvLoopAsync().ConfigureAwait(false);

                        retval.SetResult(true);
                        return;
                    }
                }

                retval.SetResult(false);
            });

            return retval.Task;
        }

        private async Task<bool> ConnectToDeviceAsync()
        {
            try
            {
                // The device id is a hex Bluetooth address with optional colons; for example
                // 00:11:22:33:44:55 becomes 001122334455 and is parsed base 16 into a ulong. A
                // malformed id throws and is caught below, counting as a failed attempt.
                var device = await BluetoothDevice.FromBluetoothAddressAsync(
                    Convert.ToUInt64(_deviceId.Replace(":", ""), 16));

                DevicePairingKinds pairingKind = _usePinPairing ? DevicePairingKinds.ProvidePin: DevicePairingKinds.ConfirmOnly;

                var pairResult = await Pair(device, pairingKind);

                _logger.LogInformation($"Pairing result: {pairResult}");

                // Successfully paired the device so let's set up the RFCOMM connection
                if (pairResult == DevicePairingResultStatus.AlreadyPaired || pairResult == DevicePairingResultStatus.Paired)
                {
                    //
                    // Okay. At this point the device is connected or paired/connect. 
                    // Let's set up the connection now.
                    //

                    var rfcommServices = await device.GetRfcommServicesForIdAsync(RfcommServiceId.SerialPort);

                    // First throws when the device exposes no serial-port service; the catch turns
                    // that into a failed attempt.
                    var rfcommService = rfcommServices.Services.First();

                    // A socket left from an earlier attempt is disposed before being replaced.
                    _stream?.Dispose();
                    _stream = new StreamSocket();

                    await _stream.ConnectAsync(
                        rfcommService.ConnectionHostName,
                        rfcommService.ConnectionServiceName);

                    _dataWriter = new DataWriter(_stream.OutputStream) { ByteOrder = ByteOrder.LittleEndian };
                    // Partial lets LoadAsync return as soon as any bytes arrive, up to the
                    // requested chunk size, instead of waiting for the full count.
                    _dataReader = new DataReader(_stream.InputStream)
                        { InputStreamOptions = InputStreamOptions.Partial, ByteOrder = ByteOrder.LittleEndian };

                    // Optimize specific for HUB FWU mode. In FWU mode the connection will be forcably terminated from the hub,
                    // when this happen, we will not receive any notification of disconnectioff from Windows. As a result, we will
                    // keep sending data and running into SocketException, which in the ends throw off the caught exception

                    TypedEventHandler<BluetoothDevice, object> connectionStatusChangedHandler;

                    connectionStatusChangedHandler = (b, __) =>
                    {
                        // The handler reads the device's current status rather than the event args
                        // and reacts only to Disconnected.
                        if (device.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
                        {
                            this._logger.LogInformation($"Device disconnected: {this._deviceId}");
                            Disconnect();
                        }
                    };

                    this._unsubscribeConnectionStatusEvents = () => {
                        device.ConnectionStatusChanged -= connectionStatusChangedHandler;
                    };

                    device.ConnectionStatusChanged += connectionStatusChangedHandler;

                    return true;
                }

                return false;

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error Connecting to BT");
            }

            return false;
        }

        private async Task<DevicePairingResultStatus> Pair(BluetoothDevice dev, DevicePairingKinds pairingKind)
        {
            // An already paired device skips custom pairing, and ConnectToDeviceAsync treats
            // AlreadyPaired the same as Paired.
            if (dev.DeviceInformation.Pairing.IsPaired)
            {
                _logger.LogInformation("Device is already paired");
                return DevicePairingResultStatus.AlreadyPaired;
            }

            // Start custom pairing.
            DeviceInformationCustomPairing customPairing = dev.DeviceInformation.Pairing.Custom;
            customPairing.PairingRequested += HandlePairingRequest;
            DevicePairingResult result = await customPairing.PairAsync(pairingKind);

            // Unhook after finishing pairing.
            customPairing.PairingRequested -= HandlePairingRequest;


            // A null pairing result is reported as NotReadyToPair, which the caller treats as
            // failure.
            return result?.Status ?? DevicePairingResultStatus.NotReadyToPair;
        }

        private void HandlePairingRequest(DeviceInformationCustomPairing sender, DevicePairingRequestedEventArgs args)
        {
            // ConfirmOnly is requested when _usePinPairing is false and is accepted without a PIN;
            // the other path answers with a fixed PIN.
            if (args.PairingKind == DevicePairingKinds.ConfirmOnly)
            {
                args.Accept();
                return;
            }

            // Get deferral to keep event args valid during async
            var deferral = args.GetDeferral();

            string pin = "1234";
            args.Accept(pin);
            deferral.Complete();
        }

        public void Disconnect()
        {
            // Repeated calls from the owner, the status handler, the send path or the receive loop
            // return here after the first.
            if (IsDisconnected)
            {
                return;
            }

            IsDisconnected = true;

            try
            {
                // The handler is detached before the socket is disposed; an exception from either
                // is logged and swallowed since the flag is already set.
                _unsubscribeConnectionStatusEvents?.Invoke();

                _stream?.Dispose();
                _stream = null;
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Error disconnecting BT");
            }
        }

        public async Task SendAsync(byte[] data, int offset, int len)
        {
            try
            {
                _dataWriter.WriteBytes(data);
                await _dataWriter.StoreAsync();
                await _dataWriter.FlushAsync();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error Sending message through BTC");
                // A failed send tears down the connection before rethrowing as
                // HubSendFailedException with the original exception as inner.
                Disconnect();
                throw new HubSendFailedException("BTC send failed", e, null);
            }
        }

        public Task<byte[]> RecvAsync(TimeSpan timeout)
        {
            return _recvQueue.DequeueAsync(timeout);
        }

        private async Task RunRecvLoopAsync()
        {
            try
            {
                while (!IsDisconnected)
                {
                    // We could Dispatch this to the UI thread, but we don't need to.
                    var loaded = await _dataReader.LoadAsync(_chunkSize);
                    if (loaded == 0)
                    {
                        // The remote side closed the stream
                        Disconnect();
                        break;
                    }
                    // Each chunk is copied into a new array sized to the bytes actually loaded, so
                    // 300 bytes arriving yields a 300-byte entry even though 1024 were requested.
                    var data = new byte[loaded];
                    _dataReader.ReadBytes(data);

                    _recvQueue.Enqueue(data);
                }
            }
            catch
            {
                // Any read failure ends the loop without rethrowing and marks the connection
                // disconnected.
                Disconnect();
            }
        }

        private void RunInUIContext(Func<Task> action)
        {
            // BeginInvoke queues the work on the WPF application dispatcher and returns at once;
            // exceptions escaping the action are logged here.
            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Run in UI context failed");
                }
            }));
        }
    }
}
