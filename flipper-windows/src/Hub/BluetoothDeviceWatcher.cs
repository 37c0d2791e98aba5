/*
 * Runs a Windows DeviceWatcher for Bluetooth Classic devices whose class of device is
 * Toy/ToyRobot. Devices that pass the configured filter are kept in a concurrent map, and
 * observers are told about every add and every signal-strength update. When an enumeration
 * completes the watcher is stopped, and the Stopped handler starts it again while an enabled
 * Bluetooth radio exists, so scanning cycles continuously. The class also observes the host radio:
 * turning a radio on restarts a watcher that Start has enabled, and turning it off clears the map.
 * Each new observer is immediately given every device currently held.
 */
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Concurrent;
using System.Linq;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Foundation;

namespace Com.Lego.Flipper.Windows.Hub
{
    public interface IBluetoothDeviceObserver
    {
        void OnDeviceDiscovered(IDeviceFound device);
    }

    public interface IBluetoothDeviceObservable
    {
        void AddObserver(IBluetoothDeviceObserver observer);
        void RemoveObserver(IBluetoothDeviceObserver observer);
    }

    public class BluetoothDeviceWatcher : IBluetoothDeviceWatcher, IDisposable, IBluetoothDeviceObservable, IHostHardwareObserver
    {
        public class Options
        {
            /// <summary>
            /// Invoked directly on every Added event and on every Updated event for a stored
            /// device, deciding whether the record is stored and reported.
            /// </summary>
            public Predicate<IDeviceFound> DeviceFilter { set; get; }
        }

        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        private readonly Options _options;
        private readonly IObserverableHelper<IBluetoothDeviceObserver> _observers;
        private readonly IHostHardwareEnumerator _hostHardwareEnumerator;
        /// <summary>
        /// Set by Start, so a radio turning on restarts scanning only after a client has asked for
        /// it.
        /// </summary>
        private bool _isStarted;

        //
        // See https://docs.microsoft.com/en-us/windows/uwp/devices-sensors/enumerate-devices-using-dis
        //
        private readonly DeviceWatcher _watcher;

        /// <summary>
        /// Keyed by DeviceInformation.Id, not by the device address placed in IDeviceFound.Id,
        /// because update and remove events identify devices by that id.
        /// </summary>
        private readonly ConcurrentDictionary<string, IDeviceFound> _seen;

        private readonly IBluetoothDeviceHelper _helper;

        public BluetoothDeviceWatcher(Microsoft.Extensions.Logging.ILoggerFactory loggerFactory, IOptions<Options> options, IObserverableHelperFactory observerableHelperFactory, IHostHardwareEnumerator hostHardwareEnumerator, IBluetoothDeviceHelper helper)
        {
            _logger = loggerFactory.CreateLogger<BluetoothDeviceWatcher>();
            _options = options.Value;
            _observers = observerableHelperFactory.Create<BluetoothDeviceWatcher, IBluetoothDeviceObserver>();
            _hostHardwareEnumerator = hostHardwareEnumerator;
            _isStarted = false;

            _seen = new ConcurrentDictionary<string, IDeviceFound>();

            _helper = helper;

            // Matches only devices reporting major class Toy and minor class ToyRobot, with no
            // service-class bits (0).
            var selector = BluetoothDevice.GetDeviceSelectorFromClassOfDevice(global::Windows.Devices.Bluetooth.BluetoothClassOfDevice.FromParts(global::Windows.Devices.Bluetooth.BluetoothMajorClass.Toy, global::Windows.Devices.Bluetooth.BluetoothMinorClass.ToyRobot, 0));

            // Requesting these properties makes them appear in each DeviceInformation and its
            // updates. CreateDevice reads the address and signal strength from them.
            _watcher = DeviceInformation.CreateWatcher(selector, new[]
            {
                BluetoothDeviceConstants.ItemNameDisplayKey, BluetoothDeviceConstants.IsPairedKey, BluetoothDeviceConstants.IsPresentKey, BluetoothDeviceConstants.IsConnectedKey,
                BluetoothDeviceConstants.DeviceAddressKey, BluetoothDeviceConstants.ProtocolIdKey, BluetoothDeviceConstants.SignalStrengthKey
            });

            //
            // Events used for asynchronous notification: DeviceWatcher events include Added, Updated, Removed, EnumerationCompleted and Stopped.
            //
            _watcher.Added += OnAdded;
            _watcher.Updated += OnUpdated;
            _watcher.EnumerationCompleted += OnEnumerationCompleted;
            _watcher.Stopped += OnStopped;

            _watcher.Removed += OnRemoved;

            // Registers for radio state changes; Dispose removes this registration.
            _hostHardwareEnumerator.AddObserver(this);
        }

