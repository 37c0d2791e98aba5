/*
 * Centralizes JSON conversion with Newtonsoft. Serialize uses Converter.Settings. ToJObject and
 * JTokenToObject share a serializer built from those settings with camel-case property names.
 * Deserialize and Merge use the library defaults.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Util
{
    public class DefaultJsonHelper : IJsonHelper
    {
        private readonly JsonSerializer _jsonSerializer;

        public DefaultJsonHelper()
        {
            var serializerSettings = Converter.Settings;
            // With this resolver, a C# property such as DeviceId becomes deviceId in ToJObject
            // output and is matched from deviceId by JTokenToObject.
            serializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            _jsonSerializer = JsonSerializer.Create(serializerSettings);
        }

        public string Serialize(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Converter.Settings);
        }

        public JObject ToJObject(object obj)
        {
            return JObject.FromObject(obj, _jsonSerializer);
        }

        public T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public T JTokenToObject<T>(JToken token)
        {
            return token.ToObject<T>(_jsonSerializer);
        }

        public string Merge(string json, object mergeIn)
        {
            JObject j1 = JObject.Parse(json);
            JObject j2 = JObject.FromObject(mergeIn);
            // Uses default merge settings: nested objects merge recursively and arrays are
            // concatenated; e.g. {"a":1} merged with an object having b = 2 yields {"a":1,"b":2},
            // returned indented by ToString.
            j1.Merge(j2);
            return j1.ToString();
        }
    }
}
