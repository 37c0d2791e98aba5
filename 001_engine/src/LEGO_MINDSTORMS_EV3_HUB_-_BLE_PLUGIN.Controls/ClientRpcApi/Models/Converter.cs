namespace Com.Lego.Flipper.Windows.ClientRpcApi.Models
{
    using System;
    using System.Globalization;
    using Newtonsoft.Json;
    using Converters = Newtonsoft.Json.Converters;
    
    internal static class Converter
    {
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

    internal class ClientApiRequestEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(ClientApiRequestEnum) || t == typeof(ClientApiRequestEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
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
            throw new Exception("Cannot unmarshal type ClientApiRequestEnum");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (ClientApiRequestEnum)untypedValue;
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
            throw new Exception("Cannot marshal type ClientApiRequestEnum");
        }

        public static readonly ClientApiRequestEnumConverter Singleton = new ClientApiRequestEnumConverter();
    }

    internal class BleCharacteristicWriteMethodEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(BleCharacteristicWriteMethodEnum) || t == typeof(BleCharacteristicWriteMethodEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "with_response":
                    return BleCharacteristicWriteMethodEnum.WithResponse;
                case "without_response":
                    return BleCharacteristicWriteMethodEnum.WithoutResponse;
            }
            throw new Exception("Cannot unmarshal type BleCharacteristicWriteMethodEnum");
        }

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
            throw new Exception("Cannot marshal type BleCharacteristicWriteMethodEnum");
        }

        public static readonly BleCharacteristicWriteMethodEnumConverter Singleton = new BleCharacteristicWriteMethodEnumConverter();
    }

    internal class HubConnectionTypeEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(HubConnectionTypeEnum) || t == typeof(HubConnectionTypeEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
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
            throw new Exception("Cannot unmarshal type HubConnectionTypeEnum");
        }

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
            throw new Exception("Cannot marshal type HubConnectionTypeEnum");
        }

        public static readonly HubConnectionTypeEnumConverter Singleton = new HubConnectionTypeEnumConverter();
    }

    internal class AppPermissionKindEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(AppPermissionKindEnum) || t == typeof(AppPermissionKindEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "camera":
                    return AppPermissionKindEnum.Camera;
                case "microphone":
                    return AppPermissionKindEnum.Microphone;
            }
            throw new Exception("Cannot unmarshal type AppPermissionKindEnum");
        }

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

        public static readonly AppPermissionKindEnumConverter Singleton = new AppPermissionKindEnumConverter();
    }

    internal class FolderConverter : JsonConverter
    {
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
                case "sandboxDocuments":
                    return Folder.SandboxDocuments;
            }
            throw new Exception("Cannot unmarshal type Folder");
        }

        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null)
            {
                serializer.Serialize(writer, null);
                return;
            }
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

        public static readonly FolderConverter Singleton = new FolderConverter();
    }

    internal class DeviceOrientationEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t == typeof(DeviceOrientationEnum) || t == typeof(DeviceOrientationEnum?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            switch (value)
            {
                case "any":
                    return DeviceOrientationEnum.Any;
                case "landscapeLeft":
                    return DeviceOrientationEnum.LandscapeLeft;
                case "landscapeRight":
                    return DeviceOrientationEnum.LandscapeRight;
                case "portrait":
                    return DeviceOrientationEnum.Portrait;
            }
            throw new Exception("Cannot unmarshal type DeviceOrientationEnum");
        }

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

        public static readonly DeviceOrientationEnumConverter Singleton = new DeviceOrientationEnumConverter();
    }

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
                case "ok":
                    return AutoConnectStatusEnum.Ok;
            }
            throw new Exception("Cannot unmarshal type AutoConnectStatusEnum");
        }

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

        public static readonly AutoConnectStatusEnumConverter Singleton = new AutoConnectStatusEnumConverter();
    }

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
                case "unknownKind":
                    return AppPermissionRequestStatusEnum.UnknownKind;
            }
            throw new Exception("Cannot unmarshal type AppPermissionRequestStatusEnum");
        }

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

        public static readonly AppPermissionRequestStatusEnumConverter Singleton = new AppPermissionRequestStatusEnumConverter();
    }
}
