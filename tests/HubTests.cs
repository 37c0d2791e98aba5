/*
 * Drives the hub layer end to end: a started host plus StandInHub, a pseudo-terminal whose other
 * end echoes bytes. Each test connects, sends and disconnects over the RPC socket and checks both
 * the answers and the notifications. Other tests check the failure messages, that closing the last
 * socket drops every connection, and USB scanning through the host's fake enumerator. The last
 * test wires the scanner service by hand to check pausing and the stop notification.
 */
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Hub;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Tests;

public class HubTests
{
    /// <summary>
    /// Builds the connect parameters the web app sends: a device with id, name and type "usb". For
    /// USB the id is the serial port path.
    /// </summary>
    private static object Usb(string id) => new { device = new { id, name = "Hub", type = "usb" } };

    [Fact]
    public async Task ConnectsSendsReceivesListsAndDisconnectsOverUsb()
    {
        await using var host = await TestHost.StartAsync();
        // The pseudo-terminal pair is made under the host root; PortName is the end the app opens
        // as its serial port.
        using var hub = new StandInHub(Path.Combine(host.Root, "pty"));
        await using var web = await host.ConnectAsync();

        var connect = await web.RequestAsync("/hub/connect", Usb(hub.PortName));
        // A successful connect answers the text "Successfully connected" and separately notifies
        // /hub/connected with the same id.
        Assert.Equal("Successfully connected", connect["result"]!.Value<string>());
        Assert.Equal(hub.PortName, (await web.NotificationAsync("/hub/connected"))["params"]!["id"]!.Value<string>());
        var devices = (await web.RequestAsync("/hub/connections"))["result"]!["devices"]!;
        Assert.Equal(hub.PortName, devices.Single()["id"]!.Value<string>());

        // The message travels base64 encoded; the result is the number of decoded bytes written, 3
        // here.
        var send = await web.RequestAsync("/hub/send", new { id = hub.PortName, message = Convert.ToBase64String(new byte[] { 1, 2, 3 }) });
        Assert.Equal(3, send["result"]!.Value<int>());
        // The echo can come back split across several didReceiveMessage notifications, so bytes
        // are gathered until all 3 have arrived.
        var echoed = new List<byte>();
        while (echoed.Count < 3)
        {
            var message = await web.NotificationAsync("/hub/didReceiveMessage");
            Assert.Equal(hub.PortName, message["params"]!["id"]!.Value<string>());
            echoed.AddRange(Convert.FromBase64String(message["params"]!["message"]!.Value<string>()));
        }
        Assert.Equal(new byte[] { 1, 2, 3 }, hub.Received);
        Assert.Equal(new byte[] { 1, 2, 3 }, echoed);

        // After disconnect the app notifies /hub/disconnected and /hub/connections lists no
        // devices.
        Assert.NotNull((await web.RequestAsync("/hub/disconnect", new { id = hub.PortName }))["result"]);
        Assert.Equal(hub.PortName, (await web.NotificationAsync("/hub/disconnected"))["params"]!["id"]!.Value<string>());
        Assert.Empty((await web.RequestAsync("/hub/connections"))["result"]!["devices"]!);
    }

    [Fact]
    public async Task FailedConnectAndSendToAnUnknownHubAnswerErrors()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();

        // A port path that does not exist fails the open: the request answers "Connection failed"
        // and a connectionfailed notification follows.
        var connect = await web.RequestAsync("/hub/connect", Usb(Path.Combine(host.Root, "no-such-port")));
        var failed = await web.NotificationAsync("/hub/connectionfailed");
        // Sends to an id that was never connected. The error text names the id, then gives the
        // reason: not connected, or an undecodable payload.
        var send = await web.RequestAsync("/hub/send", new { id = "nobody", message = "AQI=" });
        var badPayload = await web.RequestAsync("/hub/send", new { id = "nobody", message = "not base64!" });

