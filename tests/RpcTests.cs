/*
 * Covers the RPC layer from both ends. Against a started host it checks the configuration reply,
 * settings that persist and change menu texts, error answers for unserved or failing methods, and
 * permission broadcasts. Without a host it checks how the packet serializers map the web app's
 * method paths to method names and back. It also checks how they unwrap params.values and what
 * they write for responses and errors.
 */
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.I18n;
using Com.Lego.Flipper.Windows.Rpc;
using Com.Lego.Flipper.Windows.UI;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Tests;

public class RpcTests
{
    [Fact]
    public async Task ConfigurationRequestAnswersThenSendsHostAndUserSettings()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();

        var response = await web.RequestAsync("/configuration/request");
        var changed = await web.NotificationAsync("/configuration/changed");

        Assert.NotNull(response["result"]);
        var configuration = changed["params"]!["configuration"]!;
        var hostInfo = configuration["host"]!;
        // hostVersion is the app assembly's version cut to three parts, such as 1.2.3 from
        // 1.2.3.0.
        Assert.Equal(typeof(Program).Assembly.GetName().Version!.ToString(3), hostInfo["hostVersion"]!.Value<string>());
        // platform, deviceType and region are fixed values in the test host;
        // operatingSystemDescription is the running OS's version string.
        Assert.Equal("win10i", hostInfo["platform"]!.Value<string>());
        Assert.Equal("desktop", hostInfo["deviceType"]!.Value<string>());
        Assert.Equal("DK", hostInfo["region"]!.Value<string>());
        Assert.Equal(Environment.OSVersion.VersionString, hostInfo["operatingSystemDescription"]!.Value<string>());
        Assert.Equal("en-US", hostInfo["currentLanguage"]!.Value<string>());
        Assert.Equal("en-US", configuration["userSettings"]!["ui.language"]!["value"]!.Value<string>());
    }

    [Fact]
    public async Task SavedSettingsPersistAndReachTheTextsAndTheMenu()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();
        // In the test host the main window is a HeadlessWindow, so its menu items can be read
        // directly.
        var window = (HeadlessWindow)host.Get<IMainWindow>();
        var keys = host.Get<ITextService>().GetKeys<IAppText.IMenu>();
        // Looks at every top-level item and its direct children, and requires exactly one with the
        // key.
        IUIMenuItem Item(string key) => window.MenuItems.SelectMany(i => i.Children.Prepend(i)).Single(i => i.Key == key);
        Assert.False(Item(keys.Debug.Title).IsVisible);

        // Each setting is an object with a value. Here the language switches to Danish and the
        // debug menu is turned on.
        var response = await web.RequestAsync("/settings/save", new { settings = new Dictionary<string, object>
        {
            ["ui.language"] = new { value = "da-DK" },
            ["ui.debug"] = new { value = true },
        } });

        Assert.NotNull(response["result"]);
        // Settings are written to settings.json under UserDataPath, keyed by setting name with the
        // bare value.
        var saved = JObject.Parse(File.ReadAllText(Path.Combine(host.Paths.UserDataPath, "settings.json")));
        Assert.Equal("da-DK", saved["ui.language"]!.Value<string>());
        Assert.True(saved["ui.debug"]!.Value<bool>());
        // The translation service and the menu titles both follow the new language at once, with
        // no restart.
        Assert.Equal("Filer", host.Get<ITextService>().GetTranslation(keys.File.Title));
        Assert.Equal("Filer", Item(keys.File.Title).Title);
        Assert.Equal("Hjælp til Flipper", Item(keys.Help.Item).Title);
        Assert.True(Item(keys.Debug.Title).IsVisible);

        // A save that holds only ui.debug turns the debug menu off again, and the language stays
        // as it is.
        await web.RequestAsync("/settings/save", new Dictionary<string, object> { ["settings"] = new Dictionary<string, object> { ["ui.debug"] = new { value = false } } });
        Assert.False(Item(keys.Debug.Title).IsVisible);
    }

    [Fact]
    public async Task UnservedMethodsAndFailingHandlersAnswerErrors()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();

        // A method with no handler answers the error "Not implemented" and carries no result.
        var unserved = await web.RequestAsync("/audio/startrecording");
        // A handler that throws answers error code 0, and the message includes the tmpId it was
        // given.
        var failing = await web.RequestAsync("/content/confirmdownloadresource", new { tmpId = "never-uploaded" });

        Assert.Equal("Not implemented", unserved["error"]!["message"]!.Value<string>());
        Assert.Null(unserved["result"]);
        Assert.Contains("never-uploaded", failing["error"]!["message"]!.Value<string>());
        Assert.Equal(0, failing["error"]!["code"]!.Value<int>());
    }

    [Fact]
    public async Task DevicePermissionsAnswerAndBroadcastTheGrantedPermissions()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();
        // A second connection shows that the permissions notification goes to every open socket,
        // not only to the one that asked.
        await using var otherWeb = await host.ConnectAsync();

        // These method names have no leading slash. The status request answers null, and the
        // granted permissions come in appPermissionsChanged.
        var status = await web.RequestAsync("device/appPermissionsGetStatus");
        var changed = await otherWeb.NotificationAsync("device/appPermissionsChanged");
        var request = await web.RequestAsync("device/appPermissionsRequest", new { kind = "camera" });
        var open = await web.RequestAsync("device/appPermissionsOpen", new { kind = "microphone" });

        Assert.Equal(JTokenType.Null, status["result"]!.Type);
        Assert.Equal(new[] { "camera:granted", "microphone:granted" },
            changed["params"]!["permissions"]!.Select(p => $"{p["kind"]}:{p["status"]}"));
        // Requesting a permission answers "alreadySet", and open answers status false.
        Assert.Equal("alreadySet", request["result"]!["status"]!.Value<string>());
        Assert.False(open["result"]!["status"]!.Value<bool>());
    }

    [Fact]
    public void SerializerUnwrapsValuesAndWritesTheWebAppsMethodNames()
    {
        // Wraps the plain JSON-RPC 2.0 serializer with the app's own mapping, so the wire can be
        // checked without a socket.
        var factory = new SimpleJsonRpcPacketFactory();
        var serializer = new FlipperJsonRpcPacketSerializer(NullLogger<FlipperJsonRpcPacketSerializer>.Instance, factory, new JsonRpc20PacketSerializer());

        // The method path "/hub/send" becomes HubSend. An object under params.values becomes the
        // first element of the payload, and "version" does not reach it.
        var request = serializer.Deserialize("{\"jsonrpc\":\"2.0\",\"id\":7,\"method\":\"/hub/send\",\"params\":{\"values\":{\"id\":\"h\"},\"version\":\"2\"}}");
        // An array under params.values is used as the payload as it is.
        var unwrapped = serializer.Deserialize("{\"jsonrpc\":\"2.0\",\"id\":8,\"method\":\"/projects/list\",\"params\":{\"values\":[1,2]}}");
        var response = JObject.Parse(serializer.Serialize(factory.CreateResponse(request, new JValue(3))));
        var notification = JObject.Parse(serializer.Serialize(factory.CreateNotification(ClientApiNotificationEnum.HubDidReceiveMessage, new JObject())));
        var error = JObject.Parse(serializer.Serialize(factory.CreateError(request, 0, "failed", new JArray())));

        Assert.Equal(JsonRpcPacketKind.Request, request.Kind);
        Assert.Equal("HubSend", request.Method);
        Assert.Equal("h", request.Payload[0]!["id"]!.Value<string>());
        Assert.Equal(new[] { 1, 2 }, unwrapped.Payload.Values<int>());
        // A response carries the request's id and result followed by "jsonrpc".
        Assert.Equal("{\"id\":7,\"result\":3,\"jsonrpc\":\"2.0\"}", response.ToString(Newtonsoft.Json.Formatting.None));
        // A notification enum maps back to the web app's path form of the method name.
        Assert.Equal("/hub/didReceiveMessage", notification["method"]!.Value<string>());
        // An error holds code and message, and the empty data array is left out.
        Assert.Equal("{\"id\":7,\"error\":{\"code\":0,\"message\":\"failed\"},\"jsonrpc\":\"2.0\"}", error.ToString(Newtonsoft.Json.Formatting.None));
        // The plain 2.0 serializer alone reads a packet with a result as a Response.
        Assert.Equal(JsonRpcPacketKind.Response, new JsonRpc20PacketSerializer().Deserialize("{\"jsonrpc\":\"2.0\",\"id\":9,\"result\":{}}").Kind);
        // The micro serializer reads packets with one-letter keys; for this error packet its
        // ToString yields the text asserted here.
        Assert.Equal(":  (9)", new JsonRpcMicroPacketSerializer().Deserialize("{\"i\":9,\"e\":{\"c\":1,\"m\":\"failed\"}}").ToString());
    }
}
