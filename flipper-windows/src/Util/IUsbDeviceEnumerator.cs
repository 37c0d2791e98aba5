/*
 * Declares a USB device record carrying an ID, a description and vendor, product and revision
 * numbers, and an enumerator that lists serial devices.
 */
using System.Collections.Generic;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface IUsbDeviceInfo
    {
        string DeviceID { get; }
        string Description { get; }
        uint VendorId { get; }
        uint ProductId { get; }
        uint Revision { get; }
    }

    public interface IUsbDeviceEnumerator
    {
        IEnumerable<IUsbDeviceInfo> GetSerialDevices();
    }
}
