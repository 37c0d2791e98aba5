/*
 * Keeps string values in a JSON file through IFileHelper. Every read and every write loads the
 * whole file again, and a write saves it back indented. The lock serializes calls on one instance
 * only.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Com.Lego.Flipper.Windows.Util
{
    // Values the app keeps between starts (state.json), apart from the user settings
    public class AppData : IAppData
    {
        private readonly IFileHelper _fileHelper;
        private readonly string _path;
        private readonly object _sync = new object();

        public AppData(IFileHelper fileHelper, string path)
        {
            _fileHelper = fileHelper;
            _path = path;
        }

        private Dictionary<string, string> Load()
        {
            try
            {
                if (_fileHelper.Exists(_path))
                {
                    // A file holding JSON null deserializes to null, which also becomes an empty
                    // map.
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(_fileHelper.ReadAllText(_path)) ?? new();
                }
            }
            catch
            {
                // a damaged state file counts as empty
            }

            return new Dictionary<string, string>();
        }

        public bool? GetBool(string key)
        {
            lock (_sync)
            {
                // A missing key passes null to TryParse, which fails and gives null; "True" and
                // "false" parse regardless of case, anything else gives null.
                return bool.TryParse(Load().GetValueOrDefault(key), out var value) ? value : null;
            }
        }

        public void Set(string key, string value)
        {
            lock (_sync)
            {
                // Load, change and save run under one lock so two Set calls cannot drop each
                // other's keys.
                var values = Load();
                values[key] = value;
                _fileHelper.WriteAllText(_path, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }
    }
}
