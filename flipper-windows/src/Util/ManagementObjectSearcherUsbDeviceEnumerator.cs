/*
 * Lists serial-class devices by querying WMI's Win32_PnPEntity for the class GUID in
 * SerialPortClassGuid, and turns each result into a UsbDeviceInfo. The device ID passed on is the
 * text inside the first parentheses of the WMI Name. The description is the last
 * backslash-separated segment of the PNP device ID. UsbDeviceInfo parses vendor, product and
 * revision from that same PNP ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace Com.Lego.Flipper.Windows.Util
{
    public class ManagementObjectSearcherUsbDeviceEnumerator : IUsbDeviceEnumerator
    {
        private const string SerialPortClassGuid = "{4d36e978-e325-11ce-bfc1-08002be10318}";

        /// <summary>
        /// Lazy match of the text between the first '(' and the next ')', parentheses excluded;
        /// e.g. a Name of "Serial Device (COM3)" gives COM3.
        /// </summary>
        private static readonly Regex _deviceIdPattern = new Regex(@"(?<=\().+?(?=\))", RegexOptions.IgnoreCase);

        private string GetName(string pnpDeviceID)
        {
            if (pnpDeviceID == null)
            {
                return null;
            }

            var parts = pnpDeviceID.Split('\\');
            if (parts == null)
            {
                return null;
            }

            // Split returns at least one element, so an ID without backslashes is returned whole.
            return parts.Last();
        }
        
        private string GetDeviceID(string deviceId)
        {
            var match = _deviceIdPattern.Match(deviceId);

            if (!match.Success)
            {
                // A Name without a parenthesized part yields an empty string rather than null.
                return string.Empty;
            }

            return match.Value;
        }

        /// <summary>
        /// This is an iterator, so the WMI query runs only when enumeration starts. The searcher
        /// and result collection are disposed when enumeration finishes or the enumerator is
        /// disposed early.
        /// </summary>
        public IEnumerable<IUsbDeviceInfo> GetSerialDevices()
        {
            var searchText =
                $"SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{SerialPortClassGuid}\"";

            //search under the CIMV2 namespace for the given WMI object
            using (var searcher = new ManagementObjectSearcher(@"root\CIMV2", searchText))
            using (var collection = searcher.Get())
            {
                foreach (var device in collection)
                {
                    var deviceId = GetDeviceID((string)device.GetPropertyValue("Name"));
                    var pnpDeviceId = (string)device.GetPropertyValue("PNPDeviceID");
                    var description = GetName(pnpDeviceId);

                    yield return new UsbDeviceInfo(deviceId, pnpDeviceId, description);
                }
            }
        }
    }
}
