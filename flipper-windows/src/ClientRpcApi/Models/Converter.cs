/*
 * Converts between the string values used in the client API's JSON messages and the program's C#
 * enums, in both directions. The static Converter.Settings object collects one shared instance of
 * each converter class, plus an ISO date converter, and is the single place where the converters
 * are registered. Newtonsoft.Json calls CanConvert on each registered converter to find the one
 * whose enum, or its nullable form, matches the member being read or written, then calls its
 * ReadJson or WriteJson. Each ReadJson reads the token as a string and looks it up in a fixed
 * table, and each WriteJson does the reverse lookup. Any string or value that is not in a table
 * raises an exception.
 */
namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;
    using System.Globalization;
    using Newtonsoft.Json;
    using Converters = Newtonsoft.Json.Converters;
    
    /// <summary>
    /// Holds the serializer settings that connect the converters below to Newtonsoft.Json. Code
    /// that passes these settings to JsonConvert or to a JsonSerializer gets the string forms of
    /// the enums; code that uses default settings would get Newtonsoft's own enum handling instead.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        /// One shared settings instance built once when the class is first used. Its Converters
        /// collection is an ordinary mutable list, so anything added to it later changes how every
        /// later call that uses these settings behaves.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
			MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
            Converters =
            {
                ClientApiRequestEnumConverter.Singleton,
                BleCharacteristicWriteMethodEnumConverter.Singleton,
                HubConnectionTypeEnumConverter.Singleton,
                AppPermissionKindEnumConverter.Singleton,
                FolderConverter.Singleton,
                DeviceOrientationEnumConverter.Singleton,
                AutoConnectStatusEnumConverter.Singleton,
                AppPermissionRequestStatusEnumConverter.Singleton,
                ClientApiNotificationEnumConverter.Singleton,
                DeviceTypeEnumConverter.Singleton,
                PlatformTypeEnumConverter.Singleton,
                ProjectFolderStatusEnumConverter.Singleton,
                MenuBarItemEnumConverter.Singleton,
                AppPermissionStatusEnumConverter.Singleton,
                SentryEnabledConverter.Singleton,
                ClientApiV1HttpPostRequestEnumConverter.Singleton,
                new Converters.IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }

    /// <summary>
    /// Maps request path strings such as "/hub/connect" to ClientApiRequestEnum members and back.
    /// ReadJson accepts 47 path strings, and WriteJson writes the same string for each member it
    /// handles, so a value read and then written comes out unchanged.
    /// </summary>
    internal class ClientApiRequestEnumConverter : JsonConverter
    {
        /// <summary>
        /// Covers both the plain enum and its nullable form, so a ClientApiRequestEnum? property
        /// uses this converter too, and ReadJson's null branch gives that property a null value.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(ClientApiRequestEnum) || t == typeof(ClientApiRequestEnum?);

        /// <summary>
        /// Deserializes one token. A JSON null returns null straight away. Any other token is read
        /// as a string and matched exactly, with case, against the cases below, and a string with
        /// no match throws.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            // This check comes before the string read so that a JSON null does not reach the
            // switch, where it would match no case and throw.
            if (reader.TokenType == JsonToken.Null) return null;
            // Uses the same serializer to read the current token as a string, which also moves the
            // reader past that token.
            var value = serializer.Deserialize<string>(reader);
            // Matching is ordinal and case-sensitive: "/hub/connect" gives HubConnect, while
            // "/Hub/Connect" or "/hub/connect/" falls through to the throw.
            switch (value)
            {
                case "/audio/checkrecordingpermission":
                    return ClientApiRequestEnum.AudioCheckrecordingpermission;
                case "/audio/startrecording":
                    return ClientApiRequestEnum.AudioStartrecording;
                case "/audio/startreportinglevels":
                    return ClientApiRequestEnum.AudioStartreportinglevels;
                case "/audio/stoprecording":
                    return ClientApiRequestEnum.AudioStoprecording;
                case "/audio/stopreportinglevels":
                    return ClientApiRequestEnum.AudioStopreportinglevels;
                case "/configuration/request":
                    return ClientApiRequestEnum.ConfigurationRequest;
                case "/content/cleantemp":
                    return ClientApiRequestEnum.ContentCleantemp;
                case "/content/codestackresponse":
                    return ClientApiRequestEnum.ContentCodestackresponse;
                case "/content/confirmdownloadresource":
                    return ClientApiRequestEnum.ContentConfirmdownloadresource;
                case "/content/deletecontent":
                    return ClientApiRequestEnum.ContentDeletecontent;
                case "/content/deleteresources":
                    return ClientApiRequestEnum.ContentDeleteresources;
                case "/content/openlink":
                    return ClientApiRequestEnum.ContentOpenlink;
                case "/content/writeresource":
                    return ClientApiRequestEnum.ContentWriteresource;
                case "/hub/autoconnect":
                    return ClientApiRequestEnum.HubAutoconnect;
                case "/hub/connect":
                    return ClientApiRequestEnum.HubConnect;
                case "/hub/connections":
                    return ClientApiRequestEnum.HubConnections;
                // The longer path "/hub/connections/validate" is its own entry. Only whole strings
                // are compared, so it never matches the "/hub/connections" case above it as a
                // prefix.
                case "/hub/connections/validate":
                    return ClientApiRequestEnum.HubConnectionsValidate;
                case "/hub/disconnect":
                    return ClientApiRequestEnum.HubDisconnect;
                case "/hub/send":
                    return ClientApiRequestEnum.HubSend;
                case "/hub/startscan":
                    return ClientApiRequestEnum.HubStartscan;
                case "/hub/stopscan":
                    return ClientApiRequestEnum.HubStopscan;
                case "/hub/updatingFirmware":
                    return ClientApiRequestEnum.HubUpdatingFirmware;
                case "/menu/disableInitialItems":
                    return ClientApiRequestEnum.MenuDisableInitialItems;
                case "/menu/enableInitialItems":
                    return ClientApiRequestEnum.MenuEnableInitialItems;
                case "/menu/hideProjectItems":
                    return ClientApiRequestEnum.MenuHideProjectItems;
                case "/menu/showProjectItems":
                    return ClientApiRequestEnum.MenuShowProjectItems;
                case "/misc/moveAppBack":
                    return ClientApiRequestEnum.MiscMoveAppBack;
                case "/misc/requestrating":
                    return ClientApiRequestEnum.MiscRequestrating;
                case "/ping":
                    return ClientApiRequestEnum.Ping;
                case "/projects/changeProjectFolder":
                    return ClientApiRequestEnum.ProjectsChangeProjectFolder;
                case "/projects/delete":
                    return ClientApiRequestEnum.ProjectsDelete;
                case "/projects/initialprojects":
                    return ClientApiRequestEnum.ProjectsInitialprojects;
                case "/projects/list":
                    return ClientApiRequestEnum.ProjectsList;
                case "/projects/move":
                    return ClientApiRequestEnum.ProjectsMove;
                case "/projects/saveAs":
                    return ClientApiRequestEnum.ProjectsSaveAs;
                case "/projects/share":
                    return ClientApiRequestEnum.ProjectsShare;
                case "/projects/showOpenDialog":
                    return ClientApiRequestEnum.ProjectsShowOpenDialog;
                case "/python/disablepythonkeyboard":
                    return ClientApiRequestEnum.PythonDisablepythonkeyboard;
                case "/python/enablepythonkeyboard":
                    return ClientApiRequestEnum.PythonEnablepythonkeyboard;
                case "/python/triggerpaste":
                    return ClientApiRequestEnum.PythonTriggerpaste;
                case "/settings/save":
                    return ClientApiRequestEnum.SettingsSave;
                // These last six paths have no leading slash, unlike the ones above, and they must
                // be sent exactly that way. For example, "/device/selectFolder" would not match
                // and would throw.
                case "device/appPermissionsGetStatus":
                    return ClientApiRequestEnum.DeviceAppPermissionsGetStatus;
                case "device/appPermissionsOpen":
                    return ClientApiRequestEnum.DeviceAppPermissionsOpen;
                case "device/appPermissionsRequest":
                    return ClientApiRequestEnum.DeviceAppPermissionsRequest;
                case "device/selectFolder":
                    return ClientApiRequestEnum.DeviceSelectFolder;
                case "device/setorientation":
                    return ClientApiRequestEnum.DeviceSetorientation;
                case "gamepad/subscribe":
                    return ClientApiRequestEnum.GamepadSubscribe;
            }
            // Reached for any string not listed above, including an empty string. It throws a
            // plain System.Exception, not a JsonSerializationException, so callers that catch only
            // Newtonsoft's exception types will not catch this one.
            throw new Exception("Cannot unmarshal type ClientApiRequestEnum");
        }

        /// <summary>
        /// Writes the path string for a ClientApiRequestEnum value. A null value is written as JSON
        /// null, and a member not listed in the switch throws rather than being written as a
        /// number.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            // The null check must come before the cast below, because unboxing null to an enum
            // type throws NullReferenceException.
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            // Unboxes the value. This works because CanConvert only lets ClientApiRequestEnum or
            // its nullable form reach this method, and a non-null nullable value is boxed as the
            // plain enum.
            var value = (ClientApiRequestEnum)untypedValue;
            // Each case writes the same string that ReadJson maps to that member. Adding a member
            // means adding it to both switches, or reading and writing will disagree.
            switch (value)
            {
                case ClientApiRequestEnum.AudioCheckrecordingpermission:
                    serializer.Serialize(writer, "/audio/checkrecordingpermission");
                    return;
                case ClientApiRequestEnum.AudioStartrecording:
                    serializer.Serialize(writer, "/audio/startrecording");
                    return;
                case ClientApiRequestEnum.AudioStartreportinglevels:
                    serializer.Serialize(writer, "/audio/startreportinglevels");
                    return;
                case ClientApiRequestEnum.AudioStoprecording:
                    serializer.Serialize(writer, "/audio/stoprecording");
                    return;
                case ClientApiRequestEnum.AudioStopreportinglevels:
                    serializer.Serialize(writer, "/audio/stopreportinglevels");
                    return;
                case ClientApiRequestEnum.ConfigurationRequest:
                    serializer.Serialize(writer, "/configuration/request");
                    return;
                case ClientApiRequestEnum.ContentCleantemp:
                    serializer.Serialize(writer, "/content/cleantemp");
                    return;
                case ClientApiRequestEnum.ContentCodestackresponse:
                    serializer.Serialize(writer, "/content/codestackresponse");
                    return;
                case ClientApiRequestEnum.ContentConfirmdownloadresource:
                    serializer.Serialize(writer, "/content/confirmdownloadresource");
                    return;
                case ClientApiRequestEnum.ContentDeletecontent:
                    serializer.Serialize(writer, "/content/deletecontent");
                    return;
                case ClientApiRequestEnum.ContentDeleteresources:
                    serializer.Serialize(writer, "/content/deleteresources");
                    return;
                case ClientApiRequestEnum.ContentOpenlink:
                    serializer.Serialize(writer, "/content/openlink");
                    return;
                case ClientApiRequestEnum.ContentWriteresource:
                    serializer.Serialize(writer, "/content/writeresource");
                    return;
                case ClientApiRequestEnum.HubAutoconnect:
                    serializer.Serialize(writer, "/hub/autoconnect");
                    return;
                case ClientApiRequestEnum.HubConnect:
                    serializer.Serialize(writer, "/hub/connect");
                    return;
                case ClientApiRequestEnum.HubConnections:
                    serializer.Serialize(writer, "/hub/connections");
                    return;
                case ClientApiRequestEnum.HubConnectionsValidate:
                    serializer.Serialize(writer, "/hub/connections/validate");
                    return;
                case ClientApiRequestEnum.HubDisconnect:
                    serializer.Serialize(writer, "/hub/disconnect");
                    return;
                case ClientApiRequestEnum.HubSend:
                    serializer.Serialize(writer, "/hub/send");
                    return;
                case ClientApiRequestEnum.HubStartscan:
                    serializer.Serialize(writer, "/hub/startscan");
                    return;
                case ClientApiRequestEnum.HubStopscan:
                    serializer.Serialize(writer, "/hub/stopscan");
                    return;
                case ClientApiRequestEnum.HubUpdatingFirmware:
                    serializer.Serialize(writer, "/hub/updatingFirmware");
                    return;
                case ClientApiRequestEnum.MenuDisableInitialItems:
                    serializer.Serialize(writer, "/menu/disableInitialItems");
                    return;
                case ClientApiRequestEnum.MenuEnableInitialItems:
                    serializer.Serialize(writer, "/menu/enableInitialItems");
                    return;
                case ClientApiRequestEnum.MenuHideProjectItems:
                    serializer.Serialize(writer, "/menu/hideProjectItems");
                    return;
                case ClientApiRequestEnum.MenuShowProjectItems:
                    serializer.Serialize(writer, "/menu/showProjectItems");
                    return;
                case ClientApiRequestEnum.MiscMoveAppBack:
                    serializer.Serialize(writer, "/misc/moveAppBack");
                    return;
                case ClientApiRequestEnum.MiscRequestrating:
                    serializer.Serialize(writer, "/misc/requestrating");
                    return;
                case ClientApiRequestEnum.Ping:
                    serializer.Serialize(writer, "/ping");
                    return;
                case ClientApiRequestEnum.ProjectsChangeProjectFolder:
                    serializer.Serialize(writer, "/projects/changeProjectFolder");
                    return;
                case ClientApiRequestEnum.ProjectsDelete:
                    serializer.Serialize(writer, "/projects/delete");
                    return;
                case ClientApiRequestEnum.ProjectsInitialprojects:
                    serializer.Serialize(writer, "/projects/initialprojects");
                    return;
                case ClientApiRequestEnum.ProjectsList:
                    serializer.Serialize(writer, "/projects/list");
                    return;
                case ClientApiRequestEnum.ProjectsMove:
                    serializer.Serialize(writer, "/projects/move");
                    return;
                case ClientApiRequestEnum.ProjectsSaveAs:
                    serializer.Serialize(writer, "/projects/saveAs");
                    return;
                case ClientApiRequestEnum.ProjectsShare:
                    serializer.Serialize(writer, "/projects/share");
                    return;
                case ClientApiRequestEnum.ProjectsShowOpenDialog:
                    serializer.Serialize(writer, "/projects/showOpenDialog");
                    return;
                case ClientApiRequestEnum.PythonDisablepythonkeyboard:
                    serializer.Serialize(writer, "/python/disablepythonkeyboard");
                    return;
                case ClientApiRequestEnum.PythonEnablepythonkeyboard:
                    serializer.Serialize(writer, "/python/enablepythonkeyboard");
                    return;
                case ClientApiRequestEnum.PythonTriggerpaste:
                    serializer.Serialize(writer, "/python/triggerpaste");
                    return;
                case ClientApiRequestEnum.SettingsSave:
                    serializer.Serialize(writer, "/settings/save");
                    return;
                case ClientApiRequestEnum.DeviceAppPermissionsGetStatus:
                    serializer.Serialize(writer, "device/appPermissionsGetStatus");
                    return;
                case ClientApiRequestEnum.DeviceAppPermissionsOpen:
                    serializer.Serialize(writer, "device/appPermissionsOpen");
                    return;
                case ClientApiRequestEnum.DeviceAppPermissionsRequest:
                    serializer.Serialize(writer, "device/appPermissionsRequest");
                    return;
                case ClientApiRequestEnum.DeviceSelectFolder:
                    serializer.Serialize(writer, "device/selectFolder");
                    return;
                case ClientApiRequestEnum.DeviceSetorientation:
                    serializer.Serialize(writer, "device/setorientation");
                    return;
                case ClientApiRequestEnum.GamepadSubscribe:
                    serializer.Serialize(writer, "gamepad/subscribe");
                    return;
            }
            // Reached when the value is a number cast to the enum that matches no case, or a
            // member that was not added to the switch above.
            throw new Exception("Cannot marshal type ClientApiRequestEnum");
        }

        /// <summary>
        /// The one instance listed in Converter.Settings. The class has no fields, so this single
        /// instance can serve every serializer that uses those settings.
        /// </summary>
        public static readonly ClientApiRequestEnumConverter Singleton = new ClientApiRequestEnumConverter();
    }

    /// <summary>
    /// Maps BleCharacteristicWriteMethodEnum to "with_response" and "without_response" and back.
    /// The JSON form uses lower case with underscores, which differs from the enum's member names.
    /// </summary>
    internal class BleCharacteristicWriteMethodEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(BleCharacteristicWriteMethodEnum) || t == typeof(BleCharacteristicWriteMethodEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                // Only these two exact strings are accepted. Forms such as "WithResponse" or
                // "with-response" throw below.
                case "with_response":
                    return BleCharacteristicWriteMethodEnum.WithResponse;
                case "without_response":
                    return BleCharacteristicWriteMethodEnum.WithoutResponse;
            }
            // An unrecognised write method fails the whole deserialization call instead of falling
            // back to a default member.
            throw new Exception("Cannot unmarshal type BleCharacteristicWriteMethodEnum");
        }

        /// <summary>
        /// Writes the underscore form of the value. For example, WithoutResponse is written as
        /// "without_response", and a null value is written as JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (BleCharacteristicWriteMethodEnum)untypedValue;
            switch (value)
            {
                case BleCharacteristicWriteMethodEnum.WithResponse:
                    serializer.Serialize(writer, "with_response");
                    return;
                case BleCharacteristicWriteMethodEnum.WithoutResponse:
                    serializer.Serialize(writer, "without_response");
                    return;
            }
            // Thrown for a value outside the two handled members, for example
            // (BleCharacteristicWriteMethodEnum)5.
            throw new Exception("Cannot marshal type BleCharacteristicWriteMethodEnum");
        }

        /// <summary>
        /// Shared instance registered in Converter.Settings.
        /// </summary>
        public static readonly BleCharacteristicWriteMethodEnumConverter Singleton = new BleCharacteristicWriteMethodEnumConverter();
    }

    /// <summary>
    /// Maps hub connection kinds to lower-case, hyphen-separated strings such as
    /// "bluetooth-lowenergy", and maps those strings back to members.
    /// </summary>
    internal class HubConnectionTypeEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(HubConnectionTypeEnum) || t == typeof(HubConnectionTypeEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                // The hyphenated forms must match exactly. "bluetooth-lowenergy" gives
                // BluetoothLowenergy, while "bluetooth-low-energy" would throw.
                case "bluetooth-classic":
                    return HubConnectionTypeEnum.BluetoothClassic;
                case "bluetooth-lowenergy":
                    return HubConnectionTypeEnum.BluetoothLowenergy;
                case "usb":
                    return HubConnectionTypeEnum.Usb;
                case "usb-hid":
                    return HubConnectionTypeEnum.UsbHid;
                case "virtual":
                    return HubConnectionTypeEnum.Virtual;
            }
            // Any connection type string outside these five throws, which stops the whole message
            // from deserializing.
            throw new Exception("Cannot unmarshal type HubConnectionTypeEnum");
        }

        /// <summary>
        /// Writes the hyphenated string for the value. UsbHid becomes "usb-hid", and a null value
        /// becomes JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (HubConnectionTypeEnum)untypedValue;
            switch (value)
            {
                case HubConnectionTypeEnum.BluetoothClassic:
                    serializer.Serialize(writer, "bluetooth-classic");
                    return;
                case HubConnectionTypeEnum.BluetoothLowenergy:
                    serializer.Serialize(writer, "bluetooth-lowenergy");
                    return;
                case HubConnectionTypeEnum.Usb:
                    serializer.Serialize(writer, "usb");
                    return;
                case HubConnectionTypeEnum.UsbHid:
                    serializer.Serialize(writer, "usb-hid");
                    return;
                case HubConnectionTypeEnum.Virtual:
                    serializer.Serialize(writer, "virtual");
                    return;
            }
            // Thrown for any HubConnectionTypeEnum value that has no case above.
            throw new Exception("Cannot marshal type HubConnectionTypeEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly HubConnectionTypeEnumConverter Singleton = new HubConnectionTypeEnumConverter();
    }

    /// <summary>
    /// Maps the permission kinds "camera" and "microphone" to AppPermissionKindEnum members and
    /// back.
    /// </summary>
    internal class AppPermissionKindEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(AppPermissionKindEnum) || t == typeof(AppPermissionKindEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            // Reads the kind as a string; a capitalised form such as "Camera" does not match.
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "camera":
                    return AppPermissionKindEnum.Camera;
                case "microphone":
                    return AppPermissionKindEnum.Microphone;
            }
            // An unknown permission kind throws here. AppPermissionRequestStatusEnum.UnknownKind
            // is a separate wire value and is not produced by this converter.
            throw new Exception("Cannot unmarshal type AppPermissionKindEnum");
        }

        /// <summary>
        /// Writes "camera" or "microphone"; a null value becomes JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (AppPermissionKindEnum)untypedValue;
            switch (value)
            {
                case AppPermissionKindEnum.Camera:
                    serializer.Serialize(writer, "camera");
                    return;
                case AppPermissionKindEnum.Microphone:
                    serializer.Serialize(writer, "microphone");
                    return;
            }
            throw new Exception("Cannot marshal type AppPermissionKindEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly AppPermissionKindEnumConverter Singleton = new AppPermissionKindEnumConverter();
    }

    /// <summary>
    /// Maps folder names such as "documents" to Folder members and back. "desktop" is also a
    /// DeviceTypeEnum string, and which enum it becomes depends only on the type of the property
    /// being filled.
    /// </summary>
    internal class FolderConverter : JsonConverter
    {
        /// <summary>
        /// Folder is matched together with its nullable form, so an optional folder field decodes a
        /// JSON null to null.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(Folder) || t == typeof(Folder?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "desktop":
                    return Folder.Desktop;
                case "documents":
                    return Folder.Documents;
                case "home":
                    return Folder.Home;
                // This is the only camel-case folder name; "sandboxdocuments" in lower case would
                // not match.
                case "sandboxDocuments":
                    return Folder.SandboxDocuments;
            }
            // Any folder name outside the four above throws.
            throw new Exception("Cannot unmarshal type Folder");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            // Unboxing is valid because only Folder or Folder? values reach this method, as
            // CanConvert allows.
            var value = (Folder)untypedValue;
            switch (value)
            {
                case Folder.Desktop:
                    serializer.Serialize(writer, "desktop");
                    return;
                case Folder.Documents:
                    serializer.Serialize(writer, "documents");
                    return;
                case Folder.Home:
                    serializer.Serialize(writer, "home");
                    return;
                case Folder.SandboxDocuments:
                    serializer.Serialize(writer, "sandboxDocuments");
                    return;
            }
            throw new Exception("Cannot marshal type Folder");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly FolderConverter Singleton = new FolderConverter();
    }

    /// <summary>
    /// Maps orientation strings such as "landscapeLeft" to DeviceOrientationEnum members and back.
    /// </summary>
    internal class DeviceOrientationEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(DeviceOrientationEnum) || t == typeof(DeviceOrientationEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                // "any" is an ordinary member here, mapped to DeviceOrientationEnum.Any, not a
                // wildcard. The camel-case strings below must match with exact case.
                case "any":
                    return DeviceOrientationEnum.Any;
                case "landscapeLeft":
                    return DeviceOrientationEnum.LandscapeLeft;
                case "landscapeRight":
                    return DeviceOrientationEnum.LandscapeRight;
                case "portrait":
                    return DeviceOrientationEnum.Portrait;
            }
            // Any other orientation string, including "landscape" with no side, throws.
            throw new Exception("Cannot unmarshal type DeviceOrientationEnum");
        }

        /// <summary>
        /// Writes the camel-case orientation string; for example, LandscapeRight is written as
        /// "landscapeRight".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (DeviceOrientationEnum)untypedValue;
            switch (value)
            {
                case DeviceOrientationEnum.Any:
                    serializer.Serialize(writer, "any");
                    return;
                case DeviceOrientationEnum.LandscapeLeft:
                    serializer.Serialize(writer, "landscapeLeft");
                    return;
                case DeviceOrientationEnum.LandscapeRight:
                    serializer.Serialize(writer, "landscapeRight");
                    return;
                case DeviceOrientationEnum.Portrait:
                    serializer.Serialize(writer, "portrait");
                    return;
            }
            throw new Exception("Cannot marshal type DeviceOrientationEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly DeviceOrientationEnumConverter Singleton = new DeviceOrientationEnumConverter();
    }

    /// <summary>
    /// Maps the auto-connect result strings "alreadyInProgress", "invalidArgs" and "ok" to
    /// AutoConnectStatusEnum members and back.
    /// </summary>
    internal class AutoConnectStatusEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(AutoConnectStatusEnum) || t == typeof(AutoConnectStatusEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "alreadyInProgress":
                    return AutoConnectStatusEnum.AlreadyInProgress;
                case "invalidArgs":
                    return AutoConnectStatusEnum.InvalidArgs;
                // "ok" is also accepted by ProjectFolderStatusEnumConverter. The declared property
                // type decides which enum's Ok member is produced.
                case "ok":
                    return AutoConnectStatusEnum.Ok;
            }
            // A result string not listed above throws instead of becoming a default status.
            throw new Exception("Cannot unmarshal type AutoConnectStatusEnum");
        }

        /// <summary>
        /// Writes the camel-case status string for the value, or JSON null for a null value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (AutoConnectStatusEnum)untypedValue;
            switch (value)
            {
                case AutoConnectStatusEnum.AlreadyInProgress:
                    serializer.Serialize(writer, "alreadyInProgress");
                    return;
                case AutoConnectStatusEnum.InvalidArgs:
                    serializer.Serialize(writer, "invalidArgs");
                    return;
                case AutoConnectStatusEnum.Ok:
                    serializer.Serialize(writer, "ok");
                    return;
            }
            throw new Exception("Cannot marshal type AutoConnectStatusEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly AutoConnectStatusEnumConverter Singleton = new AutoConnectStatusEnumConverter();
    }

    /// <summary>
    /// Maps the results of a permission request, "alreadySet", "initiated" and "unknownKind", to
    /// AppPermissionRequestStatusEnum members and back.
    /// </summary>
    internal class AppPermissionRequestStatusEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(AppPermissionRequestStatusEnum) || t == typeof(AppPermissionRequestStatusEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "alreadySet":
                    return AppPermissionRequestStatusEnum.AlreadySet;
                case "initiated":
                    return AppPermissionRequestStatusEnum.Initiated;
                // "unknownKind" is an accepted status and maps to a member; only strings missing
                // from this list reach the throw.
                case "unknownKind":
                    return AppPermissionRequestStatusEnum.UnknownKind;
            }
            // Any other request status string throws.
            throw new Exception("Cannot unmarshal type AppPermissionRequestStatusEnum");
        }

        /// <summary>
        /// Writes the camel-case request status; for example, AlreadySet becomes "alreadySet".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (AppPermissionRequestStatusEnum)untypedValue;
            switch (value)
            {
                case AppPermissionRequestStatusEnum.AlreadySet:
                    serializer.Serialize(writer, "alreadySet");
                    return;
                case AppPermissionRequestStatusEnum.Initiated:
                    serializer.Serialize(writer, "initiated");
                    return;
                case AppPermissionRequestStatusEnum.UnknownKind:
                    serializer.Serialize(writer, "unknownKind");
                    return;
            }
            throw new Exception("Cannot marshal type AppPermissionRequestStatusEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly AppPermissionRequestStatusEnumConverter Singleton = new AppPermissionRequestStatusEnumConverter();
    }

    /// <summary>
    /// Maps notification path strings such as "/hub/devicefound" to ClientApiNotificationEnum
    /// members and back. It works the same way as the request converter, with its own table of 26
    /// strings.
    /// </summary>
    internal class ClientApiNotificationEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(ClientApiNotificationEnum) || t == typeof(ClientApiNotificationEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            // A JSON null gives null here, so the switch only sees real strings.
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "/audio/levelupdate":
                    return ClientApiNotificationEnum.AudioLevelupdate;
                case "/configuration/changed":
                    return ClientApiNotificationEnum.ConfigurationChanged;
                case "/content/codestackrequest":
                    return ClientApiNotificationEnum.ContentCodestackrequest;
                case "/content/contentdeleted":
                    return ClientApiNotificationEnum.ContentContentdeleted;
                case "/content/contentrestored":
                    return ClientApiNotificationEnum.ContentContentrestored;
                // The device and gamepad notification strings have no leading slash, while the
                // others do. Each must be matched exactly as written here.
                case "device/appPermissionsChanged":
                    return ClientApiNotificationEnum.DeviceAppPermissionsChanged;
                case "gamepad/connected":
                    return ClientApiNotificationEnum.GamepadConnected;
                case "gamepad/disconnected":
                    return ClientApiNotificationEnum.GamepadDisconnected;
                case "gamepad/snapshot":
                    return ClientApiNotificationEnum.GamepadSnapshot;
                case "/host/keyboardOverlay":
                    return ClientApiNotificationEnum.HostKeyboardOverlay;
                // The lifecycle paths have three segments; "/host/lifecycle" on its own is not an
                // accepted value.
                case "/host/lifecycle/background":
                    return ClientApiNotificationEnum.HostLifecycleBackground;
                case "/host/lifecycle/didBecomeActive":
                    return ClientApiNotificationEnum.HostLifecycleDidBecomeActive;
                case "/host/lifecycle/foreground":
                    return ClientApiNotificationEnum.HostLifecycleForeground;
                case "/hub/connected":
                    return ClientApiNotificationEnum.HubConnected;
                case "/hub/connecting":
                    return ClientApiNotificationEnum.HubConnecting;
                case "/hub/connectionfailed":
                    return ClientApiNotificationEnum.HubConnectionfailed;
                case "/hub/devicefound":
                    return ClientApiNotificationEnum.HubDevicefound;
                case "/hub/didReceiveMessage":
                    return ClientApiNotificationEnum.HubDidReceiveMessage;
                case "/hub/disconnected":
                    return ClientApiNotificationEnum.HubDisconnected;
                case "/hub/scanningstopped":
                    return ClientApiNotificationEnum.HubScanningstopped;
                case "/menu/itemClicked":
                    return ClientApiNotificationEnum.MenuItemClicked;
                case "/menu/navigateHistory":
                    return ClientApiNotificationEnum.MenuNavigateHistory;
                case "/projects/moved":
                    return ClientApiNotificationEnum.ProjectsMoved;
                case "/projects/opennotification":
                    return ClientApiNotificationEnum.ProjectsOpennotification;
                case "/python/paste":
                    return ClientApiNotificationEnum.PythonPaste;
                case "/python/presskeyboardbutton":
                    return ClientApiNotificationEnum.PythonPresskeyboardbutton;
            }
            // Any notification path not in the table throws a plain System.Exception.
            throw new Exception("Cannot unmarshal type ClientApiNotificationEnum");
        }

        /// <summary>
        /// Writes the notification path for the value. The null check comes first, before the
        /// unboxing cast, which would throw on null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            // Valid because CanConvert only passes ClientApiNotificationEnum or its nullable form
            // to this method.
            var value = (ClientApiNotificationEnum)untypedValue;
            switch (value)
            {
                // Every case writes the exact string that ReadJson maps back to the same member.
                // For example, HubDidReceiveMessage is written as "/hub/didReceiveMessage".
                case ClientApiNotificationEnum.AudioLevelupdate:
                    serializer.Serialize(writer, "/audio/levelupdate");
                    return;
                case ClientApiNotificationEnum.ConfigurationChanged:
                    serializer.Serialize(writer, "/configuration/changed");
                    return;
                case ClientApiNotificationEnum.ContentCodestackrequest:
                    serializer.Serialize(writer, "/content/codestackrequest");
                    return;
                case ClientApiNotificationEnum.ContentContentdeleted:
                    serializer.Serialize(writer, "/content/contentdeleted");
                    return;
                case ClientApiNotificationEnum.ContentContentrestored:
                    serializer.Serialize(writer, "/content/contentrestored");
                    return;
                case ClientApiNotificationEnum.DeviceAppPermissionsChanged:
                    serializer.Serialize(writer, "device/appPermissionsChanged");
                    return;
                case ClientApiNotificationEnum.GamepadConnected:
                    serializer.Serialize(writer, "gamepad/connected");
                    return;
                case ClientApiNotificationEnum.GamepadDisconnected:
                    serializer.Serialize(writer, "gamepad/disconnected");
                    return;
                case ClientApiNotificationEnum.GamepadSnapshot:
                    serializer.Serialize(writer, "gamepad/snapshot");
                    return;
                case ClientApiNotificationEnum.HostKeyboardOverlay:
                    serializer.Serialize(writer, "/host/keyboardOverlay");
                    return;
                case ClientApiNotificationEnum.HostLifecycleBackground:
                    serializer.Serialize(writer, "/host/lifecycle/background");
                    return;
                case ClientApiNotificationEnum.HostLifecycleDidBecomeActive:
                    serializer.Serialize(writer, "/host/lifecycle/didBecomeActive");
                    return;
                case ClientApiNotificationEnum.HostLifecycleForeground:
                    serializer.Serialize(writer, "/host/lifecycle/foreground");
                    return;
                case ClientApiNotificationEnum.HubConnected:
                    serializer.Serialize(writer, "/hub/connected");
                    return;
                case ClientApiNotificationEnum.HubConnecting:
                    serializer.Serialize(writer, "/hub/connecting");
                    return;
                case ClientApiNotificationEnum.HubConnectionfailed:
                    serializer.Serialize(writer, "/hub/connectionfailed");
                    return;
                case ClientApiNotificationEnum.HubDevicefound:
                    serializer.Serialize(writer, "/hub/devicefound");
                    return;
                case ClientApiNotificationEnum.HubDidReceiveMessage:
                    serializer.Serialize(writer, "/hub/didReceiveMessage");
                    return;
                case ClientApiNotificationEnum.HubDisconnected:
                    serializer.Serialize(writer, "/hub/disconnected");
                    return;
                case ClientApiNotificationEnum.HubScanningstopped:
                    serializer.Serialize(writer, "/hub/scanningstopped");
                    return;
                case ClientApiNotificationEnum.MenuItemClicked:
                    serializer.Serialize(writer, "/menu/itemClicked");
                    return;
                case ClientApiNotificationEnum.MenuNavigateHistory:
                    serializer.Serialize(writer, "/menu/navigateHistory");
                    return;
                case ClientApiNotificationEnum.ProjectsMoved:
                    serializer.Serialize(writer, "/projects/moved");
                    return;
                case ClientApiNotificationEnum.ProjectsOpennotification:
                    serializer.Serialize(writer, "/projects/opennotification");
                    return;
                case ClientApiNotificationEnum.PythonPaste:
                    serializer.Serialize(writer, "/python/paste");
                    return;
                case ClientApiNotificationEnum.PythonPresskeyboardbutton:
                    serializer.Serialize(writer, "/python/presskeyboardbutton");
                    return;
            }
            // Thrown for a value that is not among the 26 handled members.
            throw new Exception("Cannot marshal type ClientApiNotificationEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly ClientApiNotificationEnumConverter Singleton = new ClientApiNotificationEnumConverter();
    }

    /// <summary>
    /// Maps device categories "desktop", "phone" and "tablet" to DeviceTypeEnum members and back.
    /// </summary>
    internal class DeviceTypeEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(DeviceTypeEnum) || t == typeof(DeviceTypeEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                // The same text as Folder.Desktop's string. A property declared as DeviceTypeEnum
                // picks this converter, so there is no ambiguity when reading.
                case "desktop":
                    return DeviceTypeEnum.Desktop;
                case "phone":
                    return DeviceTypeEnum.Phone;
                case "tablet":
                    return DeviceTypeEnum.Tablet;
            }
            // Any other device type string throws.
            throw new Exception("Cannot unmarshal type DeviceTypeEnum");
        }

        /// <summary>
        /// Writes the lower-case device type string, or JSON null for a null value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (DeviceTypeEnum)untypedValue;
            switch (value)
            {
                case DeviceTypeEnum.Desktop:
                    serializer.Serialize(writer, "desktop");
                    return;
                case DeviceTypeEnum.Phone:
                    serializer.Serialize(writer, "phone");
                    return;
                case DeviceTypeEnum.Tablet:
                    serializer.Serialize(writer, "tablet");
                    return;
            }
            throw new Exception("Cannot marshal type DeviceTypeEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly DeviceTypeEnumConverter Singleton = new DeviceTypeEnumConverter();
    }

    /// <summary>
    /// Maps platform identifiers such as "win10s" or "macosappstore" to PlatformTypeEnum members
    /// and back.
    /// </summary>
    internal class PlatformTypeEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(PlatformTypeEnum) || t == typeof(PlatformTypeEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "android":
                    return PlatformTypeEnum.Android;
                case "chrome":
                    return PlatformTypeEnum.Chrome;
                case "electron":
                    return PlatformTypeEnum.Electron;
                // An empty JSON string is accepted and maps to its own member, while a JSON null
                // is handled earlier and returns null, so the two stay distinct.
                case "":
                    return PlatformTypeEnum.Empty;
                case "ios":
                    return PlatformTypeEnum.Ios;
                case "macos":
                    return PlatformTypeEnum.Macos;
                case "macosappstore":
                    return PlatformTypeEnum.Macosappstore;
                case "web":
                    return PlatformTypeEnum.Web;
                // The suffix letter is part of the identifier: "win10i" and "win10s" map to
                // different members, and "win10" alone throws.
                case "win10i":
                    return PlatformTypeEnum.Win10I;
                case "win10s":
                    return PlatformTypeEnum.Win10S;
            }
            // Any platform string not in the table throws.
            throw new Exception("Cannot unmarshal type PlatformTypeEnum");
        }

        /// <summary>
        /// Writes the platform identifier for the value; Macosappstore is written as
        /// "macosappstore".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (PlatformTypeEnum)untypedValue;
            switch (value)
            {
                case PlatformTypeEnum.Android:
                    serializer.Serialize(writer, "android");
                    return;
                case PlatformTypeEnum.Chrome:
                    serializer.Serialize(writer, "chrome");
                    return;
                case PlatformTypeEnum.Electron:
                    serializer.Serialize(writer, "electron");
                    return;
                // Writing an empty string, rather than JSON null, lets this member read back as
                // Empty through the case above.
                case PlatformTypeEnum.Empty:
                    serializer.Serialize(writer, "");
                    return;
                case PlatformTypeEnum.Ios:
                    serializer.Serialize(writer, "ios");
                    return;
                case PlatformTypeEnum.Macos:
                    serializer.Serialize(writer, "macos");
                    return;
                case PlatformTypeEnum.Macosappstore:
                    serializer.Serialize(writer, "macosappstore");
                    return;
                case PlatformTypeEnum.Web:
                    serializer.Serialize(writer, "web");
                    return;
                case PlatformTypeEnum.Win10I:
                    serializer.Serialize(writer, "win10i");
                    return;
                case PlatformTypeEnum.Win10S:
                    serializer.Serialize(writer, "win10s");
                    return;
            }
            throw new Exception("Cannot marshal type PlatformTypeEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly PlatformTypeEnumConverter Singleton = new PlatformTypeEnumConverter();
    }

    /// <summary>
    /// Maps project folder states "missing", "needsMigration" and "ok" to ProjectFolderStatusEnum
    /// members and back.
    /// </summary>
    internal class ProjectFolderStatusEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(ProjectFolderStatusEnum) || t == typeof(ProjectFolderStatusEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "missing":
                    return ProjectFolderStatusEnum.Missing;
                case "needsMigration":
                    return ProjectFolderStatusEnum.NeedsMigration;
                // Shares its text with AutoConnectStatusEnum's "ok"; the declared property type
                // picks the converter.
                case "ok":
                    return ProjectFolderStatusEnum.Ok;
            }
            // Any other folder status string throws.
            throw new Exception("Cannot unmarshal type ProjectFolderStatusEnum");
        }

        /// <summary>
        /// Writes the status string; NeedsMigration becomes "needsMigration".
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (ProjectFolderStatusEnum)untypedValue;
            switch (value)
            {
                case ProjectFolderStatusEnum.Missing:
                    serializer.Serialize(writer, "missing");
                    return;
                case ProjectFolderStatusEnum.NeedsMigration:
                    serializer.Serialize(writer, "needsMigration");
                    return;
                case ProjectFolderStatusEnum.Ok:
                    serializer.Serialize(writer, "ok");
                    return;
            }
            throw new Exception("Cannot marshal type ProjectFolderStatusEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly ProjectFolderStatusEnumConverter Singleton = new ProjectFolderStatusEnumConverter();
    }

    /// <summary>
    /// Maps menu bar item names such as "checkForUpdate" or "saveAs" to MenuBarItemEnum members and
    /// back.
    /// </summary>
    internal class MenuBarItemEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(MenuBarItemEnum) || t == typeof(MenuBarItemEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                // Names are camel case and must match with exact case; "checkforupdate" throws.
                case "checkForUpdate":
                    return MenuBarItemEnum.CheckForUpdate;
                case "help":
                    return MenuBarItemEnum.Help;
                case "moveTo":
                    return MenuBarItemEnum.MoveTo;
                case "newProject":
                    return MenuBarItemEnum.NewProject;
                case "openProject":
                    return MenuBarItemEnum.OpenProject;
                case "saveAs":
                    return MenuBarItemEnum.SaveAs;
                case "settings":
                    return MenuBarItemEnum.Settings;
                case "share":
                    return MenuBarItemEnum.Share;
            }
            // Any menu item name not listed here throws.
            throw new Exception("Cannot unmarshal type MenuBarItemEnum");
        }

        /// <summary>
        /// Writes the camel-case item name for the value, or JSON null for a null value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (MenuBarItemEnum)untypedValue;
            switch (value)
            {
                case MenuBarItemEnum.CheckForUpdate:
                    serializer.Serialize(writer, "checkForUpdate");
                    return;
                case MenuBarItemEnum.Help:
                    serializer.Serialize(writer, "help");
                    return;
                case MenuBarItemEnum.MoveTo:
                    serializer.Serialize(writer, "moveTo");
                    return;
                case MenuBarItemEnum.NewProject:
                    serializer.Serialize(writer, "newProject");
                    return;
                case MenuBarItemEnum.OpenProject:
                    serializer.Serialize(writer, "openProject");
                    return;
                case MenuBarItemEnum.SaveAs:
                    serializer.Serialize(writer, "saveAs");
                    return;
                case MenuBarItemEnum.Settings:
                    serializer.Serialize(writer, "settings");
                    return;
                case MenuBarItemEnum.Share:
                    serializer.Serialize(writer, "share");
                    return;
            }
            throw new Exception("Cannot marshal type MenuBarItemEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly MenuBarItemEnumConverter Singleton = new MenuBarItemEnumConverter();
    }

    /// <summary>
    /// Maps permission states "denied", "granted", "unknown" and "unset" to AppPermissionStatusEnum
    /// members and back.
    /// </summary>
    internal class AppPermissionStatusEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(AppPermissionStatusEnum) || t == typeof(AppPermissionStatusEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "denied":
                    return AppPermissionStatusEnum.Denied;
                case "granted":
                    return AppPermissionStatusEnum.Granted;
                // "unknown" and "unset" are separate accepted strings, and each maps to its own
                // member.
                case "unknown":
                    return AppPermissionStatusEnum.Unknown;
                case "unset":
                    return AppPermissionStatusEnum.Unset;
            }
            // Any other permission status string throws.
            throw new Exception("Cannot unmarshal type AppPermissionStatusEnum");
        }

        /// <summary>
        /// Writes the lower-case permission status string for the value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (AppPermissionStatusEnum)untypedValue;
            switch (value)
            {
                case AppPermissionStatusEnum.Denied:
                    serializer.Serialize(writer, "denied");
                    return;
                case AppPermissionStatusEnum.Granted:
                    serializer.Serialize(writer, "granted");
                    return;
                case AppPermissionStatusEnum.Unknown:
                    serializer.Serialize(writer, "unknown");
                    return;
                case AppPermissionStatusEnum.Unset:
                    serializer.Serialize(writer, "unset");
                    return;
            }
            throw new Exception("Cannot marshal type AppPermissionStatusEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly AppPermissionStatusEnumConverter Singleton = new AppPermissionStatusEnumConverter();
    }

    /// <summary>
    /// Maps the strings "0" and "1" to SentryEnabled members and back. On the wire this flag is a
    /// JSON string, not a boolean.
    /// </summary>
    internal class SentryEnabledConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(SentryEnabled) || t == typeof(SentryEnabled?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                // Matching compares the string value. The member names The0 and The1 stand for the
                // digit strings "0" and "1", and any other text, such as "true", throws.
                case "0":
                    return SentryEnabled.The0;
                case "1":
                    return SentryEnabled.The1;
            }
            // Any value other than "0" or "1" throws.
            throw new Exception("Cannot unmarshal type SentryEnabled");
        }

        /// <summary>
        /// Writes the flag as the string "0" or "1", which ReadJson reads back to the same member.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (SentryEnabled)untypedValue;
            switch (value)
            {
                case SentryEnabled.The0:
                    // These values are written as quoted strings, for example "0", not as the
                    // number 0.
                    serializer.Serialize(writer, "0");
                    return;
                case SentryEnabled.The1:
                    serializer.Serialize(writer, "1");
                    return;
            }
            throw new Exception("Cannot marshal type SentryEnabled");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly SentryEnabledConverter Singleton = new SentryEnabledConverter();
    }

    /// <summary>
    /// Maps the single HTTP POST path "/v1/sentryEnabled" to
    /// ClientApiV1HttpPostRequestEnum.V1SentryEnabled and back.
    /// </summary>
    internal class ClientApiV1HttpPostRequestEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(ClientApiV1HttpPostRequestEnum) || t == typeof(ClientApiV1HttpPostRequestEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                // This is the only accepted string, so every other non-null path throws below.
                case "/v1/sentryEnabled":
                    return ClientApiV1HttpPostRequestEnum.V1SentryEnabled;
            }
            // A POST path not listed here throws a plain System.Exception.
            throw new Exception("Cannot unmarshal type ClientApiV1HttpPostRequestEnum");
        }

        /// <summary>
        /// Writes "/v1/sentryEnabled" for the one handled member, or JSON null for a null value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (ClientApiV1HttpPostRequestEnum)untypedValue;
            switch (value)
            {
                case ClientApiV1HttpPostRequestEnum.V1SentryEnabled:
                    serializer.Serialize(writer, "/v1/sentryEnabled");
                    return;
            }
            // Thrown for any value other than V1SentryEnabled.
            throw new Exception("Cannot marshal type ClientApiV1HttpPostRequestEnum");
        }

        /// <summary>
        /// Shared instance used by Converter.Settings.
        /// </summary>
        public static readonly ClientApiV1HttpPostRequestEnumConverter Singleton = new ClientApiV1HttpPostRequestEnumConverter();
    }
}
