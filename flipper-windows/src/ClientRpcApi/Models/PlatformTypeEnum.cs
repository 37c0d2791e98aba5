namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The type of host platform
    /// </summary>
    public enum PlatformTypeEnum {
        /// <summary>
        /// Android is value 0 and so the default, not Empty.
        /// </summary>
        Android,
        Chrome,
        Electron,
        Empty,
        Ios,
        Macos,
        Macosappstore,
        Web,
        Win10I,
        Win10S,
    }
}
