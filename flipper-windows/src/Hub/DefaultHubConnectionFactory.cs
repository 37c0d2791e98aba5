/*
 * Builds the IHubConnection for a device id and transport type, handing each connection the shared
 * logger factory and, for the two Bluetooth transports, the retry and pairing settings from the
 * bound Options.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Hub
{
    class DefaultHubConnectionFactory : IHubConnectionFactory
    {
        public class Options
        {
            /// <summary>
            /// Number of connection attempts passed to both Bluetooth connections;
            /// HubBluetoothConnection makes exactly this many tries, so 3 means up to three
            /// pair-and-connect attempts and 0 or less means none.
            /// </summary>
            public int BtConnectionRetry { get; set; } = 3;
            /// <summary>
            /// When true the classic Bluetooth connection pairs with a PIN; the default false pairs
            /// with confirmation only.
            /// </summary>
            public bool BtUsePinPairing { get; set; }
        }

        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger _logger;
        private readonly Options _opts;

        public DefaultHubConnectionFactory(ILoggerFactory loggerFactory, IOptions<Options> options)
        {
            _loggerFactory = loggerFactory;
            _logger = loggerFactory.CreateLogger<DefaultHubConnectionFactory>();
            _opts = options.Value;
        }

        public IHubConnection CreateConnection(string deviceId, HubConnectionTypeEnum type)
        {
            switch (type)
            {
                case HubConnectionTypeEnum.Usb:
                {
                    return new HubUsbConnection(_loggerFactory, deviceId);
                }
                case HubConnectionTypeEnum.BluetoothClassic:
                {
                    return new HubBluetoothConnection(_loggerFactory, deviceId, _opts.BtConnectionRetry, _opts.BtUsePinPairing);
                }
                case HubConnectionTypeEnum.UsbHid:
                    throw new NotSupportedException("HID connection type is not supported on this platform");
                case HubConnectionTypeEnum.BluetoothLowenergy:
                    return new HubBleConnection(_loggerFactory, deviceId, _opts.BtConnectionRetry);
                // Any enum value not listed yields null, so callers must check the result.
                default:
                    return null;
            }
        }
    }
}
