/*
 * Persistent key-value store, read back as booleans and written as strings.
 */
namespace Com.Lego.Flipper.Windows.Util
{
    public interface IAppData
    {
        bool? GetBool(string key);
        void Set(string key, string value);
    }
}
