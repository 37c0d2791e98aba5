/*
 * Declares JSON operations built on Newtonsoft's token types: serializing, converting to a
 * JObject, typed reading from text or tokens, and merging an object into JSON text.
 */
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Util
{
    public interface IJsonHelper
    {
        string Serialize(object obj, bool prettyPrint);
        JObject ToJObject(object obj);
        T Deserialize<T>(string json);
        T JTokenToObject<T>(JToken token);
        string Merge(string json, object mergeIn);
    }
}
