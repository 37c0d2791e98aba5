/*
 * Wires up hub discovery and connection. USB, BLE and Bluetooth scanners feed a scanner service, a
 * connection service manages hub links, and one adapter turns events from both into client RPC
 * broadcasts. AddHubService only registers singletons and options. UseHubService, run after the
 * container is built, connects the observers and then starts the connection service and the
 * Bluetooth device watcher. Scanner events travel from a bus scanner to the scanner service, then
 * to the adapter, then out through the client connection manager.
 */
using System.Runtime.InteropServices;
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Hub;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.ServiceConfiguration
{
    public static class HubServiceConfiguration
    {
        /// <summary>
        /// Passes every device through the watcher filter unchanged.
        /// </summary>
        private static Predicate<IDeviceFound> GetHubFilter()
            => (IDeviceFound d) => true;


        public static IServiceCollection AddHubService(this IServiceCollection services)
        {
            // The process architecture is checked once, here at registration. Arm64 processes
            // enumerate USB devices through the registry; all others use a WMI query via
            // ManagementObjectSearcher.
            bool isArm64 = RuntimeInformation.ProcessArchitecture == Architecture.Arm64;
            services.AddSingleton(sp => isArm64 ? new RegistryBasedUsbDeviceEnumerator() as IUsbDeviceEnumerator : new ManagementObjectSearcherUsbDeviceEnumerator() as IUsbDeviceEnumerator);
            services.AddSingleton<IHostHardwareEnumerator, DefaultHostHardwareEnumerator>();

            services.AddSingleton<IHubScannerService, DefaultHubScannerService>();

            // Three IHubBusScanner implementations are registered in turn. GetServices returns all
            // of them in registration order, while a single GetService<IHubBusScanner> would
            // return only the last one, HubBluetoothScanner.
            services.AddSingleton(typeof(IHubBusScanner), typeof(HubUsbScanner));

            services.AddSingleton(sp => Options.Create(new HubBleScanner.Options
            {
                ShowBluetoothDisabledDialog = false,
            }));

            services.AddSingleton<IHubBusScanner, HubBleScanner>();

            services.AddSingleton(sp => Options.Create(new HubBluetoothScanner.Options
            {
                ShowBluetoothDisabledDialog = false,
            }));

            services.AddSingleton<IHubBusScanner, HubBluetoothScanner>();

            services.AddSingleton(sp => Options.Create(new BluetoothDeviceWatcher.Options
            {
                DeviceFilter = GetHubFilter()
            }));

            services.AddSingleton<IBluetoothDeviceWatcher, BluetoothDeviceWatcher>();

            services.AddSingleton<IBluetoothDeviceHelper, BluetoothDeviceHelper>();

            services.AddSingleton(sp => Options.Create(new DefaultHubConnectionFactory.Options
            {
                BtConnectionRetry = 3,
                BtUsePinPairing = false,
            }));

            services.AddSingleton<IHubConnectionFactory, DefaultHubConnectionFactory>();
            services.AddSingleton<IHubConnectionService, DefaultHubConnectionService>();

            services.AddSingleton<IFastBleScanner, FastBleScanner>();

            // Registered as a concrete singleton so that the same instance can observe both the
            // connection service and the scanner service.
            services.AddSingleton<NotifyWebOnHubEventsAdapter>();

            return services;
        }

        public static IApplicationBuilder UseHubService(this IApplicationBuilder app)
        {
            var sp = app.ApplicationServices;
            var notifyWebOnHubEventsAdapter = sp.GetService<NotifyWebOnHubEventsAdapter>();

            var connectionService = sp.GetService<IHubConnectionService>();

            // The adapter is attached before Start, so any notification raised once the connection
            // service is running has an observer to reach.
            connectionService.AddObserver(notifyWebOnHubEventsAdapter);
            connectionService.Start();

            var scannerService = sp.GetService<IHubScannerService>();
            scannerService.AddObserver(notifyWebOnHubEventsAdapter);

            // The scanner service observes every registered bus scanner, so devices found on USB,
            // BLE or Bluetooth all flow into it and on to the adapter. ToList is needed because
            // ForEach is defined on List.
            sp.GetServices<IHubBusScanner>().ToList().ForEach(s => s.AddObserver(scannerService));

            // The watcher starts last, after every observer link above is in place.
            sp.GetService<IBluetoothDeviceWatcher>().Start();

            return app;
        }

        /// <summary>
        /// Translates connection and scanner callbacks into client RPC notifications. Each payload
        /// is serialized to a JSON object and broadcast through the client connection manager, and
        /// the broadcast task is returned as is.
        /// </summary>
        private class NotifyWebOnHubEventsAdapter : IHubConnectionServiceObserver, IHubScannerServiceObserver
        {
            private readonly IClientRpcConnectionManager _connectionManager;
            private readonly IJsonHelper _jsonHelper;

            public NotifyWebOnHubEventsAdapter(IClientRpcConnectionManager connectionManager, IJsonHelper jsonHelper)
            {
                _connectionManager = connectionManager;
                _jsonHelper = jsonHelper;
            }

            public Task OnDeviceConnectedAsync(RpcNotifyHubConnectedParams hub)
            {
                return _connectionManager.BroadcastAsync(
                    ClientApiNotificationEnum.HubConnected,
                    _jsonHelper.ToJObject(hub));
            }

            /// <summary>
            /// A failed connection has no hub details to send, so this notification carries null
            /// parameters.
            /// </summary>
            public Task OnDeviceConnectFailedAsync()
            {
                return _connectionManager.BroadcastAsync(
                    ClientApiNotificationEnum.HubConnectionfailed,
                    null);
            }

            public Task OnDeviceDisconnectedAsync(RpcNotifyHubDisconnectedParams hub)
            {
                return _connectionManager.BroadcastAsync(
                    ClientApiNotificationEnum.HubDisconnected,
                    _jsonHelper.ToJObject(hub));
            }

            /// <summary>
            /// Raw hub bytes are Base64-encoded so they fit in a JSON string. For example, the
            /// bytes 0x01 0x02 become "AQI=".
            /// </summary>
            public Task OnMessageReceivedAsync(string hubId, byte[] message)
            {
                var hubMessage = new RpcNotifyHubDidReceiveMessageParams
                {
                    Id = hubId,
                    Message = Convert.ToBase64String(message),
                };

                return _connectionManager.BroadcastAsync(
                    ClientApiNotificationEnum.HubDidReceiveMessage,
                    _jsonHelper.ToJObject(hubMessage));
            }

            /// <summary>
            /// The discovered device is wrapped in a params object rather than serialized directly,
            /// so the client receives it under its Device member.
            /// </summary>
            public Task OnDeviceDiscoveredAsync(IDeviceFound device)
            {
                return _connectionManager.BroadcastAsync(
                    ClientApiNotificationEnum.HubDevicefound,
                    _jsonHelper.ToJObject(new RpcNotifyHubDeviceFoundParams
                    {
                        Device = device
                    }));
            }

            public Task OnScanningStoppedAsync(RpcNotifyHubScanningStoppedParams scanningstopped)
            {
                return _connectionManager.BroadcastAsync(
                    ClientApiNotificationEnum.HubScanningstopped,
                    _jsonHelper.ToJObject(scanningstopped));
            }

        }
    }
}
