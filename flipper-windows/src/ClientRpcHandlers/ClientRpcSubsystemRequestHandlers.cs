/*
 * Four subsystem handlers each fill a Delegates table that maps request enum values to private
 * methods, and the dispatcher looks requests up in these tables. Most methods take element 0 of
 * the request's payload array and convert it to a typed parameter object. They then call a
 * settings, content, hub-connection or hub-scanner service and reply with a params object
 * converted to JSON. Any exception they don't catch themselves goes back to the caller. The
 * device-permission methods don't query anything: they answer with fixed values and broadcast a
 * fixed permissions notification to all connections.
 */
using System.Collections.Immutable;
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.Configuration;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Rpc;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.ClientRpcHandlers;

// Configuration-based RPC methods

// ConfigurationChanged
// ConfigurationRequest
// SettingsSave
internal class ClientRpcConfigurationRequestHandler : IClientRpcSubsystemRequestHandler
{
    private readonly ILogger _logger;
    private readonly IConfigurationService _configurationService;
    private readonly IJsonHelper _jsonHelper;
    private readonly ISettingsService _settingsService;
    /// <summary>
    /// The key set is exactly the set of requests this handler answers. Only the dispatcher reads
    /// it.
    /// </summary>
    public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

    public ClientRpcConfigurationRequestHandler(ILogger<ClientRpcConfigurationRequestHandler> logger,
        IConfigurationService configurationService,
        IJsonHelper jsonHelper,
        ISettingsService settingsService
        )
    {
        _logger = logger;
        _configurationService = configurationService;
        _jsonHelper = jsonHelper;
        _settingsService = settingsService;

        // Only two requests are registered. The configuration-changed message goes out as a
        // notification from ConfigurationRequest, not as a handled request.
        Delegates = new()
        {
            [ClientApiRequestEnum.ConfigurationRequest] = ConfigurationRequest,
            [ClientApiRequestEnum.SettingsSave] = SaveSettings,
        };
    }

    /// <summary>
    /// Sends the general configuration, wrapped under the single key "configuration", to this one
    /// connection only, not as a broadcast.
    /// </summary>
    private async Task SendConfigurationChangedNotification(IClientRpcConnection connection)
    {
        var config = _configurationService.GetGeneralConfiguration();

        var payload = new JObject();
        payload.Add("configuration", config);

        await connection.SendNotificationAsync(ClientApiNotificationEnum.ConfigurationChanged, payload);
    }

    /// <summary>
    /// The reply carries an empty params object; the actual configuration reaches the client only
    /// through the notification that follows.
    /// </summary>
    private async Task ConfigurationRequest(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // First, send the configuration request response
        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseConfigurationRequestParams()));

        // Then send the configuration changed notification
        await SendConfigurationChangedNotification(connection);
    }

    Dictionary<string, object?> UnpackSettingsPayload(JToken payload)
    {
        // Expects an array whose first element has a settings object. For example,
        // [{"settings":{"volume":{"value":3}}}] yields one entry keyed "volume" with 3. A
        // non-array payload, an empty array or a missing settings object throws.
        var settings = (payload as JArray)![0].SelectToken("$.settings") as JObject;

        // A setting whose value is not an object throws. One whose object lacks "value" maps to
        // null.
        return settings!.Properties().ToDictionary(p => p.Name, p => ((p.Value as JObject)!.Value<object>("value")));
    }

    private async Task SaveSettings(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // Parsing errors are not caught here, so they reach the dispatcher and come back as an
        // error reply.
        _settingsService.SetUserSettings(UnpackSettingsPayload(req.Payload!));

        // Send response
        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseSettingsSaveParams()));
    }
}

// Content-based

// ContentCleantemp
// ContentConfirmdownloadresource
// ContentDeleteresources
// ContentOpenlink
// ContentWriteresource
// ContentDeletecontent
internal class ClientRpcContentRequestHandler : IClientRpcSubsystemRequestHandler
{
    private readonly ILogger _logger;
    private readonly Content.IContentService _contentService;
    private readonly IJsonHelper _jsonHelper;
    public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

    public ClientRpcContentRequestHandler(ILogger<ClientRpcContentRequestHandler> logger,
        Content.IContentService contentService,
        IJsonHelper jsonHelper
        )
    {
        _logger = logger;
        _contentService = contentService;
        _jsonHelper = jsonHelper;

        // Both delete requests call _contentService.DeleteContent. The resources variant passes
        // the requested local paths, and the content variant passes none.
        Delegates = new()
        {
            [ClientApiRequestEnum.ContentCleantemp] = CleanTmp,
            [ClientApiRequestEnum.ContentConfirmdownloadresource] = ConfirmDownloadResource,
            [ClientApiRequestEnum.ContentDeleteresources] = DeleteResources,
            [ClientApiRequestEnum.ContentOpenlink] = OpenExternalLink,
            [ClientApiRequestEnum.ContentWriteresource] = WriteResource,
            [ClientApiRequestEnum.ContentDeletecontent] = DeleteContent
        };
    }

