namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    /// <summary>
    /// The items that can be clicked on the menu bar
    /// </summary>
    public enum MenuBarItemEnum {
        /// <summary>
        /// CheckForUpdate is value 0 and thus the default item.
        /// </summary>
        CheckForUpdate,
        Help,
        MoveTo,
        NewProject,
        OpenProject,
        SaveAs,
        Settings,
        Share,
    }
}
