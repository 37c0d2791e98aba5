/*
 * Lists the notification methods the host can push to a client through SendNotificationAsync or
 * BroadcastAsync.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models {
    using Newtonsoft.Json;

    public enum ClientApiNotificationEnum {
        AudioLevelupdate,
        ConfigurationChanged,
        ContentCodestackrequest,
        ContentContentdeleted,
        ContentContentrestored,
        DeviceAppPermissionsChanged,
        GamepadConnected,
        GamepadDisconnected,
        GamepadSnapshot,
        HostKeyboardOverlay,
        HostLifecycleBackground,
        HostLifecycleDidBecomeActive,
        HostLifecycleForeground,
        HubConnected,
        HubConnecting,
        HubConnectionfailed,
        HubDevicefound,
        HubDidReceiveMessage,
        HubDisconnected,
        HubScanningstopped,
        MenuItemClicked,
        MenuNavigateHistory,
        ProjectsMoved,
        ProjectsOpennotification,
        /// <summary>
        /// Sent by the Python handler in answer to a paste trigger, carrying the clipboard text.
        /// </summary>
        PythonPaste,
        PythonPresskeyboardbutton,
    }
}
