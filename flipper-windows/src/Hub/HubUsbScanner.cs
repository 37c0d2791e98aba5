/*
 * While scanning, polls the system's serial devices once a second. Each device with a nonzero
 * vendor id is reported to observers as a USB hub on every round, so the same device is reported
 * again and again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Hub;

internal class HubUsbScanner : IHubBusScanner
{
    private readonly ILogger _logger;
    private readonly IObserverableHelper<IHubBusScannerObserver> _observers;
    private readonly IUsbDeviceEnumerator _deviceEnumerator;

    private bool _scanning;
    /// <summary>
    /// Each StartScan increments the generation, so a loop from an earlier start exits on its next
    /// check. For example: start (generation 1), stop, start (generation 2); the first loop sees 1
    /// is not 2 and exits, leaving only the second loop running.
    /// </summary>
    private int _scanGeneration;

    public HubUsbScanner(ILoggerFactory loggerFactory, IUsbDeviceEnumerator deviceEnumerator, IObserverableHelperFactory observerableHelperFactory)
    {
        _logger = loggerFactory.CreateLogger<HubUsbScanner>();
        _observers = observerableHelperFactory.Create<HubUsbScanner, IHubBusScannerObserver>();
        _deviceEnumerator = deviceEnumerator;
    }

    public HubConnectionTypeEnum ConnectionType => HubConnectionTypeEnum.Usb;

    private IEnumerable<IDeviceFound> GetDevices()
    {
        // Devices with vendor id 0 are skipped. The rest become discovery records that use the
        // port's device id as the hub id.
        return _deviceEnumerator.GetSerialDevices().Where(c => c.VendorId != 0x0).Select(c => new IDeviceFound()
        {
            Id = c.DeviceID,
            Name = c.Description,
            Type = ConnectionType,
            Serial = new Serial()
            {
                ProductId = c.ProductId,
                VendorId = c.VendorId
            }
        }).ToList();
    }

    public void StartScan(RpcRequestHubStartScanParams parameters)
    {
        _scanning = true;
        var generation = ++_scanGeneration;
            
        Task.Run(async () =>
        {
            while (_scanning && generation == _scanGeneration)
            {
                foreach (var device in GetDevices())
                {
                    _observers.Notify(o => o.OnDeviceDiscovered(device));
                }

                await Task.Delay(1000);
            }
        }).ConfigureAwait(false);
    }

    public void StopScan()
    {
        // The running loop notices this at its next check, about one second later.
        _scanning = false;
    }

    public void AddObserver(IHubBusScannerObserver observer)
    {
        _observers.Add(observer);
    }
}
