/*
 * Opens resources built into the app, as raw streams or deserialized JSON.
 */
using System.IO;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface IEmbeddedResourceProvider
    {
        Stream Get(string name);
        T GetFromJson<T>(string name);
    }
}
