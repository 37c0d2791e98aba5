/*
 * Decides whether this is the first running instance by creating a named mutex that is owned from
 * the start, and lets later instances forward their arguments to the first one. The first instance
 * publishes contact info to a file in the user data folder. A later instance reads that file,
 * posts argv as JSON to its /activate path, and ignores every failure along the way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class NamedMutexSingleInstanceHelper : ISingleInstanceHelper
    {
        /// <summary>
        /// Keeps the mutex referenced for the helper's lifetime, so its handle is not finalized
        /// while the app runs.
        /// </summary>
        private readonly List<Mutex> _instanceLock = new List<Mutex>();

        private readonly IHttpHelper _httpHelper;

        private readonly IFileHelper _fileHelper;

        private readonly string _lockFilePath;

        private readonly bool _isFirstInstance;

        public bool IsFirstInstance => _isFirstInstance;

        public NamedMutexSingleInstanceHelper(string appName, IPathHelper pathHelper, IHttpHelper httpHelper,
            IFileHelper fileHelper)
        {
            // createdNew comes back true only when no mutex of this name existed yet, and that is
            // what IsFirstInstance reports.
            _instanceLock.Add(new Mutex(true, "InstanceLock_" + appName, out _isFirstInstance));

            _lockFilePath = Path.Combine(pathHelper.UserDataPath, ".singleinstance");

            _httpHelper = httpHelper;
            _fileHelper = fileHelper;
        }


        public void PublishContactInfo(string info)
        {
            try
            {
                _fileHelper.WriteAllText(_lockFilePath, info);
            }
            catch
            {
                // nvm
            }
        }

        private string GetContactInfo()
        {
            try
            {
                return _fileHelper.ReadAllText(_lockFilePath);
            }
            catch
            {
                return null;
            }
        }

        public async Task ActivateFirstInstanceAsync(string[] argv)
        {
            try
            {
                // The published info must parse as an absolute URI. Its path is replaced with
                // /activate while scheme, host and port are kept. A missing file gives null, which
                // makes UriBuilder throw into the catch below.
                var builder = new UriBuilder(GetContactInfo())
                {
                    Path = "/activate"
                };
                // The response is not inspected, so forwarding is best-effort.
                await _httpHelper.PostJsonAsync(builder.ToString(), argv);
            }
            catch
            {
                // nvm
            }
        }
    }
}
