/*
 * Finds USB devices that currently own a serial port. It walks every vendor and instance key under
 * the USB enumeration branch of HKLM, and keeps those whose Device Parameters PortName appears in
 * SerialPort's list of present ports. Missing or unreadable subkeys are skipped through the null
 * checks, and a missing hardware ID or friendly name becomes an empty string.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using Microsoft.Win32;

namespace Com.Lego.Flipper.Windows.Util
{
    public class RegistryBasedUsbDeviceEnumerator : IUsbDeviceEnumerator
    {
        public IEnumerable<IUsbDeviceInfo> GetSerialDevices()
        {
            var devices = new List<UsbDeviceInfo>();

            var portNames = SerialPort.GetPortNames();

            using var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USB");

            foreach (var vendor in key.GetSubKeyNames())
            {
                using var vendorKey = key.OpenSubKey(vendor);
                foreach (var instance in vendorKey?.GetSubKeyNames() ?? new string[0])
                {
                    using var deviceKey = vendorKey.OpenSubKey(instance);
                    using var paramsKey = deviceKey?.OpenSubKey("Device Parameters");

                    var port = paramsKey?.GetValue("PortName") as string;
                    // An exact comparison against the live port list, so a registry entry whose
                    // port is not currently present is left out.
                    if (port != null && portNames.Contains(port))
                    {
                        // Only the first HardwareID string is kept; UsbDeviceInfo treats it as the
                        // PNP ID to parse vendor, product and revision from.
                        var deviceId = (deviceKey?.GetValue("HardwareID") as string[])?.FirstOrDefault();
                        var description = deviceKey?.GetValue("FriendlyName") as string;
                        devices.Add(new UsbDeviceInfo(port, deviceId ?? "", description ?? ""));
                    }
                }
            }

            return devices;
        }
    }
}
