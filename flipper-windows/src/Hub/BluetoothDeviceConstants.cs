/*
 * Holds the Windows device-property keys that the watcher requests during enumeration, and turns
 * enumeration results into IDeviceFound records. CreateDevice builds a full record from a
 * DeviceInformation. CreateBtc builds a partial record that holds only signal strength, and only
 * when an update carries it. Overlay and OverlayBtc copy the newer values onto the existing object
 * in place and return it, so a stored instance keeps its identity while its fields change.
 */
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using System;
using Windows.Devices.Bluetooth.Advertisement;

namespace Com.Lego.Flipper.Windows.Hub
{
    static class BluetoothDeviceConstants
    {
        //
        // See https://docs.microsoft.com/en-us/uwp/api/windows.devices.enumeration.deviceinformation.properties
        //
        internal static string ItemNameDisplayKey { get { return "System.ItemNameDisplay"; } }
        internal static string SignalStrengthKey { get { return "System.Devices.Aep.SignalStrength"; } }
        internal static string DeviceAddressKey { get { return "System.Devices.Aep.DeviceAddress"; } }
        internal static string IsPairedKey { get { return "System.Devices.Aep.IsPaired"; } }
        internal static string IsPresentKey { get { return "System.Devices.Aep.IsPresent"; } }
        internal static string IsConnectedKey { get { return "System.Devices.Aep.IsConnected"; } }
        internal static string ProtocolIdKey { get { return "System.Devices.Aep.ProtocolId"; } }
    }

    class BluetoothDeviceHelper : IBluetoothDeviceHelper
    {
        /// <summary>
        /// Reads the address and signal strength through the property indexer with no presence
        /// check, unlike CreateBtc. The connection type is always set to BluetoothClassic.
        /// </summary>
        public IDeviceFound CreateDevice(global::Windows.Devices.Enumeration.DeviceInformation info)
        {
            return new IDeviceFound
            {
                Id = info.Properties[BluetoothDeviceConstants.DeviceAddressKey].ToString(),
                Name = info.Name,
                Type = HubConnectionTypeEnum.BluetoothClassic,
                Btc = new Btc
                {
                    Rssi = Convert.ToInt32(info.Properties[BluetoothDeviceConstants.SignalStrengthKey])
                }
            };
        }

        /// <summary>
        /// An update carries only the properties that changed, so Rssi stays null unless the update
        /// includes signal strength. OverlayBtc then keeps the previously stored value.
        /// </summary>
        public Btc CreateBtc(global::Windows.Devices.Enumeration.DeviceInformationUpdate update)
        {
            Btc btc = new Btc();

            if (update.Properties.ContainsKey(BluetoothDeviceConstants.SignalStrengthKey))
            {
                btc.Rssi = Convert.ToInt32(update.Properties[BluetoothDeviceConstants.SignalStrengthKey]);
            }

            return btc;

        }

        /// <summary>
        /// Mutates and returns existing rather than building a new record. Its Btc is merged field
        /// by field, so a null Rssi in the added record does not erase a known one.
        /// </summary>
        public IDeviceFound Overlay(IDeviceFound existing, IDeviceFound added)
        {
            existing.Id = added.Id;
            existing.Name = added.Name;

            OverlayBtc(existing, added.Btc);

            return existing;
        }

        public void OverlayBtc(IDeviceFound existing, Btc addedBtc)
        {
            // The Btc is created on demand, so a record that never had one can still take a signal
            // strength.
            if (existing.Btc == null)
            {
                existing.Btc = new Btc();
            }

            if (addedBtc.Rssi.HasValue)
            {
                existing.Btc.Rssi = addedBtc.Rssi;
            }

        }

    }
}
