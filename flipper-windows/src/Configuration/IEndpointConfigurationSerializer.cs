using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.Configuration
{
    /// <summary>
    /// Loads and saves endpoint configuration text, one per language.
    /// </summary>
    interface IEndpointConfigurationSerializer
    {
        /// <summary>
        /// Load the file
        /// </summary>
        Task<string> Load(string lang);

        /// <summary>
        /// Save the file
        /// </summary>
        Task Save(string lang, string content);
    }
}
