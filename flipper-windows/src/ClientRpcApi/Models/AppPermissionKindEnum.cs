namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The app permission options
    /// </summary>
    public enum AppPermissionKindEnum {
        /// <summary>
        /// Camera is first, so it is value 0 and the default kind.
        /// </summary>
        Camera,
        Microphone,
    }
}
