/*
 * Looks up resources built into the executing assembly by the end of their names and opens them as
 * streams or reads them as JSON.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Newtonsoft.Json;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class DefaultEmbeddedResourceProvider : IEmbeddedResourceProvider
    {
        private readonly Assembly _assembly = Assembly.GetExecutingAssembly();

        public Stream Get(string name)
        {
            // The first name ending with the given name wins, so "PrepackedContent.zip" matches a
            // name that carries a namespace prefix before it.
            var resourceName = _assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(name));
            return resourceName == null ? null : _assembly.GetManifestResourceStream(resourceName);
        }

        public T GetFromJson<T>(string name)
        {
            // Unlike Get, which returns null, a missing resource throws here.
            using var reader = new StreamReader(Get(name) ?? throw new FileNotFoundException("No embedded resource " + name));
            return JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), Converter.Settings);
        }
    }
}