        public void AddObserver(IBluetoothDeviceObserver observer)
        {
            _observers.Add(observer);

            // Replays a snapshot of the held devices to the newly added observer only; existing
            // observers are not notified again.
            _seen.Values.ToList().ForEach(((IDeviceFound device) =>
            {
                observer.OnDeviceDiscovered(device);
            }));
        }

        public void RemoveObserver(IBluetoothDeviceObserver observer)
        {
            _observers.Remove(observer);
        }

        public void Start()
        {
            _watcher.Start();
            _isStarted = true;
        }

        //
        // Events handler functions: Added, Updated, Removed, EnumCompleted and Stopped
        //
        private void OnAdded(DeviceWatcher deviceWatcher, DeviceInformation info)
        {
            // The record is built before filtering, so the filter can judge by name, address and
            // signal strength.
            var device = _helper.CreateDevice(info);

            if (_options.DeviceFilter(device))
            {
                // If the id is already stored, the stored record is updated in place instead.
                // Observers are notified with the freshly built record in both cases.
                _seen.AddOrUpdate(info.Id, device, (s, existing) => _helper.Overlay(existing, device));

                _observers.Notify(o => o.OnDeviceDiscovered(device));
            }

        }

        private void OnUpdated(DeviceWatcher deviceWatcher, DeviceInformationUpdate update)
        {
            IDeviceFound device;

            // Updates for ids that were never stored, either filtered out or already removed, are
            // ignored.
            if (_seen.TryGetValue(update.Id, out device))
            {
                if (_options.DeviceFilter(device))
                {
                    var btc = _helper.CreateBtc(update);

                    // The stored record is mutated directly. Because the dictionary holds that
                    // same reference, nothing has to be written back to _seen.
                    _helper.OverlayBtc(device, btc);

                    _observers.Notify(o => o.OnDeviceDiscovered(device));
                }
            }
        }

        private void OnRemoved(DeviceWatcher deviceWatcher, DeviceInformationUpdate update)
        {
            // Removal only forgets the device; observers are not notified.
            _seen.TryRemove(update.Id, out _);
        }

        private void OnEnumerationCompleted(DeviceWatcher deviceWatcher, object a)
        {
            // Stopping raises Stopped, whose handler restarts the watcher. This gives repeated
            // enumeration passes that refresh signal strengths.
            _watcher.Stop();
        }

        private void OnStopped(DeviceWatcher watcher, object a)
        {
            // With no enabled radio the watcher stays stopped until
            // OnBluetoothRadioStateChanged(true) starts it again.
            if (_hostHardwareEnumerator.HasEnabledBtRadio())
            {
                _watcher.Start();
            }
        }

        public void OnBluetoothRadioStateChanged(bool state)
        {
            if (state)
            {
                if (_isStarted)
                {
                    // Start is skipped when the watcher is already running, so an active scan is
                    // left alone.
                    if (_watcher.Status != DeviceWatcherStatus.Started)
                    {
                        _watcher.Start();
                    }
                }
            }
            else
            {
                // Dropping the devices keeps stale entries from being replayed to new observers;
                // current observers are not told.
                _seen.Clear();
            }
        }

        public void Dispose()
        {
            _hostHardwareEnumerator.RemoveObserver(this);
            // Unhooked first so the Stop below does not trigger OnStopped and restart the watcher.
            _watcher.Stopped -= OnStopped;
            if (_watcher.Status == DeviceWatcherStatus.Started)
            {
                _watcher.Stop();
            }
        }
    }
}