    private async Task DeleteResources(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // This first-array-element pattern throws if the payload is not an array or is empty. The
        // dispatcher turns that into an error reply.
        var request = _jsonHelper.JTokenToObject<RpcRequestContentDeleteResourcesParams>((req.Payload as JArray)![0])!;

        await _contentService.DeleteContent(request.LocalPaths);

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseContentDeleteResourcesParams()));
    }

    private async Task WriteResource(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var data = _jsonHelper.JTokenToObject<RpcRequestContentWriteResourceParams>((req.Payload as JArray)![0])!;

        await _contentService.WriteResource(data.LocalPath, data.Resource!);

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseContentWriteResourceParams()));
    }

    private async Task ConfirmDownloadResource(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // TmpId names the temporary download that the service should confirm. CleanTmp below uses
        // the same id to discard it instead.
        var data = _jsonHelper.JTokenToObject<RpcRequestContentConfirmDownloadResourceParams>((req.Payload as JArray)![0])!;

        await _contentService.ConfirmDownloadResource(data.TmpId);

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseContentConfirmDownloadResourceParams()));
    }

    private async Task CleanTmp(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var data = _jsonHelper.JTokenToObject<RpcRequestContentCleanTempParams>((req.Payload as JArray)![0])!;

        await _contentService.CleanTmp(data.TmpId);

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseContentCleanTempParams()));
    }

    private async Task OpenExternalLink(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var data = _jsonHelper.JTokenToObject<RpcRequestContentOpenExternalLinkParams>((req.Payload as JArray)![0])!;

        await _contentService.OpenExternalLink(data.Link);

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseContentOpenExternalLinkParams()));
    }

    private async Task DeleteContent(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // The notification goes to the requesting connection before the reply, so the client
        // learns of the deletion before its request completes.
        await _contentService.DeleteContent();

        await connection.SendNotificationAsync(ClientApiNotificationEnum.ContentContentdeleted, null);

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseContentDeleteContentParams()));
    }
}

// Device-based

// DeviceAppPermissionsGetStatus
// DeviceAppPermissionsRequest
// DeviceAppPermissionsOpen
// DeviceAppPermissionsChanged (notification)
internal class ClientRpcDeviceRequestHandler : IClientRpcSubsystemRequestHandler
{
    private readonly ClientRpc.IClientRpcConnectionManager _connectionManager;
    private readonly IJsonHelper _jsonHelper;
    public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

    public ClientRpcDeviceRequestHandler(ClientRpc.IClientRpcConnectionManager connectionManager,
        IJsonHelper jsonHelper
        )
    {
        // Filling Delegates before the fields is fine here: the methods read the fields only when
        // a request is invoked later.
        Delegates = new()
        {
            [ClientApiRequestEnum.DeviceAppPermissionsGetStatus] = GetStatus,
            [ClientApiRequestEnum.DeviceAppPermissionsRequest] = Request,
            [ClientApiRequestEnum.DeviceAppPermissionsOpen] = Open
        };
        _connectionManager = connectionManager;
        _jsonHelper = jsonHelper;
    }

    /// <summary>
    /// Always reports camera and microphone as Granted, without checking the system. It goes to
    /// every connection through the connection manager, not just to the requester.
    /// </summary>
    Task NotifyPermissionsChanged()
    {
            var prm = new RpcNotifyDeviceAppPermissionsChangedParams()
            {
                Permissions = new[] {
                new AppPermission() { Kind = AppPermissionKindEnum.Camera, Status = AppPermissionStatusEnum.Granted },
                new AppPermission() { Kind = AppPermissionKindEnum.Microphone, Status = AppPermissionStatusEnum.Granted }
            }
        };

        return _connectionManager.BroadcastAsync(ClientApiNotificationEnum.DeviceAppPermissionsChanged, _jsonHelper.ToJObject(prm)); // Do not wait for "permissionsChanged"
    }

    private async Task GetStatus(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // The reply carries a null result; the permission status reaches the client only through
        // the notification.
        await connection.SendResponseAsync(req, null);

        // The returned task is dropped, so this method completes once the broadcast has started.
        NotifyPermissionsChanged();
    }

    private async Task Request(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // Every permission request is answered with AlreadySet.
        var status = new RpcResponseDeviceAppPermissionsRequestParams()
        {
            Status = AppPermissionRequestStatusEnum.AlreadySet,
        };

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(status));

        NotifyPermissionsChanged();
    }

    private async Task Open(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        // Open always replies with Status false.
        var status = new RpcResponseDeviceAppPermissionsOpenParams()
        {
            Status = false,
        };

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(status));

        NotifyPermissionsChanged();
    }
}

