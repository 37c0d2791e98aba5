/*
 * Links a hub over Bluetooth LE using a configured GATT service with one receive and one transmit
 * characteristic. ConnectAsync runs connection attempts on the WPF dispatcher and retries them.
 * Notifications from the receive characteristic are copied into a queue that RecvAsync drains.
 * SendAsync writes through the transmit characteristic. A failed send or a link-down event calls
 * Disconnect, which releases the writer, service and device.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Storage.Streams;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Microsoft.Extensions.Logging;
using Com.Lego.Flipper.Windows.Util;
using System.Windows;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using WinRT;

namespace Com.Lego.Flipper.Windows.Hub;

/// <summary>
///     Hub BLE connection
/// </summary>
internal class HubBleConnection : IHubConnection
{
    /// <summary>
    /// Filled by Characteristic_ValueChanged on notification callbacks and drained by RecvAsync, so
    /// packets are handed over in arrival order.
    /// </summary>
    private readonly SlimQueue<byte[]> _recvQueue = new();
    private readonly string _deviceId;
    private readonly int _connectionRetry;
    private readonly ILogger _logger;
    private GattCharacteristic _receiveCharacteristic;
    private GattCharacteristic _transmitCharacteristic;
    private BleCharacteristicWriteMethodEnum _writeMethod;
    private GattDeviceService _service;
    private BluetoothLEDevice _device;
    private DataWriter _dataWriter;

    // Hack to allow power code to sync up with hub etc.
    private int _delayCount = 15;


    /// <summary>
    ///     BLE connection constructor
    /// </summary>
    /// <param name="loggerFactory">Logger factory</param>
    /// <param name="deviceId">Device id</param>
    /// <param name="connectionRetry">Max number of retries</param>
    public HubBleConnection(ILoggerFactory loggerFactory, string deviceId, int connectionRetry)
    {
        _deviceId = deviceId;
        _connectionRetry = connectionRetry;
        _logger = loggerFactory.CreateLogger<HubBleConnection>();
    }

    /// <summary>
    ///     Is BT connection disconnected ?
    /// </summary>
    public bool IsDisconnected { get; private set; }

    /// <summary>
    ///     Connect to BLE connection
    /// </summary>
    /// <param name="parameters">Connection parameters</param>
    /// <returns>True if connected successfully</returns>
    public Task<bool> ConnectAsync(RpcRequestHubConnectParams parameters)
    {
        var retval = new TaskCompletionSource<bool>();
        RunInUIContext(async () =>
        {
            // If _connectionRetry is zero or negative, the loop body never runs and the task
            // completes with false. A value of 3 allows up to three attempts and stops at the
            // first success.
            var retries = _connectionRetry;
            while (retries-- > 0)
                if (await ConnectToDeviceAsync(parameters))
                {
                    retval.SetResult(true);
                    return;
                }

            retval.SetResult(false);
        });
        return retval.Task;
    }

    /// <summary>
    ///     Synchronous disconnect
    /// </summary>
    public void Disconnect()
    {
        if (IsDisconnected)
            return;

        // The flag is set before cleanup, so a second call returns at once. This covers a send
        // failure and a ConnectionStatusChanged event that both call Disconnect.
        IsDisconnected = true;
        try
        {
            _dataWriter?.Dispose();
            _dataWriter = null;
            _service?.Dispose();
            _service = null;
            _device?.Dispose();
            _device = null;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Error disconnecting BT");
        }
    }

    /// <summary>
    ///     Get next packet from received queue
    /// </summary>
    /// <param name="timeout">Specifies timeout B/W recv packets</param>
    /// <returns>Received packet buffer</returns>
    public Task<byte[]> RecvAsync(TimeSpan timeout)
    {
        // The timeout is passed straight to the queue, so its expiry behaviour is the queue's own.
        return _recvQueue.DequeueAsync(timeout);
    }

    /// <summary>
    ///     Send data over BLE
    /// </summary>
    /// <param name="data">Data to send</param>
    /// <param name="offset">Start offset</param>
    /// <param name="len">Packet size</param>
    public async Task SendAsync(byte[] data, int offset, int len)
    {
        try
        {
            // Only the data array is passed to WriteBytes.
            _dataWriter.WriteBytes(data);

            // Starting from a non-success status means a write method that is neither value still
            // ends in the failure path.
            var status = GattCommunicationStatus.AccessDenied;
            if (_writeMethod == BleCharacteristicWriteMethodEnum.WithoutResponse)
            {
                // DetachBuffer hands over the written bytes and empties the writer, so each send
                // starts from an empty buffer.
                status = await _transmitCharacteristic.WriteValueAsync(_dataWriter.DetachBuffer());
            }
            else if (_writeMethod == BleCharacteristicWriteMethodEnum.WithResponse)
            {
                status = (await _transmitCharacteristic.WriteValueWithResultAsync(_dataWriter.DetachBuffer())).Status;
            }


            // This exception is also caught below, so the caller receives it wrapped inside the
            // generic "BLE send failed" exception.
            if (status != GattCommunicationStatus.Success) throw new HubSendFailedException($"BLE WriteValueAsync failed: {status}");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error Sending message through BT");
            // A failed send closes the whole connection, and IsDisconnected then reports true to
            // the caller.
            Disconnect();
            // Simulate a disconnect
            throw new HubSendFailedException("BLE send failed", e);
        }
    }

    private async Task<bool> ConnectToDeviceAsync(RpcRequestHubConnectParams parameters)
    {
        try
        {
            _writeMethod = parameters.BleService.WriteMethod;
            // Removing the handler from the previous characteristic stops an earlier attempt from
            // adding a second subscription. Without this, each notification would be queued twice.
            if (_receiveCharacteristic != null) _receiveCharacteristic.ValueChanged -= Characteristic_ValueChanged;
            _service?.Dispose();
            _device?.Dispose();
            // _deviceId must be a decimal Bluetooth address. A bad format makes Parse throw, and
            // the catch below turns that into false.
            _device = await BluetoothLEDevice.FromBluetoothAddressAsync(ulong.Parse(_deviceId));

            var servicesResult = await _device.GetGattServicesAsync();
            if (servicesResult.Status != GattCommunicationStatus.Success) return false;

            // Single throws if no service or more than one service matches the UUID. That
            // exception is caught and the attempt returns false.
            _service = servicesResult.Services.Single(s => s.Uuid == new Guid(parameters.BleService.ServiceUuid));
            var receiveCharacteristicResult =
                await _service.GetCharacteristicsForUuidAsync(new Guid(parameters.BleService.ReceiveCharacteristicUuid));
            if (receiveCharacteristicResult.Status != GattCommunicationStatus.Success) return false;

            var transmitCharacteristicResult =
                await _service.GetCharacteristicsForUuidAsync(new Guid(parameters.BleService.TransmitCharacteristicUuid));
            if (transmitCharacteristicResult.Status != GattCommunicationStatus.Success) return false;

            _receiveCharacteristic = receiveCharacteristicResult.Characteristics.Single();
            _transmitCharacteristic = transmitCharacteristicResult.Characteristics.Single();

            var receiveCharacteristicProperties = _receiveCharacteristic.CharacteristicProperties;
            // The handler is attached when the characteristic supports Read or Notify. The
            // descriptor enabling notifications is written only when Notify is supported.
            if (receiveCharacteristicProperties.HasFlag(GattCharacteristicProperties.Read) ||
                receiveCharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify))
            {
                _receiveCharacteristic.ValueChanged += Characteristic_ValueChanged;
            }

            var transmitCharacteristicProperties = _transmitCharacteristic.CharacteristicProperties;
            if (transmitCharacteristicProperties.HasFlag(GattCharacteristicProperties.Write) ||
                transmitCharacteristicProperties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse))
            {
                // No writer is created if the transmit characteristic cannot be written. SendAsync
                // then fails on the null writer and disconnects.
                _dataWriter = new DataWriter {ByteOrder = ByteOrder.LittleEndian};
            }

            if (receiveCharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify))
            {
                var status = await _receiveCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(
                    GattClientCharacteristicConfigurationDescriptorValue.Notify);
                if (status != GattCommunicationStatus.Success) return false;
            }

            // Each successful attempt attaches this handler to the newly created device object. A
            // link drop then goes through the same Disconnect path as a failed send.
            _device.ConnectionStatusChanged += (device, e) =>
            {
                if (device.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
                {
                    Disconnect();
                }
            };
            
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error Connecting to BT");
        }

        return false;
    }

    private void Characteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
    {
        var reader = DataReader.FromBuffer(args.CharacteristicValue);

        // The buffer is copied into a new array, so the queued packet does not depend on the
        // callback's buffer.
        var data = new byte[args.CharacteristicValue.Length];
        reader.ReadBytes(data);

        // Each of the first 15 notifications blocks this callback for about 15 ms before it is
        // queued. That adds roughly 225 ms in total, after which packets are queued without delay.
        if (_delayCount > 0)
        {
            _delayCount--;
            Task.Run(async () => await Task.Delay(15)).Wait();
        }

        _recvQueue.Enqueue(data);
    }

    private void RunInUIContext(Func<Task> action)
    {
        // BeginInvoke returns without waiting, so ConnectAsync depends on the TaskCompletionSource
        // for its result. Exceptions from the action are only logged here.
        Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
        {
            try
            {
                await action();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Run in UI context failed");
            }
        }));
    }
}
