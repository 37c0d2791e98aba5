namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The options for the parameters of the method
    /// DevicePermissionsRequest.
    /// </summary>
    /// <remarks>
    /// The method/notification characterizes the context in which the
    /// parameter or result value will be used in regards to volume,
    /// sequence, subscription, or filtering. For example, this method may be
    /// called once in rapid succession and the results may be cached (volume),
    /// intermediate results are not meaningful and supercede prior events and
    /// like requests cannot be run in parallel (sequence), some consumers may
    /// subscribe to this event while others do not (subscription), or the
    /// client may filter this event from other behavior (filtering).
    /// </remarks>
    public enum AppPermissionRequestStatusEnum {
        /// <summary>
        /// Already have the permission
        ///   |
    /// </summary>
    AlreadySet,
        /// <summary>
        /// Permission request initiated
        ///   |
    /// </summary>
    Initiated,
        /// <summary>
        /// Unknown permission kind
        /// </summary>
    UnknownKind,
    }
}
