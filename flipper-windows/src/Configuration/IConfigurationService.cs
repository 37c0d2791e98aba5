/*
 * Supplies the general configuration as a single JSON object.
 */
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.Configuration
{
    public interface IConfigurationService
    {
        JObject GetGeneralConfiguration();
    }
}
