// Stand-in for FastBleScanner, the native Windows component that switches the Bluetooth adapter to fast
// BLE scanning (scan type, interval and window). It is a device driver setting that cannot be had here:
// this stand-in keeps the values it was asked for and changes nothing on the radio.
public class FastBleScanner : IFastBleScanner
{
    public (int ScanType, ushort ScanInterval, ushort ScanWindow)? Requested { get; private set; }

    public void StartScanner(int scanType, ushort scanInterval, ushort scanWindow)
    {
        Requested = (scanType, scanInterval, scanWindow);
    }
}
