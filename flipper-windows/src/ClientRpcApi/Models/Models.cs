/*
 * Defines the JSON shapes exchanged over a client RPC channel and a client HTTP API: notification
 * parameter objects, app configuration and version records, and one HTTP POST body. Each top-level
 * type has a static FromJson that hands the text to Newtonsoft's JsonConvert with the shared
 * Models.Converter.Settings, so any change to those settings changes how every type here is read.
 * Nested types such as Contentstack, Sentry and Web have no FromJson and are only filled in as
 * parts of their parent. Many Rpc*Params classes declare no properties: their FromJson returns a
 * plain string-keyed dictionary rather than an instance of the class.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Carries two heights as double. A JSON integer such as 300 reads as 300.0, and a missing key
    /// leaves the property at 0.
    /// </summary>
    public class RpcNotifyHostKeyboardOverlayParams
    {
        [JsonProperty("keyboardHeight")]
        public double KeyboardHeight { get; set; }

        [JsonProperty("webViewHeight")]
        public double WebViewHeight { get; set; }

        /// <summary>
        /// The JSON keys must match the JsonProperty names exactly. Keys not named by any property
        /// are not kept on the object.
        /// </summary>
        public static RpcNotifyHostKeyboardOverlayParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyHostKeyboardOverlayParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyHubConnectedParams
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Id stays null when the key is absent, because no default is set for it.
        /// </summary>
        public static RpcNotifyHubConnectedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyHubConnectedParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyHubDeviceFoundParams
    {
        /// <summary>
        /// How the device object is read depends on the IDeviceFound type and the shared converter
        /// settings. This class only maps the "device" key onto it.
        /// </summary>
        [JsonProperty("device")]
        public IDeviceFound Device { get; set; }

        public static RpcNotifyHubDeviceFoundParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyHubDeviceFoundParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyHubDidReceiveMessageParams
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Message is read as a plain string. If the message carries JSON, it has to be parsed
        /// again by the caller.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        public static RpcNotifyHubDidReceiveMessageParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyHubDidReceiveMessageParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyHubDisconnectedParams
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        public static RpcNotifyHubDisconnectedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyHubDisconnectedParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyHubScanningStoppedParams
    {
        /// <summary>
        /// The "type" value must map onto a HubConnectionTypeEnum member under the shared settings.
        /// Otherwise DeserializeObject throws instead of returning an object.
        /// </summary>
        [JsonProperty("type")]
        public HubConnectionTypeEnum Type { get; set; }

        public static RpcNotifyHubScanningStoppedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyHubScanningStoppedParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyMenuItemClickedParams
    {
        /// <summary>
        /// As with Type above, an "item" value with no matching MenuBarItemEnum member makes
        /// deserialization fail.
        /// </summary>
        [JsonProperty("item")]
        public MenuBarItemEnum Item { get; set; }

        public static RpcNotifyMenuItemClickedParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyMenuItemClickedParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyMenuNavigateHistoryParams
    {
        /// <summary>
        /// Delta is a double, so a value such as -1 reads as -1.0. Callers that step through
        /// history a whole number of times must round or truncate it themselves.
        /// </summary>
        [JsonProperty("delta")]
        public double Delta { get; set; }

        public static RpcNotifyMenuNavigateHistoryParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyMenuNavigateHistoryParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyProjectsRequestOpenParams
    {
        /// <summary>
        /// Ids stays null when "ids" is absent, not an empty array, so callers must check for both
        /// cases.
        /// </summary>
        [JsonProperty("ids")]
        public string[] Ids { get; set; }

        public static RpcNotifyProjectsRequestOpenParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyProjectsRequestOpenParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyPythonPasteParams
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// Text keeps whatever the JSON string holds, including line breaks and empty text.
        /// </summary>
        public static RpcNotifyPythonPasteParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyPythonPasteParams>(json, Models.Converter.Settings);
    }

    public class RpcNotifyPythonPressKeyboardButtonParams
    {
        [JsonProperty("button")]
        public string Button { get; set; }

        public static RpcNotifyPythonPressKeyboardButtonParams FromJson(string json) => JsonConvert.DeserializeObject<RpcNotifyPythonPressKeyboardButtonParams>(json, Models.Converter.Settings);
    }

    /// <summary>
    /// Despite the leading I, this is a concrete class that JsonConvert can construct. IAppConfig
    /// below is the larger, separate configuration record.
    /// </summary>
    public class IAppConfiguration
    {
        [JsonProperty("appId")]
        public string AppId { get; set; }

        [JsonProperty("debugUrl")]
        public string DebugUrl { get; set; }

        [JsonProperty("defaultLanguage")]
        public string DefaultLanguage { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore drops FullVersion from the output when it is null on
        /// serialization. When reading, a JSON null leaves the property unset.
        /// </summary>
        [JsonProperty("fullVersion", NullValueHandling = NullValueHandling.Ignore)]
        public string FullVersion { get; set; }

        /// <summary>
        /// The flag's type, SentryEnabled, comes from elsewhere. The shape it accepts depends on
        /// that type and the shared settings.
        /// </summary>
        [JsonProperty("sentryEnabled")]
        public SentryEnabled SentryEnabled { get; set; }

        [JsonProperty("webUrl")]
        public string WebUrl { get; set; }

        [JsonProperty("wsUrl")]
        public string WsUrl { get; set; }

        /// <summary>
        /// Returns null when the JSON text is the literal null. Malformed text throws from
        /// DeserializeObject.
        /// </summary>
        public static IAppConfiguration FromJson(string json) => JsonConvert.DeserializeObject<IAppConfiguration>(json, Models.Converter.Settings);
    }

    /// <summary>
    /// Aggregates per-platform sections (Ios, Macos, Windows) and nested service blocks under one
    /// record. Each section stays null when its key is missing from the JSON.
    /// </summary>
    public class IAppConfig
    {
        [JsonProperty("appId")]
        public string AppId { get; set; }

        [JsonProperty("appWindowBackground")]
        public string AppWindowBackground { get; set; }

        /// <summary>
        /// Language lists are arrays of strings with no ordering or uniqueness enforced here.
        /// Checks such as whether DefaultLanguage is among them happen outside this class, if at
        /// all.
        /// </summary>
        [JsonProperty("availableLanguages")]
        public string[] AvailableLanguages { get; set; }

        [JsonProperty("contentFolder")]
        public string ContentFolder { get; set; }

        [JsonProperty("contentstack")]
        public Contentstack Contentstack { get; set; }

        [JsonProperty("cutoutAreaBackground")]
        public string CutoutAreaBackground { get; set; }

        [JsonProperty("defaultLanguage")]
        public string DefaultLanguage { get; set; }

        /// <summary>
        /// The nullable bool separates three cases: absent or null stays null, while an explicit
        /// true or false stays as sent.
        /// </summary>
        [JsonProperty("deleteExistingContent", NullValueHandling = NullValueHandling.Ignore)]
        public bool? DeleteExistingContent { get; set; }

        /// <summary>
        /// One element per JSON array entry, in the order the entries appear in the array.
        /// </summary>
        [JsonProperty("fileAssociations")]
        public FileAssociationElement[] FileAssociations { get; set; }

        [JsonProperty("fullVersion")]
        public string FullVersion { get; set; }

        [JsonProperty("ios")]
        public IAppConfigIos Ios { get; set; }

        [JsonProperty("macos")]
        public IAppConfigMacos Macos { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("projectFolder")]
        public string ProjectFolder { get; set; }

        [JsonProperty("rtlLanguages")]
        public string[] RtlLanguages { get; set; }

        /// <summary>
        /// Ignored when null, like FullVersion, so a config without the section reads the same as
        /// one with "sentry": null.
        /// </summary>
        [JsonProperty("sentry", NullValueHandling = NullValueHandling.Ignore)]
        public Sentry Sentry { get; set; }

        [JsonProperty("shortName")]
        public string ShortName { get; set; }

        [JsonProperty("userDataFolder")]
        public string UserDataFolder { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        /// <summary>
        /// Web and Ws have the same single double port. They are separate types only because they
        /// map to separate keys.
        /// </summary>
        [JsonProperty("web")]
        public Web Web { get; set; }

        [JsonProperty("windows")]
        public IAppConfigWindows Windows { get; set; }

        [JsonProperty("ws")]
        public Ws Ws { get; set; }

        public static IAppConfig FromJson(string json) => JsonConvert.DeserializeObject<IAppConfig>(json, Models.Converter.Settings);
    }

    /// <summary>
    /// Groups a storage block, a URL pair and a map of variants under the "contentstack" key of
    /// IAppConfig.
    /// </summary>
    public class Contentstack
    {
        [JsonProperty("aws")]
        public Aws Aws { get; set; }

        [JsonProperty("url")]
        public Url Url { get; set; }

        /// <summary>
        /// Keys are the JSON property names under "variants". The dictionary's default comparer
        /// makes lookups case-sensitive.
        /// </summary>
        [JsonProperty("variants")]
        public Dictionary<string, Variant> Variants { get; set; }
    }

    /// <summary>
    /// Holds the three strings read from the "aws" object. No value is checked or filled in here.
    /// </summary>
    public class Aws
    {
        [JsonProperty("accessKeyId")]
        public string AccessKeyId { get; set; }

        [JsonProperty("bucket")]
        public string Bucket { get; set; }

        [JsonProperty("secretAccessKey")]
        public string SecretAccessKey { get; set; }
    }

    /// <summary>
    /// Two alternative base strings, chosen by key "cn" or "global". Choosing between them happens
    /// outside this type.
    /// </summary>
    public class Url
    {
        [JsonProperty("cn")]
        public string Cn { get; set; }

        [JsonProperty("global")]
        public string Global { get; set; }
    }

    public class Variant
    {
        [JsonProperty("hasDocuments")]
        public bool HasDocuments { get; set; }

        /// <summary>
        /// UnitIds stays null when absent, and HasDocuments stays false.
        /// </summary>
        [JsonProperty("unitIds")]
        public string[] UnitIds { get; set; }
    }

    public class FileAssociationElement
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("ext")]
        public string Ext { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }
    }

    public class IAppConfigIos
    {
        [JsonProperty("fileAssociation")]
        public IosFileAssociation FileAssociation { get; set; }

        /// <summary>
        /// Each iOS display option is nullable and ignored when null, so an absent option reads
        /// back as null rather than false or empty.
        /// </summary>
        [JsonProperty("interfaceStyle", NullValueHandling = NullValueHandling.Ignore)]
        public string InterfaceStyle { get; set; }

        [JsonProperty("respectSafeArea", NullValueHandling = NullValueHandling.Ignore)]
        public bool? RespectSafeArea { get; set; }

        [JsonProperty("statusBarHidden", NullValueHandling = NullValueHandling.Ignore)]
        public bool? StatusBarHidden { get; set; }

        [JsonProperty("statusBarStyle", NullValueHandling = NullValueHandling.Ignore)]
        public string StatusBarStyle { get; set; }
    }

    public class IosFileAssociation
    {
        [JsonProperty("ext")]
        public string Ext { get; set; }
    }

    /// <summary>
    /// Unlike the iOS section, both macOS fields are plain and always included when serialized,
    /// even when null.
    /// </summary>
    public class IAppConfigMacos
    {
        [JsonProperty("fileAssociation")]
        public MacosFileAssociation FileAssociation { get; set; }

        [JsonProperty("userDataFolderPrefix")]
        public string UserDataFolderPrefix { get; set; }
    }

    public class MacosFileAssociation
    {
        [JsonProperty("ext")]
        public string Ext { get; set; }
    }

    /// <summary>
    /// Each platform has its own class with an identical single "dsn" string. This keeps the JSON
    /// keys separate without sharing a type.
    /// </summary>
    public class Sentry
    {
        [JsonProperty("android", NullValueHandling = NullValueHandling.Ignore)]
        public Android Android { get; set; }

        [JsonProperty("ios", NullValueHandling = NullValueHandling.Ignore)]
        public SentryIos Ios { get; set; }

        [JsonProperty("macos", NullValueHandling = NullValueHandling.Ignore)]
        public SentryMacos Macos { get; set; }

        [JsonProperty("windows", NullValueHandling = NullValueHandling.Ignore)]
        public SentryWindows Windows { get; set; }
    }

    public class Android
    {
        [JsonProperty("dsn")]
        public string Dsn { get; set; }
    }

    public class SentryIos
    {
        [JsonProperty("dsn")]
        public string Dsn { get; set; }
    }

    public class SentryMacos
    {
        [JsonProperty("dsn")]
        public string Dsn { get; set; }
    }

    public class SentryWindows
    {
        [JsonProperty("dsn")]
        public string Dsn { get; set; }
    }

    public class Web
    {
        /// <summary>
        /// The port is a double, so a whole port such as 8080 reads as 8080.0 and needs converting
        /// before use where an integer is expected.
        /// </summary>
        [JsonProperty("port")]
        public double Port { get; set; }
    }

    public class IAppConfigWindows
    {
        /// <summary>
        /// ContentBaseFolder is the only Windows-specific setting and is optional.
        /// </summary>
        [JsonProperty("contentBaseFolder", NullValueHandling = NullValueHandling.Ignore)]
        public string ContentBaseFolder { get; set; }
    }

    public class Ws
    {
        [JsonProperty("port")]
        public double Port { get; set; }
    }

    public class IAppVersion
    {
        [JsonProperty("clientrpc")]
        public string Clientrpc { get; set; }

        /// <summary>
        /// Maps a string key to a numeric version. A whole value such as 3 reads as 3.0.
        /// </summary>
        [JsonProperty("contentStackVersion")]
        public Dictionary<string, double> ContentStackVersion { get; set; }

        [JsonProperty("webbase")]
        public string Webbase { get; set; }

        [JsonProperty("webVersion")]
        public string WebVersion { get; set; }

        public static IAppVersion FromJson(string json) => JsonConvert.DeserializeObject<IAppVersion>(json, Models.Converter.Settings);
    }

    public class IClientApiHttpPostRequestBody
    {
        /// <summary>
        /// The JSON key is the literal text "/v1/sentryEnabled", slashes included. The body must be
        /// an object with that exact key for V1SentryEnabled to be filled.
        /// </summary>
        [JsonProperty("/v1/sentryEnabled")]
        public HttpPostSentryEnabledBodyV1 V1SentryEnabled { get; set; }

        public static IClientApiHttpPostRequestBody FromJson(string json) => JsonConvert.DeserializeObject<IClientApiHttpPostRequestBody>(json, Models.Converter.Settings);
    }

    public class HttpPostSentryEnabledBodyV1
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Also usable on its own when the JSON is just the inner {"enabled": ...} object. A
        /// missing key reads as false.
        /// </summary>
        public static HttpPostSentryEnabledBodyV1 FromJson(string json) => JsonConvert.DeserializeObject<HttpPostSentryEnabledBodyV1>(json, Models.Converter.Settings);
    }

    public class ClientApiRequest
    {
        /// <summary>
        /// Returns a ClientApiRequestEnum, not a ClientApiRequest, so the class only hosts the
        /// parser. The input must be JSON text whose value maps onto an enum member under the
        /// shared settings.
        /// </summary>
        public static ClientApiRequestEnum FromJson(string json) => JsonConvert.DeserializeObject<ClientApiRequestEnum>(json, Models.Converter.Settings);
    }

    public class RpcRequestHubGetConnectionsParams
    {
        /// <summary>
        /// With no declared properties, the result is a dictionary of the raw JSON object's keys.
        /// Under default Newtonsoft handling, nested objects and arrays come back as JToken values,
        /// not typed models.
        /// </summary>
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestHubConnectionsValidateParams
    {
        /// <summary>
        /// Same dictionary form as above. An empty JSON object gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestAudioStartRecordingParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestAudioStopRecordingParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestAudioStartReportingLevelsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestAudioStopReportingLevelsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestAudioCheckRecordingPermissionParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestConfigurationRequestParams
    {
        /// <summary>
        /// Reading configuration requests uses this untyped form. The typed IAppConfiguration and
        /// IAppConfig records are parsed separately through their own FromJson.
        /// </summary>
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestContentDeleteContentParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestDeviceAppPermissionsGetStatusParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestMenuShowProjectItemsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestMenuHideProjectItemsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestMenuEnableInitialItemsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestMenuDisableInitialItemsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestMiscPingParams
    {
        /// <summary>
        /// Ping parameters are read with the same untyped dictionary parser as every other
        /// property-less class here.
        /// </summary>
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestRequestRatingParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestMoveAppBackParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestProjectsRequestAllParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestProjectsRequestInitialProjectsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestProjectsShowOpenDialogParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestEnablePythonKeyboardParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestDisablePythonKeyboardParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcRequestPythonTriggerPasteParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseHubSendParams
    {
        /// <summary>
        /// The response parameter classes from here on follow the same pattern. Callers read their
        /// values by key and cast them, and a missing key throws KeyNotFoundException when accessed
        /// through the indexer.
        /// </summary>
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseHubStartScanParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseHubStopScanParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseHubConnectParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseHubDisconnectParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseHubFirmwareUpdatingParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseHubConnectionsValidateParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseAudioStartRecordingParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseAudioStartReportingLevelsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseAudioStopReportingLevelsParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseConfigurationRequestParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseContentWriteResourceParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseContentConfirmDownloadResourceParams
    {
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }

    public class RpcResponseContentDeleteResourcesParams
    {
        /// <summary>
        /// Returns null rather than an empty dictionary when the JSON text is the literal null, so
        /// callers must handle both.
        /// </summary>
        public static Dictionary<string, object> FromJson(string json) => JsonConvert.DeserializeObject<Dictionary<string, object>>(json, Models.Converter.Settings);
    }
}
