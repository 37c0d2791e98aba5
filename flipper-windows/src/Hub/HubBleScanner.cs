/*
 * Discovers Bluetooth LE devices with a Windows advertisement watcher and reports each received
 * advertisement to observers as an IDeviceFound record. StartScan sets the scanning flag,
 * optionally starts a loop that watches the Bluetooth radio, starts the fast scanner, narrows the
 * filter to a requested service UUID and starts the watcher. StopScan clears the flag and the
 * device cache and stops the watcher. While the flag is set, the Stopped handler restarts the
 * watcher, so a scan ends only through StopScan. Records are cached per Bluetooth address, so a
 * name lookup runs at most once per address per scan, while RSSI and manufacturer data are
 * refreshed on every advertisement.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Storage.Streams;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Com.Lego.Flipper.Windows.UI;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Com.Lego.Flipper.Windows.Hub
{
    public class HubBleScanner : IHubBusScanner
    {
        public HubConnectionTypeEnum ConnectionType => HubConnectionTypeEnum.BluetoothLowenergy;

        private BluetoothLEAdvertisementWatcher? _watcher;
        /// <summary>
        /// Keyed by the 64-bit Bluetooth address. StopScan clears it, so the next scan builds fresh
        /// records and names.
        /// </summary>
        private readonly ConcurrentDictionary<ulong, IDeviceFound> _seen = new();
        private bool _isScanning;
        /// <summary>
        /// Each CheckForBluetooth call increments this. A loop started by an earlier StartScan sees
        /// the mismatch at its next check and exits.
        /// </summary>
        private int _scanGeneration;

        private readonly Options _opts;
        
        private readonly IObserverableHelper<IHubBusScannerObserver> _observers;
        private readonly IFastBleScanner _fastBleScanner;
        private readonly IHostHardwareEnumerator _hostHardwareEnumerator;
        private readonly IUIService _uiService;

        public HubBleScanner(
            ILoggerFactory loggerFactory,
            IOptions<Options> opts,
            IObserverableHelperFactory observerableHelperFactory,
            IHostHardwareEnumerator hostHardwareEnumerator,
            IUIService uiService,
            IFastBleScanner fastBleScanner)
        {
            // Built once and reused across every scan.
            _watcher = CreateWatcher();
            _observers = observerableHelperFactory.Create<HubBleScanner, IHubBusScannerObserver>();
            _opts = opts.Value;
            _fastBleScanner = fastBleScanner;
            _hostHardwareEnumerator = hostHardwareEnumerator;
            _uiService = uiService;
        }

        private BluetoothLEAdvertisementWatcher CreateWatcher()
        {
            var watcher = new BluetoothLEAdvertisementWatcher
            {
                ScanningMode = BluetoothLEScanningMode.Active
            };

            // Advertisements count as in range at -75 dBm or stronger. A device counts as out of
            // range after staying below -76 dBm for 3000 ms.
            watcher.SignalStrengthFilter = new BluetoothSignalStrengthFilter
            {
                InRangeThresholdInDBm = -75,
                OutOfRangeThresholdInDBm = -76,
                OutOfRangeTimeout = TimeSpan.FromMilliseconds(3000),
                SamplingInterval = TimeSpan.FromMilliseconds(0)
            };

            // An empty advertisement filter matches all advertisements. StartScan may add a
            // service UUID to it.
            watcher.AdvertisementFilter = new BluetoothLEAdvertisementFilter
            {
                Advertisement = new BluetoothLEAdvertisement()
            };

            watcher.Received += async (s, e) =>
            {
                // Only the first advertisement from an address builds a record. Later ones reuse
                // the cached object.
                if (_seen.TryGetValue(e.BluetoothAddress, out var deviceFound) == false)
                {
                    deviceFound = new IDeviceFound
                    {
                        Id = e.BluetoothAddress.ToString(),
                        Name = e.Advertisement.LocalName,
                        Type = HubConnectionTypeEnum.BluetoothLowenergy,
                        Ble = new Ble { },
                    };

                    // When the advertisement carries no local name, the name is read from the
                    // device object. If that object is null, Name stays null.
                    if (string.IsNullOrEmpty(deviceFound.Name))
                    {
                        using var device = await BluetoothLEDevice.FromBluetoothAddressAsync(e.BluetoothAddress);
                        deviceFound.Name = device?.Name;
                    }

                    // TryAdd keeps the record that was stored first for an address.
                    _seen.TryAdd(e.BluetoothAddress, deviceFound);
                }

                if (deviceFound != null)
                {
                    // Turns each manufacturer section into a decimal company ID string mapped to a
                    // base64 payload. For example, CompanyId 919 becomes the key "919". DistinctBy
                    // keeps the first section per ID, so ToDictionary never sees a duplicate key.
                    var manufacturerData = e.Advertisement.ManufacturerData
                        .Select(d =>
                        {
                            byte[] bytes = new byte[d.Data.Length];
                            using (var reader = DataReader.FromBuffer(d.Data))
                            {
                                reader.ReadBytes(bytes);
                            }
                            return new { Key = d.CompanyId.ToString(), Value = Convert.ToBase64String(bytes) };
                        })
                        .DistinctBy(k => k.Key)
                        .ToDictionary(k => k.Key, v => v.Value);

                    // Written onto the shared cached object, so observers holding it see the
                    // latest values.
                    deviceFound.Ble.Rssi = e.RawSignalStrengthInDBm;
                    deviceFound.Ble.ManufacturerData = manufacturerData;
                    _observers.Notify(o => o.OnDeviceDiscovered(deviceFound));
                }
            };

            watcher.Stopped += (s, e) =>
            {
                if (_isScanning)
                {
                    try
                    {
                        // The "not ready" error is ignored. Any other exception propagates from
                        // the handler.
                        s.Start();
                    }
                    catch (Exception ex) when (ex.Message.Contains("The device is not ready for use."))
                    {
                    }
                }
            };

            return watcher;
        }

        /// <summary>
        /// Runs fire-and-forget. The first check comes after 200 ms, then one every 500 ms.
        /// </summary>
        private async void CheckForBluetooth()
        {
            var generation = ++_scanGeneration;
            var wasEnabled = true;
            await Task.Delay(200);
            while (_isScanning && generation == _scanGeneration)
            {
                var isEnabled = _hostHardwareEnumerator.HasEnabledBleRadio();
                
                // Only a change from enabled to disabled reports a failure, so a radio that stays
                // off raises one notification and one dialog. Because wasEnabled starts true, a
                // radio that is already off is reported at the first check.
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

            if(_opts.ShowBluetoothDisabledDialog)
            {
                CheckForBluetooth();
            }
            _fastBleScanner.StartScanner(0, 29, 29);

            // A given UUID replaces any earlier one. Without a UUID, the previous filter stays in
            // place. Guid.Parse throws on a malformed string.
            if (parameters.BleService?.ServiceUuid is not null)
            {
                _watcher.AdvertisementFilter.Advertisement.ServiceUuids.Clear();
                _watcher.AdvertisementFilter.Advertisement.ServiceUuids.Add(Guid.Parse(parameters.BleService.ServiceUuid));
            }

            // While the watcher is stopping, it is not started here. The Stopped handler restarts
            // it instead, because _isScanning is already set.
            if (_watcher.Status != BluetoothLEAdvertisementWatcherStatus.Started && _watcher.Status != BluetoothLEAdvertisementWatcherStatus.Stopping)
            {
                try
                {
                    _watcher.Start();
                }
                catch (Exception ex) when (ex.Message.Contains("The device is not ready for use."))
                {
                }
            }
        }

        public void StopScan()
        {
            _isScanning = false;
            _seen.Clear();

            // The watcher is stopped only when it is in the Started state.
            if (_watcher?.Status == BluetoothLEAdvertisementWatcherStatus.Started)
                _watcher.Stop();
        }

        public void AddObserver(IHubBusScannerObserver observer)
        {
            _observers.Add(observer);
        }

        public class Options
        {
            public bool ShowBluetoothDisabledDialog { get; set; }
        }
    }
}
