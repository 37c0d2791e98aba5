namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The options for the parameters of the method HubSend.
    /// </summary>
    public enum BleCharacteristicWriteMethodEnum {
        /// <summary>
        /// Write with Response
        /// </summary>
        WithResponse,
        /// <summary>
        /// Write without Response
        /// </summary>
        WithoutResponse,
    }
}
