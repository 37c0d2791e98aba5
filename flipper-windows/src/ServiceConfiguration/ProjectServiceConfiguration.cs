/*
 * Registers the project services as singletons, with file-storage options taken from the app
 * configuration and the path helper. Project events reach the client through an adapter that
 * broadcasts a request to open given project ids.
 */
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Com.Lego.Flipper.Windows.ServiceConfiguration
{
    internal static class ProjectServiceConfiguration
    {
        public static IServiceCollection AddProjectService(this IServiceCollection services)
        {
            services.AddSingleton(sp =>
            {
                var paths = sp.GetService<IPathHelper>();
                var appConfig = sp.GetService<IAppConfig>();

                // Only the first file association supplies the project extension; First throws if
                // the app configuration lists none, and this surfaces when these options are first
                // resolved. The project list file, availableProjects.json, lives in the user data
                // folder, apart from the project folder itself.
                return Options.Create(new ProjectFileStorage.Options
                {
                    Extension = appConfig.FileAssociations.First().Ext,
                    ProjectFolder = paths.ProjectPath,
                    ProjectListPath = Path.Combine(paths.UserDataPath, "availableProjects.json")
                });
            });

            services.AddSingleton<IProjectService, DefaultProjectService>();
            services.AddSingleton<IProjectFileLoader, DefaultProjectFileLoader>();
            services.AddSingleton<IFileDropHandler, ProjectFileDropHandler>();
            services.AddSingleton<IProjectStorage, ProjectFileStorage>();
            // Project events are handled by the nested adapter below, which forwards them to the
            // client as RPC notifications.
            services.AddSingleton<IProjectEventHandler, ProjectEventHandlerAdapter>();
            services.AddSingleton<IProjectFileFilter, DefaultProjectFileFilter>();

            return services;
        }

        private class ProjectEventHandlerAdapter : IProjectEventHandler
        {
            private readonly IClientRpcConnectionManager _connectionManager;
            private readonly IJsonHelper _jsonHelper;

            public ProjectEventHandlerAdapter(IClientRpcConnectionManager connectionManager, IJsonHelper jsonHelper)
            {
                _connectionManager = connectionManager;
                _jsonHelper = jsonHelper;
            }

            /// <summary>
            /// The ids are copied into an array for the notification. The method returns without
            /// waiting for the broadcast to finish.
            /// </summary>
            public void OpenProjects(List<string> ids)
            {
                _connectionManager.BroadcastAsync(ClientApiNotificationEnum.ProjectsOpennotification,
                _jsonHelper.ToJObject(new RpcNotifyProjectsRequestOpenParams
                {
                    Ids = ids.ToArray(),
                }));
            }
        }
    }
}
