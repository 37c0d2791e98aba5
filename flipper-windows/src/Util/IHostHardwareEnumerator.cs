/*
 * Tells whether an enabled Bluetooth or BLE radio is present, and notifies added observers when
 * the Bluetooth radio's state changes.
 */
namespace Com.Lego.Flipper.Windows.Util
{
    public interface IHostHardwareObserver
    {
        void OnBluetoothRadioStateChanged(bool state);
    }

    public interface IHostHardwareObservable
    {
        void AddObserver(IHostHardwareObserver observer);
        void RemoveObserver(IHostHardwareObserver observer);
    }

    public interface IHostHardwareEnumerator : IHostHardwareObservable
    {
        bool HasEnabledBtRadio();
        bool HasEnabledBleRadio();
    }
}
