/*
 * Talks to a hub over a serial port named by the device id, with DTR and RTS raised. Incoming
 * bytes arrive on the port's DataReceived event, are read in whatever chunk is buffered, and are
 * queued; RecvAsync takes them from the queue with a timeout. Sends write to the port
 * synchronously. A port error, a failed send or a receive on a closed port calls Disconnect, which
 * sets IsDisconnected, closes the port and drops it.
 */
using System;
using System.IO.Ports;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Hub;

internal class HubUsbConnection : IHubConnection
{
    private readonly ILogger _logger;
        
    /// <summary>
    /// Set to null by Disconnect, so later sends and receives find no open port.
    /// </summary>
    private SerialPort _serialPort;
    private readonly SlimQueue<byte[]> _recvQueue = new();
        
    public bool IsDisconnected { get; private set; }

    public HubUsbConnection(ILoggerFactory loggerFactory, string deviceId)
    {
        _logger = loggerFactory.CreateLogger<HubUsbConnection>();
            
        _serialPort = new SerialPort(deviceId)
        {
            DtrEnable = true,
            RtsEnable = true,
        };
            
        _serialPort.DataReceived += HandleDataReceived;
        _serialPort.ErrorReceived += (s, e) =>
        {
            _logger.LogError("Serial port error received " + e);
            Disconnect();
        };
    }

    public Task<bool> ConnectAsync(RpcRequestHubConnectParams parameters)
    {
        try
        {
            _serialPort.Open();
            // Open runs synchronously, so the returned task is already completed.
            return Task.FromResult(true);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error opening USB Socket");
            return Task.FromResult(false);
        }
    }

    public void Disconnect()
    {
        // Repeat calls return early. The flag is set before closing, so the connection counts as
        // disconnected even if Close throws.
        if (IsDisconnected)
        {
            return;
        }

        IsDisconnected = true;
            
        try
        {
            _serialPort?.Close();
            _serialPort = null;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error closing USB Socket");
        }
    }

    public Task SendAsync(byte[] data, int offset, int len)
    {
        try
        {
            if (_serialPort?.IsOpen ?? false)
            {
                _serialPort.Write(data, offset, len);

                return Task.CompletedTask;
            }
            else
            {
                // A closed port gives a faulted task rather than a thrown exception; the hub id is
                // left null here.
                return Task.FromException(new HubSendFailedException("SerialPort is not open", hubId: null));
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error sending message through USB");

            Disconnect();
                
            return Task.FromException(new HubSendFailedException("SerialPort send failed", e, hubId: null));
        }
    }

    public Task<byte[]> RecvAsync(TimeSpan timeout)
    {
        if (_serialPort?.IsOpen ?? false)
        {
            // The queue is only waited on while the port is open; a closed port disconnects
            // instead and yields null.
            return _recvQueue.DequeueAsync(timeout);
        }
        else
        {
            Disconnect();
                
            return Task.FromResult((byte[])null);
        }
    }

    private void HandleDataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        try
        {
            if (_serialPort.IsOpen)
            {
                // Each event gives one array sized to the bytes buffered at that moment. One hub
                // message can therefore be split across several queued chunks, or several messages
                // can share one chunk.
                var data = new byte[_serialPort.BytesToRead];
                _serialPort.Read(data, 0, data.Length);

                _recvQueue.Enqueue(data);
            }
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Failed to read from serial port");
            // Ignore, no way to recover probably
        }
    }
}
