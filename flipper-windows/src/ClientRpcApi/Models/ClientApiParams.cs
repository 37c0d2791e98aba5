/*
 * Declares the Newtonsoft.Json data shapes for an RPC channel. Two envelope classes map each RPC
 * method name, a JSON key such as "/hub/connect", to the params body of either a response or a
 * notification. The remaining classes are the typed bodies that those keys hold, nested as deep as
 * the payload goes. A method whose body has no fixed shape is typed as Dictionary<string, object>,
 * so any JSON object is accepted there. Every class has a static FromJson that deserializes a
 * whole JSON string into that class with the shared Converter.Settings, so a caller can parse a
 * full envelope or a single body alone.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    
    /// <summary>
/// RPC-based API
/// </summary>
public class IClientApiResponseParams
{
    /// <summary>
    /// Each JsonProperty string is an RPC method name, written out exactly as given when
    /// serializing; on reading, Newtonsoft.Json matches it exactly first and then falls back to a
    /// case-insensitive match. Any key missing from the JSON leaves its property null. Example:
    /// {"/audio/checkrecordingpermission":{"granted":true}} fills only this property, with Granted
    /// true, and every other property stays null.
    /// </summary>
    [JsonProperty("/audio/checkrecordingpermission")]
    public RpcResponseAudioCheckRecordingPermissionParams AudioCheckrecordingpermission { get; set; }

    /// <summary>
    /// A Dictionary&lt;string, object&gt; result accepts any JSON object. Newtonsoft.Json delivers
    /// nested objects and arrays inside it as JObject and JArray values, not typed classes, so each
    /// entry must be cast or converted before use.
    /// </summary>
    [JsonProperty("/audio/startrecording")]
    public Dictionary<string, object> AudioStartrecording { get; set; }

    [JsonProperty("/audio/startreportinglevels")]
    public Dictionary<string, object> AudioStartreportinglevels { get; set; }

    [JsonProperty("/audio/stoprecording")]
    public RpcResponseAudioStopRecordingParams AudioStoprecording { get; set; }

    [JsonProperty("/audio/stopreportinglevels")]
    public Dictionary<string, object> AudioStopreportinglevels { get; set; }

    [JsonProperty("/configuration/request")]
    public Dictionary<string, object> ConfigurationRequest { get; set; }

    [JsonProperty("/content/cleantemp")]
    public Dictionary<string, object> ContentCleantemp { get; set; }

    [JsonProperty("/content/codestackresponse")]
    public Dictionary<string, object> ContentCodestackresponse { get; set; }

    [JsonProperty("/content/confirmdownloadresource")]
    public Dictionary<string, object> ContentConfirmdownloadresource { get; set; }

    [JsonProperty("/content/deletecontent")]
    public Dictionary<string, object> ContentDeletecontent { get; set; }

    [JsonProperty("/content/deleteresources")]
    public Dictionary<string, object> ContentDeleteresources { get; set; }

    [JsonProperty("/content/openlink")]
    public Dictionary<string, object> ContentOpenlink { get; set; }

    [JsonProperty("/content/writeresource")]
    public Dictionary<string, object> ContentWriteresource { get; set; }

    /// <summary>
    /// This is one of the few response results with a fixed shape: a count and a status, read
    /// through RpcResponseHubAutoConnectParams.
    /// </summary>
    [JsonProperty("/hub/autoconnect")]
    public RpcResponseHubAutoConnectParams HubAutoconnect { get; set; }

    [JsonProperty("/hub/connect")]
    public Dictionary<string, object> HubConnect { get; set; }

    /// <summary>
    /// "/hub/connections" and "/hub/connections/validate" are separate keys. JSON keys are compared
    /// as whole strings, so the shared prefix links nothing, and each fills only its own property.
    /// </summary>
    [JsonProperty("/hub/connections")]
    public RpcResponseHubGetConnectionsParams HubConnections { get; set; }

    [JsonProperty("/hub/connections/validate")]
    public Dictionary<string, object> HubConnectionsValidate { get; set; }

    [JsonProperty("/hub/disconnect")]
    public Dictionary<string, object> HubDisconnect { get; set; }

    [JsonProperty("/hub/send")]
    public Dictionary<string, object> HubSend { get; set; }

    [JsonProperty("/hub/startscan")]
    public Dictionary<string, object> HubStartscan { get; set; }

    [JsonProperty("/hub/stopscan")]
    public Dictionary<string, object> HubStopscan { get; set; }

    [JsonProperty("/hub/updatingFirmware")]
    public Dictionary<string, object> HubUpdatingFirmware { get; set; }

    [JsonProperty("/menu/disableInitialItems")]
    public Dictionary<string, object> MenuDisableInitialItems { get; set; }

    [JsonProperty("/menu/enableInitialItems")]
    public Dictionary<string, object> MenuEnableInitialItems { get; set; }

    [JsonProperty("/menu/hideProjectItems")]
    public Dictionary<string, object> MenuHideProjectItems { get; set; }

    [JsonProperty("/menu/showProjectItems")]
    public Dictionary<string, object> MenuShowProjectItems { get; set; }

    [JsonProperty("/misc/moveAppBack")]
    public Dictionary<string, object> MiscMoveAppBack { get; set; }

    [JsonProperty("/misc/requestrating")]
    public Dictionary<string, object> MiscRequestrating { get; set; }

    [JsonProperty("/ping")]
    public Dictionary<string, object> Ping { get; set; }

    [JsonProperty("/projects/changeProjectFolder")]
    public Dictionary<string, object> ProjectsChangeProjectFolder { get; set; }

    [JsonProperty("/projects/delete")]
    public Dictionary<string, object> ProjectsDelete { get; set; }

    [JsonProperty("/projects/initialprojects")]
    public RpcResponseProjectsRequestInitialProjectsParams ProjectsInitialprojects { get; set; }

    [JsonProperty("/projects/list")]
    public RpcResponseProjectsRequestAllParams ProjectsList { get; set; }

    [JsonProperty("/projects/move")]
    public Dictionary<string, object> ProjectsMove { get; set; }

    [JsonProperty("/projects/saveAs")]
    public RpcResponseProjectsSaveAsParams ProjectsSaveAs { get; set; }

    [JsonProperty("/projects/share")]
    public Dictionary<string, object> ProjectsShare { get; set; }

    [JsonProperty("/projects/showOpenDialog")]
    public Dictionary<string, object> ProjectsShowOpenDialog { get; set; }

    [JsonProperty("/python/disablepythonkeyboard")]
    public Dictionary<string, object> PythonDisablepythonkeyboard { get; set; }

    [JsonProperty("/python/enablepythonkeyboard")]
    public Dictionary<string, object> PythonEnablepythonkeyboard { get; set; }

    [JsonProperty("/python/triggerpaste")]
    public Dictionary<string, object> PythonTriggerpaste { get; set; }

    [JsonProperty("/settings/save")]
    public Dictionary<string, object> SettingsSave { get; set; }

    /// <summary>
    /// The keys from here on have no leading slash. "/device/selectFolder" is a different string
    /// and would not fill DeviceSelectFolder, so a sender must use these names exactly as written.
    /// </summary>
    [JsonProperty("device/appPermissionsGetStatus")]
    public Dictionary<string, object> DeviceAppPermissionsGetStatus { get; set; }

    [JsonProperty("device/appPermissionsOpen")]
    public RpcResponseDeviceAppPermissionsOpenParams DeviceAppPermissionsOpen { get; set; }

    [JsonProperty("device/appPermissionsRequest")]
    public RpcResponseDeviceAppPermissionsRequestParams DeviceAppPermissionsRequest { get; set; }

    [JsonProperty("device/selectFolder")]
    public RpcResponseDeviceSelectFolderParams DeviceSelectFolder { get; set; }

    [JsonProperty("device/setorientation")]
    public Dictionary<string, object> DeviceSetorientation { get; set; }

    [JsonProperty("gamepad/subscribe")]
    public Dictionary<string, object> GamepadSubscribe { get; set; }

    /// <summary>
    /// Returns null when the text is the JSON literal null, not an envelope with null properties. A
    /// null string argument makes JsonConvert.DeserializeObject throw ArgumentNullException.
    /// </summary>
    public static IClientApiResponseParams FromJson(string json) => JsonConvert.DeserializeObject<IClientApiResponseParams>(json, Converter.Settings);
}

public class RpcResponseAudioCheckRecordingPermissionParams
{
    /// <summary>
    /// A missing "granted" key leaves the default false, which cannot be told apart from an
    /// explicit false.
    /// </summary>
    [JsonProperty("granted")]
    public bool Granted { get; set; }

    public static RpcResponseAudioCheckRecordingPermissionParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseAudioCheckRecordingPermissionParams>(json, Converter.Settings);
}

/// <summary>
/// Result of "/audio/stoprecording". Any path format or existence check is left to the code that
/// reads FilePath.
/// </summary>
public class RpcResponseAudioStopRecordingParams
{
    /// <summary>
    /// Path to the recorded audio file
    /// </summary>
    [JsonProperty("filePath")]
    public string FilePath { get; set; }

    public static RpcResponseAudioStopRecordingParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseAudioStopRecordingParams>(json, Converter.Settings);
}

public class RpcResponseDeviceAppPermissionsOpenParams
{
    /// <summary>
    /// This Status is a bool. The "status" key in RpcResponseDeviceAppPermissionsRequestParams and
    /// RpcResponseHubAutoConnectParams is an enum, so the same JSON key name is typed per class.
    /// </summary>
    [JsonProperty("status")]
    public bool Status { get; set; }

    public static RpcResponseDeviceAppPermissionsOpenParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseDeviceAppPermissionsOpenParams>(json, Converter.Settings);
}

public class RpcResponseDeviceAppPermissionsRequestParams
{
    /// <summary>
    /// How the JSON value becomes an AppPermissionRequestStatusEnum is decided by that enum type
    /// and by Converter.Settings, not by anything in this class.
    /// </summary>
    [JsonProperty("status")]
    public AppPermissionRequestStatusEnum Status { get; set; }

    public static RpcResponseDeviceAppPermissionsRequestParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseDeviceAppPermissionsRequestParams>(json, Converter.Settings);
}

public class RpcResponseDeviceSelectFolderParams
{
    /// <summary>
    /// Because of NullValueHandling.Ignore, an explicit null in the JSON is skipped and a null Path
    /// is left out when serializing. Path is null both when the key is absent and when it is null,
    /// so callers must check it before use.
    /// </summary>
    [JsonProperty("path", NullValueHandling = NullValueHandling.Ignore)]
    public IHostPath Path { get; set; }

    public static RpcResponseDeviceSelectFolderParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseDeviceSelectFolderParams>(json, Converter.Settings);
}

public class RpcResponseHubAutoConnectParams
{
    /// <summary>
    /// JSON numbers arrive as double, so a count of 3 reads as 3.0. Convert it explicitly before
    /// using it as an integer, for example as a loop bound.
    /// </summary>
    [JsonProperty("count")]
    public double Count { get; set; }

    [JsonProperty("status")]
    public AutoConnectStatusEnum Status { get; set; }

    public static RpcResponseHubAutoConnectParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseHubAutoConnectParams>(json, Converter.Settings);
}

public class RpcResponseHubGetConnectionsParams
{
    /// <summary>
    /// A missing "devices" key leaves Devices null, while an empty JSON array gives a zero-length
    /// array. Code that iterates it has to handle both cases.
    /// </summary>
    [JsonProperty("devices")]
    public IDeviceFound[] Devices { get; set; }

    public static RpcResponseHubGetConnectionsParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseHubGetConnectionsParams>(json, Converter.Settings);
}

public class RpcResponseProjectsRequestInitialProjectsParams
{
    /// <summary>
    /// As with Devices, a missing key gives null rather than an empty array. The ids are plain
    /// strings with no uniqueness check here.
    /// </summary>
    [JsonProperty("projectIds")]
    public string[] ProjectIds { get; set; }

    public static RpcResponseProjectsRequestInitialProjectsParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseProjectsRequestInitialProjectsParams>(json, Converter.Settings);
}

public class RpcResponseProjectsRequestAllParams
{
    [JsonProperty("projects")]
    public RpcProjectItem[] Projects { get; set; }

    public static RpcResponseProjectsRequestAllParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseProjectsRequestAllParams>(json, Converter.Settings);
}

public class RpcProjectItem
{
    /// <summary>
    /// Created and Lastsaved are non-nullable. If a key is missing, the property keeps
    /// default(DateTimeOffset), the minimum value at offset zero. How the JSON text is parsed into
    /// a date follows Converter.Settings.
    /// </summary>
    [JsonProperty("created")]
    public DateTimeOffset Created { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("lastsaved")]
    public DateTimeOffset Lastsaved { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    /// <summary>
    /// Size is a double like the other numeric fields, so whole-number sizes arrive as values such
    /// as 2048.0.
    /// </summary>
    [JsonProperty("size")]
    public double Size { get; set; }

    public static RpcProjectItem FromJson(string json) => JsonConvert.DeserializeObject<RpcProjectItem>(json, Converter.Settings);
}

public class RpcResponseProjectsSaveAsParams
{
    /// <summary>
    /// Uses the same null handling as Path at the select-folder result: FilePath is null when the
    /// key is absent or null, and it is omitted on output when null.
    /// </summary>
    [JsonProperty("filePath", NullValueHandling = NullValueHandling.Ignore)]
    public string FilePath { get; set; }

    public static RpcResponseProjectsSaveAsParams FromJson(string json) => JsonConvert.DeserializeObject<RpcResponseProjectsSaveAsParams>(json, Converter.Settings);
}
    
    /// <summary>
/// RPC-based API
/// </summary>
public class IClientApiNotificationParams
{
    /// <summary>
    /// Follows the same rules as the response envelope: one property per method-name key, and null
    /// for every key not present. "/content/codestackrequest" lives here while
    /// "/content/codestackresponse" lives in the response envelope, so parsing a message with the
    /// wrong envelope class leaves the matching property unset.
    /// </summary>
    [JsonProperty("/audio/levelupdate")]
    public RpcNotifyAudioLevelUpdateParams AudioLevelupdate { get; set; }

    [JsonProperty("/configuration/changed")]
    public RpcNotifyConfigurationChangedParams ConfigurationChanged { get; set; }

    [JsonProperty("/content/codestackrequest")]
    public RpcNotifyContentCodeStackRequestParams ContentCodestackrequest { get; set; }

    /// <summary>
    /// Deleted and restored content carry untyped bodies. Their entries come through as
    /// JToken-based values, so any field a consumer needs must be read by key.
    /// </summary>
    [JsonProperty("/content/contentdeleted")]
    public Dictionary<string, object> ContentContentdeleted { get; set; }

    [JsonProperty("/content/contentrestored")]
    public Dictionary<string, object> ContentContentrestored { get; set; }

    [JsonProperty("/hub/connected")]
    public RpcNotifyHubConnectedParams HubConnected { get; set; }

    [JsonProperty("/hub/connecting")]
    public Dictionary<string, object> HubConnecting { get; set; }

    [JsonProperty("/hub/connectionfailed")]
    public Dictionary<string, object> HubConnectionfailed { get; set; }

    [JsonProperty("/hub/didReceiveMessage")]
    public RpcNotifyHubDidReceiveMessageParams HubDidReceiveMessage { get; set; }

    /// <summary>
    /// Hub notifications mostly use typed bodies. Connecting and connectionfailed are the
    /// exceptions: they stay untyped dictionaries.
    /// </summary>
    [JsonProperty("/hub/disconnected")]
    public RpcNotifyHubDisconnectedParams HubDisconnected { get; set; }

    [JsonProperty("/hub/scanningstopped")]
    public RpcNotifyHubScanningStoppedParams HubScanningstopped { get; set; }

    [JsonProperty("/menu/itemClicked")]
    public RpcNotifyMenuItemClickedParams MenuItemClicked { get; set; }

    [JsonProperty("/menu/navigateHistory")]
    public RpcNotifyMenuNavigateHistoryParams MenuNavigateHistory { get; set; }

    [JsonProperty("/projects/moved")]
    public Dictionary<string, object> ProjectsMoved { get; set; }

    [JsonProperty("/projects/opennotification")]
    public RpcNotifyProjectsRequestOpenParams ProjectsOpennotification { get; set; }

    [JsonProperty("/python/paste")]
    public RpcNotifyPythonPasteParams PythonPaste { get; set; }

    [JsonProperty("/python/presskeyboardbutton")]
    public RpcNotifyPythonPressKeyboardButtonParams PythonPresskeyboardbutton { get; set; }

    /// <summary>
    /// This key and the gamepad and host keys below have no leading slash, and "hub/devicefound"
    /// differs from the slash-prefixed hub keys above. A sender must match each spelling exactly.
    /// </summary>
    [JsonProperty("device/appPermissionsChanged")]
    public RpcNotifyDeviceAppPermissionsChangedParams DeviceAppPermissionsChanged { get; set; }

    [JsonProperty("gamepad/connected")]
    public RpcNotifyGamepadConnectedParams GamepadConnected { get; set; }

    [JsonProperty("gamepad/disconnected")]
    public RpcNotifyGamepadDisconnectedParams GamepadDisconnected { get; set; }

    [JsonProperty("gamepad/snapshot")]
    public RpcNotifyGamepadSnapshotParams GamepadSnapshot { get; set; }

    [JsonProperty("host/keyboard/overlay")]
    public RpcNotifyHostKeyboardOverlayParams HostKeyboardOverlay { get; set; }

    /// <summary>
    /// The three host lifecycle notifications carry bodies of no fixed shape. A consumer may only
    /// need to know which of these properties is non-null.
    /// </summary>
    [JsonProperty("host/lifecycle/background")]
    public Dictionary<string, object> HostLifecycleBackground { get; set; }

    [JsonProperty("host/lifecycle/didBecomeActive")]
    public Dictionary<string, object> HostLifecycleDidBecomeActive { get; set; }

    [JsonProperty("host/lifecycle/foreground")]
    public Dictionary<string, object> HostLifecycleForeground { get; set; }

    [JsonProperty("hub/devicefound")]
    public RpcNotifyHubDeviceFoundParams HubDevicefound { get; set; }

    public static IClientApiNotificationParams FromJson(string json) => JsonConvert.DeserializeObject<IClientApiNotificationParams>(json, Converter.Settings);
}

/// <summary>
/// Duration and Level are non-nullable doubles, so a message missing either key gives 0 for it.
/// That looks the same as a zero-length, silent reading; only FreqData can be told apart as absent,
/// by being null.
/// </summary>
public class RpcNotifyAudioLevelUpdateParams
{
    /// <summary>
    /// Length, in seconds, between levels from the start of recording.
    /// </summary>
    [JsonProperty("duration")]
    public double Duration { get; set; }

    /// <summary>
    /// Relative amplitude of different bass, middle, and treble frequencies
    /// </summary>
    [JsonProperty("freqData", NullValueHandling = NullValueHandling.Ignore)]
    public double[] FreqData { get; set; }

    /// <summary>
    /// Sound level between 0 (silent) and 1 (maximum possible level that doesn't
    /// result in clipping).
    /// </summary>
    [JsonProperty("level")]
    public double Level { get; set; }

    public static RpcNotifyAudioLevelUpdateParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyAudioLevelUpdateParams>(json, Converter.Settings);
}

public class RpcNotifyConfigurationChangedParams
{
    /// <summary>
    /// Carries the full configuration snapshot nested inside the notification: host facts plus
    /// per-key user settings.
    /// </summary>
    [JsonProperty("configuration")]
    public IHostConfigAndUserSettings Configuration { get; set; }

    public static RpcNotifyConfigurationChangedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyConfigurationChangedParams>(json, Converter.Settings);
}

public class IHostConfigAndUserSettings
{
    [JsonProperty("host")]
    public IHostConfiguration Host { get; set; }

    /// <summary>
    /// Keys are arbitrary strings taken from the JSON object. Dictionary enumeration order is not
    /// guaranteed, so code should look entries up by key rather than rely on their position.
    /// </summary>
    [JsonProperty("userSettings")]
    public Dictionary<string, IUserSettings> UserSettings { get; set; }

    public static IHostConfigAndUserSettings FromJson(string json) => JsonConvert.DeserializeObject<IHostConfigAndUserSettings>(json, Converter.Settings);
}

/// <summary>
/// Host facts read from the "host" object. Fields marked NullValueHandling.Ignore may be absent.
/// The others are non-nullable or are strings that become null when missing.
/// </summary>
public class IHostConfiguration
{
    /// <summary>
    /// current language
    /// </summary>
    [JsonProperty("currentLanguage")]
    public string CurrentLanguage { get; set; }

    [JsonProperty("deviceModelDescription")]
    public string DeviceModelDescription { get; set; }

    [JsonProperty("deviceType")]
    public DeviceTypeEnum DeviceType { get; set; }

    /// <summary>
    /// A missing "hasUSB" key reads as false, like every other non-nullable bool here.
    /// </summary>
    [JsonProperty("hasUSB")]
    public bool HasUsb { get; set; }

    [JsonProperty("hostBuild", NullValueHandling = NullValueHandling.Ignore)]
    public string HostBuild { get; set; }

    [JsonProperty("hostVersion")]
    public string HostVersion { get; set; }

    /// <summary>
    /// Nullable with Ignore, so IsChina has three states: true, false, or null when the key is
    /// absent or null. Code that treats null as false is making its own choice.
    /// </summary>
    [JsonProperty("isChina", NullValueHandling = NullValueHandling.Ignore)]
    public bool? IsChina { get; set; }

    [JsonProperty("operatingSystemDescription")]
    public string OperatingSystemDescription { get; set; }

    /// <summary>
    /// Holds the OS version as three doubles. Example: {"major":14,"minor":2,"patch":1} gives 14.0,
    /// 2.0 and 1.0, which compare correctly as numbers field by field.
    /// </summary>
    [JsonProperty("operatingSystemVersion")]
    public OsVersion OperatingSystemVersion { get; set; }

    [JsonProperty("platform")]
    public PlatformTypeEnum Platform { get; set; }

    [JsonProperty("projectFolderPath", NullValueHandling = NullValueHandling.Ignore)]
    public string ProjectFolderPath { get; set; }

    /// <summary>
    /// ProjectFolderStatus is null when absent, unlike DeviceType and Platform above, which are
    /// non-nullable enums and keep their default member when missing.
    /// </summary>
    [JsonProperty("projectFolderStatus", NullValueHandling = NullValueHandling.Ignore)]
    public ProjectFolderStatusEnum? ProjectFolderStatus { get; set; }

    /// <summary>
    /// region
    /// </summary>
    [JsonProperty("region")]
    public string Region { get; set; }

    /// <summary>
    /// Like HasUsb, a missing key here is indistinguishable from false.
    /// </summary>
    [JsonProperty("supportsReleaseChannels")]
    public bool SupportsReleaseChannels { get; set; }

    public static IHostConfiguration FromJson(string json) => JsonConvert.DeserializeObject<IHostConfiguration>(json, Converter.Settings);
}

/// <summary>
/// None of these fields is nullable, so a missing "minor" or "patch" key reads as 0.
/// </summary>
public class OsVersion
{
    [JsonProperty("major")]
    public double Major { get; set; }

    [JsonProperty("minor")]
    public double Minor { get; set; }

    [JsonProperty("patch")]
    public double Patch { get; set; }

    public static OsVersion FromJson(string json) => JsonConvert.DeserializeObject<OsVersion>(json, Converter.Settings);
}

/// <summary>
/// Wraps a single request object. Codestack, Id and Language are all kept as raw strings, and
/// nothing here parses or validates the code stack text.
/// </summary>
public class RpcNotifyContentCodeStackRequestParams
{
    [JsonProperty("request")]
    public ICodeStackRequest Request { get; set; }

    public static RpcNotifyContentCodeStackRequestParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyContentCodeStackRequestParams>(json, Converter.Settings);
}

public class ICodeStackRequest
{
    [JsonProperty("codestack")]
    public string Codestack { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("language")]
    public string Language { get; set; }

    public static ICodeStackRequest FromJson(string json) => JsonConvert.DeserializeObject<ICodeStackRequest>(json, Converter.Settings);
}

public class RpcNotifyDeviceAppPermissionsChangedParams
{
    /// <summary>
    /// Holds the permissions in the order they were received. Nothing here merges or rejects two
    /// entries with the same Kind.
    /// </summary>
    [JsonProperty("permissions")]
    public AppPermission[] Permissions { get; set; }

    public static RpcNotifyDeviceAppPermissionsChangedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyDeviceAppPermissionsChangedParams>(json, Converter.Settings);
}

/// <summary>
/// Pairs a permission kind with its status. Both are enums whose JSON form is decided by the enum
/// types and Converter.Settings.
/// </summary>
public class AppPermission
{
    [JsonProperty("kind")]
    public AppPermissionKindEnum Kind { get; set; }

    [JsonProperty("status")]
    public AppPermissionStatusEnum Status { get; set; }

    public static AppPermission FromJson(string json) => JsonConvert.DeserializeObject<AppPermission>(json, Converter.Settings);
}

/// <summary>
/// The connected and disconnected bodies have the same shape, a single id string. Which event
/// happened is known only from the envelope key that held the body.
/// </summary>
public class RpcNotifyGamepadConnectedParams
{
    [JsonProperty("id")]
    public string Id { get; set; }

    public static RpcNotifyGamepadConnectedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyGamepadConnectedParams>(json, Converter.Settings);
}

public class RpcNotifyGamepadDisconnectedParams
{
    [JsonProperty("id")]
    public string Id { get; set; }

    public static RpcNotifyGamepadDisconnectedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyGamepadDisconnectedParams>(json, Converter.Settings);
}

/// <summary>
/// Wraps one gamepad state as IGamepad. Each snapshot notification carries one complete state
/// rather than a change to apply to an earlier one.
/// </summary>
public class RpcNotifyGamepadSnapshotParams
{
    [JsonProperty("snapshot")]
    public IGamepad Snapshot { get; set; }

    public static RpcNotifyGamepadSnapshotParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyGamepadSnapshotParams>(json, Converter.Settings);
}

/// <summary>
/// Axes and Buttons are independent arrays, and nothing here ties their lengths or indexes
/// together. Index and Timestamp are doubles, so convert Index explicitly before using it as an
/// array position.
/// </summary>
public class IGamepad
{
    [JsonProperty("axes")]
    public double[] Axes { get; set; }

    [JsonProperty("buttons")]
    public IGamepadButton[] Buttons { get; set; }

    [JsonProperty("connected")]
    public bool Connected { get; set; }

    [JsonProperty("hand")]
    public string Hand { get; set; }

    /// <summary>
    /// HapticActuators is a list of plain strings, not structured objects. A missing key leaves it
    /// null rather than empty.
    /// </summary>
    [JsonProperty("hapticActuators")]
    public string[] HapticActuators { get; set; }

    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("index")]
    public double Index { get; set; }

    [JsonProperty("mapping")]
    public string Mapping { get; set; }

    /// <summary>
    /// Pose is the only field here with NullValueHandling.Ignore. It is a plain string, and it is
    /// null when the JSON omits it or sends null.
    /// </summary>
    [JsonProperty("pose", NullValueHandling = NullValueHandling.Ignore)]
    public string Pose { get; set; }

    [JsonProperty("timestamp")]
    public double Timestamp { get; set; }

    public static IGamepad FromJson(string json) => JsonConvert.DeserializeObject<IGamepad>(json, Converter.Settings);
}

/// <summary>
/// Pressed and Value are read separately, and nothing here keeps them consistent. A consumer may
/// see Pressed true with any Value, including 0.
/// </summary>
public class IGamepadButton
{
    [JsonProperty("pressed")]
    public bool Pressed { get; set; }

    [JsonProperty("value")]
    public double Value { get; set; }

    public static IGamepadButton FromJson(string json) => JsonConvert.DeserializeObject<IGamepadButton>(json, Converter.Settings);
}
}
