/*
 * Relays classic Bluetooth device discoveries from a shared device watcher to scanner observers
 * while a scan is active. StartScan sets the scanning flag, optionally starts a background poll of
 * the Bluetooth radio, and registers with the watcher; StopScan clears the flag and unregisters.
 * When the radio goes from enabled to disabled during a scan, observers get OnScanFailed and a
 * dialog is shown.
 */
using System;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.UI;
using Com.Lego.Flipper.Windows.Util;

namespace Com.Lego.Flipper.Windows.Hub
{
    public class HubBluetoothScanner : IHubBusScanner, IBluetoothDeviceObserver
    {
        public class Options
        {
            public bool ShowBluetoothDisabledDialog { get; set; }
        }

        private readonly ILogger _logger;
        private readonly Options _options;
        private readonly IBluetoothDeviceWatcher _watcher;
        private bool _isScanning = false;
        /// <summary>
        /// Incremented by each CheckForBluetooth start so an older poll loop sees a newer
        /// generation and exits, leaving one loop per scan even after a quick stop and restart.
        /// </summary>
        private int _scanGeneration;

        private readonly IObserverableHelper<IHubBusScannerObserver> _observers;
        private readonly IHostHardwareEnumerator _hostHardwareEnumerator;
        private readonly IUIService _uiService;

        public HubBluetoothScanner(
            ILoggerFactory loggerFactory,
            IOptions<Options> options,
            IBluetoothDeviceWatcher watcher,
            IObserverableHelperFactory observerableHelperFactory,
            IHostHardwareEnumerator hostHardwareEnumerator,
            IUIService uiService)
        {
            _logger = loggerFactory.CreateLogger<HubBluetoothScanner>();
            _watcher = watcher;
            _options = options.Value;
            _observers = observerableHelperFactory.Create<HubBluetoothScanner, IHubBusScannerObserver>();
            _hostHardwareEnumerator = hostHardwareEnumerator;
            _uiService = uiService;
        }

        public HubConnectionTypeEnum ConnectionType => HubConnectionTypeEnum.BluetoothClassic;

        private async void CheckForBluetooth()
        {
            var generation = ++_scanGeneration;
            // Starting as true makes a radio already off at the first poll count as a transition,
            // so the failure is reported once right away.
            bool wasEnabled = true;

            // A workaround to let Bluetooth device watcher load first
            await Task.Delay(200);
            while (_isScanning && generation == _scanGeneration)
            {
                bool isEnabled = _hostHardwareEnumerator.HasEnabledBtRadio();

                // Reporting only on the enabled-to-disabled edge avoids repeating the notification
                // and dialog every 500 ms while the radio stays off.
                if (wasEnabled && !isEnabled)
                {
                    _observers.Notify(o => o.OnScanFailed(ConnectionType));
                    _uiService.ShowBluetoothMessageDialog();
                }

                wasEnabled = isEnabled;
                await Task.Delay(500);
            }
        }

        public void StartScan(RpcRequestHubStartScanParams parameters)
        {
            _isScanning = true;

            if (_options.ShowBluetoothDisabledDialog)
            {
                CheckForBluetooth();
            }

            _watcher.AddObserver(this);
        }

        public void StopScan()
        {
            _isScanning = false;

            _watcher.RemoveObserver(this);
        }

        public void AddObserver(IHubBusScannerObserver observer)
        {
            _observers.Add(observer);
        }

        public void OnDeviceDiscovered(IDeviceFound device)
        {
            // Discoveries delivered after StopScan are dropped.
            if (!_isScanning)
            {
                return;
            }

            _observers.Notify(o => o.OnDeviceDiscovered(device));
        }
    }
}
