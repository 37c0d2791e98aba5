/*
 * Reports whether the project folder is missing, needs migration, or is ready.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    public enum ProjectFolderStatusEnum {
        Missing,
        NeedsMigration,
        Ok,
    }
}
