namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The type of device
    /// </summary>
    public enum DeviceTypeEnum {
        /// <summary>
        /// Desktop is first, so default(DeviceTypeEnum) is Desktop.
        /// </summary>
        Desktop,
        Phone,
        Tablet,
    }
}
