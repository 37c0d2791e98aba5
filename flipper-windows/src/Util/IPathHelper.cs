/*
 * Declares the folder paths the app uses: projects, content, user data and its state, and two
 * legacy locations.
 */
namespace Com.Lego.Flipper.Windows.Util
{
    public interface IPathHelper
    {
        string ProjectPath { get; }
        string ContentPath { get; }
        string UserDataPath { get; }
        string UserDataStatePath { get; }
        string LegacyPublicPath { get; }
        string LegacyDocumentsPath { get; }
    }
}
