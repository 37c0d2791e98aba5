/*
 * Describes the request parameters of the client RPC API as one JSON object whose keys are request
 * paths such as "/hub/connect" and whose values are each request's parameter object.
 * Newtonsoft.Json maps each key to one property through its JsonProperty name. Requests with
 * structured parameters use the RpcRequest...Params classes declared alongside, and the rest take
 * a loose string-to-object dictionary. The type is a schema of all request shapes rather than a
 * single request. A parsed instance has values only for the keys present in the JSON, and every
 * other property stays null.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    /// <summary>
    /// The parameters of the client API requests.
    /// </summary>
    public class IClientApiRequestParams
    {
        /// <summary>
        /// Parameterless or loosely shaped requests use Dictionary&lt;string, object&gt;, so any
        /// JSON object is accepted. Newtonsoft.Json stores nested objects and arrays as JToken
        /// values and scalars as boxed primitives, so a consumer must cast or convert each entry
        /// itself.
        /// </summary>
        [JsonProperty("/audio/checkrecordingpermission")]
        public Dictionary<string, object> AudioCheckrecordingpermission { get; set; }

        [JsonProperty("/audio/startrecording")]
        public Dictionary<string, object> AudioStartrecording { get; set; }

        [JsonProperty("/audio/startreportinglevels")]
        public Dictionary<string, object> AudioStartreportinglevels { get; set; }

        [JsonProperty("/audio/stoprecording")]
        public Dictionary<string, object> AudioStoprecording { get; set; }

        [JsonProperty("/audio/stopreportinglevels")]
        public Dictionary<string, object> AudioStopreportinglevels { get; set; }

        [JsonProperty("/configuration/request")]
        public Dictionary<string, object> ConfigurationRequest { get; set; }

        /// <summary>
        /// Typed entries such as this one bind the JSON value to a parameter class. A value of the
        /// wrong shape, such as a string where an object is expected, makes deserialization throw
        /// rather than being stored loosely.
        /// </summary>
        [JsonProperty("/content/cleantemp")]
        public RpcRequestContentCleanTempParams ContentCleantemp { get; set; }

        [JsonProperty("/content/codestackresponse")]
        public RpcRequestContentCodestackResponseParams ContentCodestackresponse { get; set; }

        [JsonProperty("/content/confirmdownloadresource")]
        public RpcRequestContentConfirmDownloadResourceParams ContentConfirmdownloadresource { get; set; }

        [JsonProperty("/content/deletecontent")]
        public Dictionary<string, object> ContentDeletecontent { get; set; }

        [JsonProperty("/content/deleteresources")]
        public RpcRequestContentDeleteResourcesParams ContentDeleteresources { get; set; }

        [JsonProperty("/content/openlink")]
        public RpcRequestContentOpenExternalLinkParams ContentOpenlink { get; set; }

        [JsonProperty("/content/writeresource")]
        public RpcRequestContentWriteResourceParams ContentWriteresource { get; set; }

        [JsonProperty("/hub/autoconnect")]
        public RpcRequestHubAutoConnectParams HubAutoconnect { get; set; }

        /// <summary>
        /// Connect and start-scan both reuse IbleService for their optional BLE service
        /// description, so changing that class changes both requests.
        /// </summary>
        [JsonProperty("/hub/connect")]
        public RpcRequestHubConnectParams HubConnect { get; set; }

        [JsonProperty("/hub/connections")]
        public Dictionary<string, object> HubConnections { get; set; }

        [JsonProperty("/hub/connections/validate")]
        public Dictionary<string, object> HubConnectionsValidate { get; set; }

        [JsonProperty("/hub/disconnect")]
        public RpcRequestHubDisconnectParams HubDisconnect { get; set; }

        [JsonProperty("/hub/send")]
        public RpcRequestHubSendParams HubSend { get; set; }

        [JsonProperty("/hub/startscan")]
        public RpcRequestHubStartScanParams HubStartscan { get; set; }

        [JsonProperty("/hub/stopscan")]
        public RpcRequestHubStopScanParams HubStopscan { get; set; }

        /// <summary>
        /// The JSON key is taken only from the JsonProperty string, not from the C# property name,
        /// so renaming the property leaves the wire format unchanged.
        /// </summary>
        [JsonProperty("/hub/updatingFirmware")]
        public RpcRequestHubFirmwareUpdatingParams HubUpdatingFirmware { get; set; }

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
        public RpcRequestProjectsChangeProjectFolderParams ProjectsChangeProjectFolder { get; set; }

        [JsonProperty("/projects/delete")]
        public RpcRequestProjectsDeleteParams ProjectsDelete { get; set; }

        [JsonProperty("/projects/initialprojects")]
        public Dictionary<string, object> ProjectsInitialprojects { get; set; }

        [JsonProperty("/projects/list")]
        public Dictionary<string, object> ProjectsList { get; set; }

        [JsonProperty("/projects/move")]
        public RpcRequestProjectsMoveParams ProjectsMove { get; set; }

        [JsonProperty("/projects/saveAs")]
        public RpcRequestProjectsSaveAsParams ProjectsSaveAs { get; set; }

        [JsonProperty("/projects/share")]
        public RpcRequestProjectsShareParams ProjectsShare { get; set; }

        [JsonProperty("/projects/showOpenDialog")]
        public Dictionary<string, object> ProjectsShowOpenDialog { get; set; }

        [JsonProperty("/python/disablepythonkeyboard")]
        public Dictionary<string, object> PythonDisablepythonkeyboard { get; set; }

        [JsonProperty("/python/enablepythonkeyboard")]
        public Dictionary<string, object> PythonEnablepythonkeyboard { get; set; }

        [JsonProperty("/python/triggerpaste")]
        public Dictionary<string, object> PythonTriggerpaste { get; set; }

        /// <summary>
        /// Settings are sent as a map from setting name to IUserSettings, so one request can save
        /// several settings.
        /// </summary>
        [JsonProperty("/settings/save")]
        public RpcRequestSettingsSaveParams SettingsSave { get; set; }

        [JsonProperty("device/appPermissionsGetStatus")]
        public Dictionary<string, object> DeviceAppPermissionsGetStatus { get; set; }

        /// <summary>
        /// The open and request permission calls carry the same single kind field but use separate
        /// classes, so each request's shape can change on its own.
        /// </summary>
        [JsonProperty("device/appPermissionsOpen")]
        public RpcRequestDeviceAppPermissionsOpenParams DeviceAppPermissionsOpen { get; set; }

        [JsonProperty("device/appPermissionsRequest")]
        public RpcRequestDeviceAppPermissionsRequestParams DeviceAppPermissionsRequest { get; set; }

        [JsonProperty("device/selectFolder")]
        public RpcRequestDeviceSelectFolderParams DeviceSelectFolder { get; set; }

        [JsonProperty("device/setorientation")]
        public RpcRequestDeviceSetOrientationParams DeviceSetorientation { get; set; }

        [JsonProperty("gamepad/subscribe")]
        public RpcRequestGamepadSubscribeParams GamepadSubscribe { get; set; }

        /// <summary>
        /// Parses JSON text with the shared Converter.Settings. The JSON literal null yields a null
        /// result, and malformed JSON makes the parser throw.
        /// </summary>
        public static IClientApiRequestParams FromJson(string json) => JsonConvert.DeserializeObject<IClientApiRequestParams>(json, Converter.Settings);
    }
}
