namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// Names of special folders
    /// </summary>
    public enum Folder {
        /// <summary>
        /// Desktop is first and is therefore the default value.
        /// </summary>
        Desktop,
        Documents,
        Home,
        SandboxDocuments,
    }
}