// Hub-related

// HubConnect
// HubDisconnect
// HubSend
// HubConnections
// HubStartscan
// HubStopscan
internal class ClientRpcHubRequestHandler : IClientRpcSubsystemRequestHandler
{
    private readonly Hub.IHubConnectionService _hubConnectionService;
    private readonly Hub.IHubScannerService _hubScannerService;
    private readonly IJsonHelper _jsonHelper;
    public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

    public ClientRpcHubRequestHandler(Hub.IHubConnectionService hubConnectionService,
        Hub.IHubScannerService hubScannerService,
        IJsonHelper jsonHelper
        )
    {
        _hubConnectionService = hubConnectionService;
        _hubScannerService = hubScannerService;
        _jsonHelper = jsonHelper;

        Delegates = new Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate>()
        {
            [ClientApiRequestEnum.HubConnect] = Connect,
            [ClientApiRequestEnum.HubDisconnect] = Disconnect,
            [ClientApiRequestEnum.HubSend] = Send,
            [ClientApiRequestEnum.HubConnections] = Connections,
            [ClientApiRequestEnum.HubStartscan] = StartScan,
            [ClientApiRequestEnum.HubStopscan] = StopScan
        };
    }

    private async Task Connections(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var result = new RpcResponseHubGetConnectionsParams()
        {
            Devices = _hubConnectionService.ActiveConnections.Where(c => c != null).ToArray()
        };

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(result));
    }

    /// <summary>
    /// Turns any decoding exception into null, including a null input. For example, "AQID" decodes
    /// to the three bytes 1, 2, 3, while "abc" (length not a multiple of 4) gives null.
    /// </summary>
    private byte[]? DecodePayload(string base64string)
    {
        try
        {
            return Convert.FromBase64String(base64string);
        }
        catch
        {
            return null;
        }
    }

    private async Task Send(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var wrapper = _jsonHelper.JTokenToObject<RpcRequestHubSendParams>((req.Payload as JArray)![0])!;

        var payload = DecodePayload(wrapper.Message);

        // Bad base64 is reported here with the hub id and never reaches the dispatcher.
        if (payload == null)
        {
            await connection.SendErrorAsync(req, $"Hub send failed ({wrapper.Id}): invalid payload");
            return;
        }

        try
        {
            await _hubConnectionService.SendMessageToHubAsync(wrapper.Id, payload);
            // The result is the number of bytes sent: 3 for "AQID".
            await connection.SendResponseAsync(req, new JValue(payload.Length));
        }
        catch (Exception ex)
        {
            // For a HubSendFailedException with an inner exception, the client sees the inner
            // message; otherwise it sees the caught exception's own message. Because every
            // exception is caught here, hub send failures are not logged or sent to monitoring by
            // the dispatcher.
            string message = (ex is Hub.HubSendFailedException && ex.InnerException != null) ? ex.InnerException.Message : ex.Message;

            await connection.SendErrorAsync(req, $"Hub send failed ({wrapper.Id}): {message}");
        }
    }

    private async Task Disconnect(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var data = _jsonHelper.JTokenToObject<RpcRequestHubDisconnectParams>((req.Payload as JArray)![0])!;

        // Runs the disconnect on the thread pool and waits for it before replying.
        await Task.Run(() => _hubConnectionService.DisconnectFromHub(data.Id));

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseHubDisconnectParams()));
    }

    private async Task Connect(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var wrapper = _jsonHelper.JTokenToObject<RpcRequestHubConnectParams>((req.Payload as JArray)![0])!;

        // The whole parameter object goes to the service. Its boolean result picks between the
        // success string and a "Connection failed" error.
        if (await _hubConnectionService.ConnectToHubAsync(wrapper))
        {
            await connection.SendResponseAsync(req, new JValue("Successfully connected"));
        }
        else
        {
            await connection.SendErrorAsync(req, "Connection failed");
        }
    }

    private async Task StartScan(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var options = _jsonHelper.JTokenToObject<RpcRequestHubStartScanParams>((req.Payload as JArray)![0])!;

        // Type selects the bus to enable, and the full options object is passed along with it.
        await Task.Run(() => _hubScannerService.EnableBus(options.Type, options));

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseHubStartScanParams()));
    }

    private async Task StopScan(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        var options = _jsonHelper.JTokenToObject<RpcRequestHubStopScanParams>((req.Payload as JArray)![0])!;

        // Only Type is used to choose the bus to disable.
        await Task.Run(() => _hubScannerService.DisableBus(options.Type));

        await connection.SendResponseAsync(req, _jsonHelper.ToJObject(new RpcResponseHubStopScanParams()));
    }
}

// No other subsystems handlers yet
