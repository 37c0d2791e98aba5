/*
 * Tracks whether any Bluetooth radio on the host is switched on, and tells registered observers
 * when that combined state flips. The constructor blocks on the radio query, subscribes to
 * StateChanged on each Bluetooth radio and records the starting state. Each radio event recomputes
 * the state under _sync and notifies only on a real transition, outside the lock. A new observer
 * gets the current state right away in AddObserver, so it need not poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Radios;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class DefaultHostHardwareEnumerator : IHostHardwareEnumerator, IHostHardwareObservable
    {
        /// <summary>
        /// Deferred LINQ query: each enumeration re-runs the Bluetooth filter over the radio list
        /// that was fetched once in the constructor.
        /// </summary>
        private readonly IEnumerable<Radio> _radios;

        private readonly ILogger _logger;

        private readonly IObserverableHelper<IHostHardwareObserver> _observers;

        private readonly object _sync = new object();

        private bool _currentBtEnabledState;

        public DefaultHostHardwareEnumerator(ILoggerFactory loggerFactory,
            IObserverableHelperFactory observerableHelperFactory)
        {
            _logger = loggerFactory.CreateLogger<DefaultHostHardwareEnumerator>();
            _observers = observerableHelperFactory.Create<IHostHardwareObservable, IHostHardwareObserver>();
            // Blocks the constructing thread until the radio list arrives; radios that appear
            // later are not in this list and so are not subscribed.
            _radios = Radio.GetRadiosAsync().GetAwaiter().GetResult().Where(r => r.Kind == RadioKind.Bluetooth);

            foreach (var radio in _radios)
            {
                radio.StateChanged += OnRadioStateChanged;
            }

            lock (_sync)
            {
                _currentBtEnabledState = HasEnabledBtRadio();
            }
        }

        public void AddObserver(IHostHardwareObserver observer)
        {
            // The observer is registered before the state is read. A transition racing with
            // registration therefore reaches it through Notify, through the direct call below, or
            // both.
            _observers.Add(observer);
            bool currentState;
            lock (_sync)
            {
                currentState = _currentBtEnabledState;
            }

            observer.OnBluetoothRadioStateChanged(currentState);
        }

        public void RemoveObserver(IHostHardwareObserver observer)
        {
            _observers.Remove(observer);
        }

        private void OnRadioStateChanged(Radio r, Object a)
        {
            var notify = false;
            bool state;
            lock (_sync)
            {
                state = HasEnabledBtRadio();
                // Events that do not flip the combined state are ignored; e.g. a second radio
                // turning on while one is already on leaves true unchanged and notifies no one.
                if (state != _currentBtEnabledState)
                {
                    _logger.LogInformation("BTC radio is" + (HasEnabledBtRadio() ? "" : " not") + " enabled");
                    _currentBtEnabledState = state;
                    notify = true;
                }
            }

            if (notify)
            {
                // Notify runs after the lock is released, so observer callbacks never execute
                // while _sync is held; state is the value captured inside the lock.
                _observers.Notify(o => { o.OnBluetoothRadioStateChanged(state); });
            }
        }

        public bool HasEnabledBtRadio()
        {
            return _radios.Any(radio => radio.State == RadioState.On);
        }

        public bool HasEnabledBleRadio()
        {
            try
            {
                // Blocks on the default adapter. BLE counts as available only when the adapter
                // reports Low Energy support and some Bluetooth radio is on.
                var defaultAdapter = global::Windows.Devices.Bluetooth.BluetoothAdapter.GetDefaultAsync().GetAwaiter().GetResult();
                return defaultAdapter.IsLowEnergySupported && HasEnabledBtRadio();
            }
            catch
            {
                // Any exception here, including one from a null default adapter, falls back to the
                // plain radio check.
                return HasEnabledBtRadio(); // fallback
            }
        }
    }
}
