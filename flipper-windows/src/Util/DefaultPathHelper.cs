/*
 * Resolves every path the app uses once, at construction, from the app config. Projects go under
 * the user's Documents folder, and content goes under a configurable special-folder base. Per-user
 * data and its state.json sit under the roaming ApplicationData folder. Two legacy content
 * locations are also built, one in Documents and one beside the public Documents folder. Nothing
 * changes the values after the constructor, since every setter is private.
 */
using System;
using System.IO;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class DefaultPathHelper : IPathHelper
    {
        public string ProjectPath { get; private set; }
        public string ContentPath { get; private set; }
        public string UserDataPath { get; private set; }
        public string UserDataStatePath { get; private set; }
        public string LegacyPublicPath { get; private set; }
        public string LegacyDocumentsPath { get; private set; }

        public DefaultPathHelper(IAppConfig appCfg)
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            ProjectPath = Path.Combine(documentsPath, appCfg.ProjectFolder);

            var contentBasePath = GetContentBaseFolder(appCfg.Windows.ContentBaseFolder);
            ContentPath = Path.Combine(contentBasePath, appCfg.ContentFolder);

            var userDataBasePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            UserDataPath = Path.Combine(userDataBasePath, appCfg.UserDataFolder);
            UserDataStatePath = Path.Combine(UserDataPath, "state.json");

            LegacyDocumentsPath = Path.Combine(documentsPath, appCfg.ContentFolder);
            // Takes the parent of the public Documents folder; e.g. C:\Users\Public\Documents
            // gives C:\Users\Public, and the content folder is placed there.
            var publicPath = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments));
            LegacyPublicPath = Path.Combine(publicPath.ToString(), appCfg.ContentFolder);
        }

        private static string GetContentBaseFolder(string specialFolderName)
        {
            // Matches Environment.SpecialFolder names ignoring case, e.g. "localapplicationdata",
            // and numeric strings also parse as enum values. A null or unknown name falls back to
            // CommonApplicationData.
            if (Enum.TryParse(specialFolderName, true, out Environment.SpecialFolder specialFolder))
            {
                return Environment.GetFolderPath(specialFolder);
            }
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }
    }
}
