/*
 * Extension helpers that edit Newtonsoft JObjects in place by path and return the same object for
 * chaining, plus a quote stripper for JSON string text.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Util
{
    public static class JsonExtensions
    {
        public static JObject SetValue(this JObject self, string path, JToken value)
        {
            // The path must select an existing value whose parent is a JProperty, because that
            // property's value is what gets replaced.
            var prop = self.SelectToken(path).Parent as JProperty;
            prop.Value = value;
            return self;
        }

        public static JObject SetValueAtPath(this JObject self, string path, JToken value)
        {
            // recursive function that creates new JSON objects along the provided path, if necessary
            void Recurse(JObject target, string[] d, int ix)
            {
                var key = d[ix];
                // The path is dot-separated; e.g. "a.b.c" on {} gives {"a":{"b":{"c":value}}}.
                // Intermediate values that are not objects are replaced by new empty objects.
                if (ix == d.Length - 1)
                {
                    target[key] = value;
                    return;
                }

                var nextTarget = target[key] as JObject;
                if (nextTarget == null)
                {
                    nextTarget = new JObject();
                    target[key] = nextTarget;
                }

                Recurse(nextTarget, d, ix + 1);
            }

            Recurse(self, path.Split('.'), 0);

            return self;
        }

        public static JObject DotMerge(this JObject self, JObject src)
        {
            foreach (var property in src.Properties())
            {
                // Each top-level name of src is treated as a dotted path, so a property named
                // "x.y" lands nested under x. Values are deep-cloned because a JToken can belong
                // to only one parent.
                self.SetValueAtPath(property.Name, property.Value.DeepClone());
            }

            return self;
        }

        public static string StringFromJsonString(this string json)
        {
            // Removes every double quote, inner ones included; e.g. "\"abc\"" becomes abc.
            return json.Replace("\"", string.Empty);
        }
    }
}
