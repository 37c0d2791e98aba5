/*
 * Holds one serial device's identity and derives numeric vendor, product and revision IDs from hex
 * fields in its PNP device ID.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class UsbDeviceInfo : IUsbDeviceInfo
    {
        /// <see cref="http://support.microsoft.com/kb/259695"/>
        public UsbDeviceInfo(string deviceID, string pnpDeviceID, string description)
        {
            DeviceID = deviceID;
            Description = description;

            var ids = ParsePnpDeviceID(pnpDeviceID);
            VendorId = ids.vendorId;
            ProductId = ids.productId;
            Revision = ids.revision;
        }

        private static (uint vendorId, uint productId, uint revision) ParsePnpDeviceID(string pnpDeviceId)
        {
            // Splits on backslash and ampersand, then keeps parts shaped NAME_HEX whose name is
            // exactly VID, PID or REV in upper case; e.g. USB\VID_1234&PID_00AB\X gives vendor
            // 0x1234, product 0xAB, revision 0.
            var parts = pnpDeviceId.Split(new[] {"\\", "&"}, StringSplitOptions.RemoveEmptyEntries);
            var fv = new uint[3];
            var prefixes = new[] {"VID", "PID", "REV"};

            foreach (var p in parts)
            {
                var p2 = p.Split('_');
                var ix = Array.IndexOf(prefixes, p2[0]);
                if (p2.Length == 2 && ix >= 0 && uint.TryParse(p2[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
                {
                    // A later matching part overwrites an earlier one, and absent or unparsable
                    // fields stay 0.
                    fv[ix] = v;
                }
            }

            return (fv[0], fv[1], fv[2]);
        }
        
        public string DeviceID { get; set; }
        public string Description { get; set; }
        public uint VendorId { get; set; }
        public uint ProductId { get; set; }
        public uint Revision { get; set; }
    }
}