        Assert.Equal("Connection failed", connect["error"]!["message"]!.Value<string>());
        Assert.NotNull(failed);
        Assert.Equal("Hub send failed (nobody): Device not connected", send["error"]!["message"]!.Value<string>());
        Assert.Equal("Hub send failed (nobody): invalid payload", badPayload["error"]!["message"]!.Value<string>());
    }

    [Fact]
    public async Task LastWebSocketClosingDisconnectsAllHubs()
    {
        await using var host = await TestHost.StartAsync();
        using var hub = new StandInHub(Path.Combine(host.Root, "pty"));
        var connections = host.Get<IHubConnectionService>();
        // Leaving this block disposes the only socket. The connection count is read through the
        // service, not over RPC.
        await using (var web = await host.ConnectAsync())
        {
            await web.RequestAsync("/hub/connect", Usb(hub.PortName));
            Assert.Single(connections.ActiveConnections);
        }

        // Disconnecting after the socket closes is not synchronous, so this polls up to 100 times
        // at 50 ms, about 5 seconds.
        for (var i = 0; i < 100 && connections.ActiveConnections.Any(); i++) await Task.Delay(50);
        Assert.Empty(connections.ActiveConnections);
    }

    [Fact]
    public async Task ScanReportsUsbDevicesUntilStopped()
    {
        await using var host = await TestHost.StartAsync();
        await using var web = await host.ConnectAsync();
        // The device ID string carries VID_0694, and the found device reports vendorId 0x694 under
        // "serial".
        host.Usb.Devices.Add(new UsbDeviceInfo("COM7", @"USB\VID_0694&PID_0009\A1", "Hub"));

        await web.RequestAsync("/hub/startscan", new { type = "usb" });
        var found = (await web.NotificationAsync("/hub/devicefound"))["params"]!["device"]!;
        await web.RequestAsync("/hub/stopscan", new { type = "usb" });
        var stopped = await web.NotificationAsync("/hub/scanningstopped");

        Assert.Equal("COM7", found["id"]!.Value<string>());
        Assert.Equal("usb", found["type"]!.Value<string>());
        Assert.Equal(0x694, found["serial"]!["vendorId"]!.Value<int>());
        Assert.Equal("usb", stopped["params"]!["type"]!.Value<string>());
    }

    /// <summary>
    /// Builds the USB scanner and the scanner service without a host, sharing one observer factory.
    /// Discovery can then be fed to the service directly.
    /// </summary>
    [Fact]
    public void PausedScanningPassesOnlyUsbDevicesAndStoppingNotifies()
    {
        var usb = new TestUsbEnumerator();
        var factory = new ErrorLoggingObserverableHelperFactory(NullLoggerFactory.Instance);
        var usbScanner = new HubUsbScanner(NullLoggerFactory.Instance, usb, factory);
        var service = new DefaultHubScannerService(NullLogger<DefaultHubScannerService>.Instance, new IHubBusScanner[] { usbScanner }, new DefaultJsonHelper(), factory);
        var web = new RecordingScannerObserver();
        // The chain runs usbScanner to service to the recording observer; the service observes the
        // scanner and passes devices on.
        service.AddObserver(web);
        usbScanner.AddObserver(service);
        var ble = new IDeviceFound { Id = "ble1", Type = HubConnectionTypeEnum.BluetoothLowenergy };
        var serial = new IDeviceFound { Id = "COM9", Type = HubConnectionTypeEnum.Usb };

        // Trace: while paused, ble1 is dropped and COM9 passes because it is USB. After unpausing,
        // ble1 passes, so Found is COM9 then ble1.
        service.IsPaused = true;
        service.OnDeviceDiscovered(ble);
        service.OnDeviceDiscovered(serial);
        service.IsPaused = false;
        service.OnDeviceDiscovered(ble);
        Assert.Equal(new[] { "COM9", "ble1" }, web.Found);

        // Enabling then disabling USB twice yields a single stopped notification, so a second
        // disable of a bus that is already off does not notify again.
        service.EnableBus(HubConnectionTypeEnum.Usb, new RpcRequestHubStartScanParams { Type = HubConnectionTypeEnum.Usb });
        service.DisableBus(HubConnectionTypeEnum.Usb);
        service.DisableBus(HubConnectionTypeEnum.Usb);
        Assert.Equal(new[] { HubConnectionTypeEnum.Usb }, web.Stopped);
    }

    /// <summary>
    /// Records each discovered id and each stopped bus type, in call order, and completes at once
    /// so the service never waits.
    /// </summary>
    private class RecordingScannerObserver : IHubScannerServiceObserver
    {
        public List<string> Found { get; } = new();
        public List<HubConnectionTypeEnum> Stopped { get; } = new();

        public Task OnDeviceDiscoveredAsync(IDeviceFound device)
        {
            Found.Add(device.Id);
            return Task.CompletedTask;
        }

        public Task OnScanningStoppedAsync(RpcNotifyHubScanningStoppedParams scanningstopped)
        {
            Stopped.Add(scanningstopped.Type);
            return Task.CompletedTask;
        }
    }
}
