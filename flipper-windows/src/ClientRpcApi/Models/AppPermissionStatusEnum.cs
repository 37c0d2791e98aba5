namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The status of the client app permission
    /// </summary>
    public enum AppPermissionStatusEnum {
        /// <summary>
        /// Denied is value 0, so a default status reads as Denied, not Unset.
        /// </summary>
        Denied,
        Granted,
        Unknown,
        Unset,
    }
}
