namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The allowed connection types
    /// </summary>
    public enum HubConnectionTypeEnum {
        /// <summary>
        /// BluetoothClassic is value 0 and thus the default connection type.
        /// </summary>
        BluetoothClassic,
        BluetoothLowenergy,
        Usb,
        UsbHid,
        Virtual,
    }
}
