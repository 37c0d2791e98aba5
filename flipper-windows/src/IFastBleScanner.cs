/*
 * Interop interface, given a fixed Guid, that starts a BLE scan with a scan type, interval and
 * window.
 */
using System.Runtime.InteropServices;

[Guid("b89d7076-7b4d-45c3-9deb-33f6ad308d0f")]
public interface IFastBleScanner {
    void StartScanner(int scanType, ushort scanInterval, ushort scanWindow);
}
