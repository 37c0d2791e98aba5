namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The allowed orientation options
    /// </summary>
    public enum DeviceOrientationEnum {
        /// <summary>
        /// Any is first, so default(DeviceOrientationEnum) is Any.
        /// </summary>
        Any,
        LandscapeLeft,
        LandscapeRight,
        Portrait,
    }
}
