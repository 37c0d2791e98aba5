/*
 * Owns the per-bus scanners and starts or stops them by connection type, tracking which ones are
 * running. Through its scanner-observer methods it records every discovered device and forwards
 * discoveries to its own observers. While IsPaused is set, only USB and USB HID discoveries are
 * forwarded. A scan failure on a bus stops that bus, which also sends a scanning-stopped notice.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Hub;

internal class DefaultHubScannerService : IHubScannerService, IHubBusScannerObserver
{
    /// <summary>
    /// The setter logs only on a change. Going from false to true logs "Hub bus scanner paused",
    /// and going from true to false logs "Hub bus scanner unpaused".
    /// </summary>
    public bool IsPaused
    {
        get => _isPaused;
        set
        {
            if (value != _isPaused)
            {
                _logger.LogInformation("Hub bus scanner " + (value ? "" : "un") + "paused");       
            }

            _isPaused = value;
        }
    }
    
    private readonly ILogger _logger;
    private readonly IEnumerable<IHubBusScanner> _scanners;
    private readonly IJsonHelper _jsonHelper;
    private readonly IObserverableHelper<IHubScannerServiceObserver> _observers;
        
    private readonly ConcurrentDictionary<HubConnectionTypeEnum, IHubBusScanner> _activeScanners = new(); 
    private readonly ConcurrentDictionary<string, IDeviceFound> _discovered = new();
    
    private bool _isPaused;

    public DefaultHubScannerService(ILogger<DefaultHubScannerService> logger, IEnumerable<IHubBusScanner> scanners, IJsonHelper jsonHelper, IObserverableHelperFactory observerableHelperFactory)
    {
        _logger = logger;
        _scanners = scanners;
        _jsonHelper = jsonHelper;
        _observers = observerableHelperFactory.Create<DefaultHubScannerService, IHubScannerServiceObserver>();
    }

    public void AddObserver(IHubScannerServiceObserver observer)
    {
        _observers.Add(observer);
    }
    
    /// <summary>
    /// SingleOrDefault throws if two scanners share a type and returns null if none matches.
    /// </summary>
    private IHubBusScanner GetScannerForType(HubConnectionTypeEnum type)
    {
        return _scanners.SingleOrDefault(s => s.ConnectionType == type);
    }

    public void EnableBus(HubConnectionTypeEnum type, RpcRequestHubStartScanParams parameters)
    {
        _logger.LogInformation($"Enabling scan on {type}");
            
        var scanner = GetScannerForType(type);

        // Calling this again for a bus that is already running does nothing, so the scan
        // parameters from the later call are not used.
        if (!_activeScanners.ContainsKey(scanner.ConnectionType))
        {
            _logger.LogInformation($"Starting scanner {scanner.ConnectionType}");

            _activeScanners.TryAdd(scanner.ConnectionType, scanner);
            scanner.StartScan(parameters);
        }
    }

    public void DisableBus(HubConnectionTypeEnum type)
    {
        _logger.LogInformation($"Disabling scan on {type}");
        
        var scanner = GetScannerForType(type);

        if (_activeScanners.ContainsKey(scanner.ConnectionType))
        {
            _logger.LogInformation($"Stopping scanner {scanner.ConnectionType}");

            scanner.StopScan();
            _activeScanners.TryRemove(type, out _);

            // The stopped notice is sent only when the bus was actually running.
            _observers.Notify(o => o.OnScanningStoppedAsync(new RpcNotifyHubScanningStoppedParams(){Type = type}));
        }
    }

    public void OnDeviceDiscovered(IDeviceFound device)
    {
        try
        {
            // TryAdd keeps the first record for an id; later sightings do not replace it but are
            // still forwarded.
            _discovered.TryAdd(device.Id, device);

            if (!IsPaused || device.Type == HubConnectionTypeEnum.Usb || device.Type == HubConnectionTypeEnum.UsbHid)
            {
                _observers.Notify(o => o.OnDeviceDiscoveredAsync(device));
            }
        }
        catch (Exception)
        {
            _logger.LogError("Failed notifying web of new device found");
        }
    }

    /// <summary>
    /// A failed scan is handled exactly like an explicit disable of that bus.
    /// </summary>
    public void OnScanFailed(HubConnectionTypeEnum type)
    {
        DisableBus(type);
    }
}
