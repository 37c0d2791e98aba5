// Stand-in for FastBleScanner, the native Windows component that switches the Bluetooth adapter to fast
// BLE scanning (scan type, interval and window). It drives the radio and cannot be had here: this
// stand-in accepts the call and leaves the adapter's scanning as it is.
public class FastBleScanner : IFastBleScanner
{
    public void StartScanner(int scanType, ushort scanInterval, ushort scanWindow)
    {
    }
}
