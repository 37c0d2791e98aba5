/*
 * Reads and writes endpoint JSON text per language, as files named endpoint.{lang}.json under the
 * configured base path. Both methods swallow every exception. Load returns null for a missing or
 * unreadable file, and Save silently drops a failed write.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace Com.Lego.Flipper.Windows.Configuration;

internal class DefaultEndpointConfigurationSerializer : IEndpointConfigurationSerializer
{
    private readonly Options _opts;

    public class Options
    {
        public string BasePath { get; set; }
    }

    public DefaultEndpointConfigurationSerializer(IOptions<Options> opts)
    {
        _opts = opts.Value;
    }

    private string GetPath(string lang)
    {
        return Path.Join(_opts.BasePath, $"endpoint.{lang}.json");
    }

    public async Task<string> Load(string lang)
    {
        try
        {
            var path = GetPath(lang);
            if (File.Exists(path))
            {
                return await File.ReadAllTextAsync(path);
            }
        }
        catch
        {
        }

        return null;
    }

    public async Task Save(string lang, string json)
    {
        try
        {
            // Creates the base folder first so that a save can succeed when the folder does not
            // yet exist. The call does nothing if the folder already exists.
            Directory.CreateDirectory(_opts.BasePath);
            await File.WriteAllTextAsync(GetPath(lang), json);
        }
        catch
        {
        }
    }
}
