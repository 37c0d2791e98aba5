/*
 * Serves the client's project requests: initial ids, listing, moving, sharing, save-as, deleting,
 * and choosing files to open. Delegates binds each request method to a private handler, and those
 * that need arguments read them from the first element of the payload array and require a project
 * id. When that id is absent, the reply is an error with the text "No project id". The order of
 * replying differs by request. Move, share and the open dialog reply first and only then show a
 * dialog. Save-as waits for its dialog so that it can return the chosen path, and delete replies
 * only after the deletion has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Projects;
using Com.Lego.Flipper.Windows.Rpc;
using Com.Lego.Flipper.Windows.UI;
using Com.Lego.Flipper.Windows.Util;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.ClientRpcHandlers
{
    class ClientRpcProjectRequestHandler : IClientRpcSubsystemRequestHandler
    {
        readonly ILogger _logger;
        readonly IProjectService _projectService;
        readonly IUIService _uiService;
        readonly IJsonHelper _jsonHelper;

        public Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }

        public ClientRpcProjectRequestHandler(
            ILogger<ClientRpcProjectRequestHandler> logger,
            IProjectService projectService,
            IUIService uiService,
            IJsonHelper jsonHelper
        )
        {
            _logger = logger;
            _projectService = projectService;
            _uiService = uiService;
            _jsonHelper = jsonHelper;

            // Method groups are bound directly, so every handler runs with this instance's
            // services; seven request methods are routed here.
            Delegates = new Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate>
            {
                {ClientApiRequestEnum.ProjectsInitialprojects, InitialProjects},
                {ClientApiRequestEnum.ProjectsList, ProjectList},
                {ClientApiRequestEnum.ProjectsMove, ProjectMove},
                {ClientApiRequestEnum.ProjectsShare, ProjectShare},
                {ClientApiRequestEnum.ProjectsSaveAs, ProjectSaveAs},
                {ClientApiRequestEnum.ProjectsDelete, ProjectDelete},
                {ClientApiRequestEnum.ProjectsShowOpenDialog, ProjectShowOpenDialog},
            };
        }

        /// <summary>
        /// Replies with the service's initial project ids, or with an empty array when that list is
        /// null.
        /// </summary>
        Task InitialProjects(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            var projs = _projectService.InitialProjects ?? new List<string>();

            return connection.SendResponseAsync(
                req,
                _jsonHelper.ToJObject(new RpcResponseProjectsRequestInitialProjectsParams
                {
                    ProjectIds = projs.ToArray(),
                })
            );
        }

        /// <summary>
        /// Builds the list on the thread pool through Task.Run and then replies with the whole
        /// array in one response.
        /// </summary>
        async Task ProjectList(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            // A null Created or LastSaved becomes DateTimeOffset.MinValue, so every item in the
            // reply carries a timestamp.
            var projectList = await Task.Run(() => _projectService.GetProjectList()
                .Select(x => new RpcProjectItem
                {
                    Created = x.Created ?? DateTimeOffset.MinValue,
                    Id = x.Id,
                    Lastsaved = x.LastSaved ?? DateTimeOffset.MinValue,
                    Name = x.Name,
                    Size = x.Size,
                })
                .ToArray()
            );

            await connection.SendResponseAsync(
                req,
                _jsonHelper.ToJObject(new RpcResponseProjectsRequestAllParams
                {
                    Projects = projectList,
                })
            );
        }

        /// <summary>
        /// Replies before asking for a destination, so the client is not held up while the dialog
        /// is open; a null folder path leaves the project where it is.
        /// </summary>
        async Task ProjectMove(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            // Expects a JArray payload whose first element holds the parameters.
            var args = _jsonHelper.JTokenToObject<RpcRequestProjectsMoveParams>(
                (req.Payload as JArray)[0]
            );

            // The null-conditional treats a null deserialization result the same way as an absent
            // id.
            var projId = args?.ProjectId;
            if (projId != null)
            {
                await connection.SendResponseAsync(
                    req,
                    _jsonHelper.ToJObject(new RpcResponseProjectsMoveParams())
                );

                // Do this after the response is sent, so we can do things like open
                // new windows on Electron (which is blocking)
                var path = _projectService.GetPhysicalPath(projId);
                // The dialog starts from the project's physical path, which is looked up only
                // after the reply has been sent.
                var newFolderPath = await _uiService.ShowMoveToDialogAsync(path);
                if (newFolderPath != null)
                {
                    _projectService.MoveTo(projId, newFolderPath);
                }
            }
            else
            {
                await connection.SendErrorAsync(req, "No project id");
            }
        }

        /// <summary>
        /// Same order as move: it replies first, then opens the share dialog for the project's
        /// physical path and sends nothing after the dialog closes.
        /// </summary>
        async Task ProjectShare(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            var args = _jsonHelper.JTokenToObject<RpcRequestProjectsShareParams>(
                (req.Payload as JArray)[0]
            );

            var projId = args?.ProjectId;
            if (projId != null)
            {
                await connection.SendResponseAsync(
                    req,
                    _jsonHelper.ToJObject(new RpcResponseProjectsShareParams())
                );

                // Do this after the response is sent, so we can do things like open
                // new windows on Electron (which is blocking)
                var path = _projectService.GetPhysicalPath(projId);
                await _uiService.ShowShareDialogAsync(path);
            }
            else
            {
                await connection.SendErrorAsync(req, "No project id");
            }
        }

        /// <summary>
        /// Unlike move and share, it waits for the dialog before replying, because the path that
        /// ShowSaveAsDialogAsync returns goes into the response's FilePath unchanged.
        /// </summary>
        async Task ProjectSaveAs(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            var args = _jsonHelper.JTokenToObject<RpcRequestProjectsSaveAsParams>(
                (req.Payload as JArray)[0]
            );

            var projId = args?.ProjectId;
            if (projId != null)
            {
                var path = _projectService.GetPhysicalPath(projId);
                var newPath = await _uiService.ShowSaveAsDialogAsync(path);

                await connection.SendResponseAsync(
                    req,
                    _jsonHelper.ToJObject(new RpcResponseProjectsSaveAsParams {FilePath = newPath})
                );
            }
            else
            {
                await connection.SendErrorAsync(req, "No project id");
            }
        }

        /// <summary>
        /// Deletes on the thread pool and replies only after the deletion completes; if Delete
        /// throws, the await rethrows and no response is sent.
        /// </summary>
        async Task ProjectDelete(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            var args = _jsonHelper.JTokenToObject<RpcRequestProjectsDeleteParams>(
                (req.Payload as JArray)[0]
            );

            var projId = args?.ProjectId;
            if (projId != null)
            {
                await Task.Run(() => _projectService.Delete(projId));

                await connection.SendResponseAsync(
                    req,
                    _jsonHelper.ToJObject(new RpcResponseProjectsDeleteParams())
                );
            }
            else
            {
                await connection.SendErrorAsync(req, "No project id");
            }
        }

        /// <summary>
        /// Takes no parameters and replies at once; any files the user picks are then handed to the
        /// project service as dropped files, and a null result does nothing.
        /// </summary>
        async Task ProjectShowOpenDialog(IClientRpcConnection connection, IJsonRpcPacket req)
        {
            await connection.SendResponseAsync(
                req,
                _jsonHelper.ToJObject(new RpcResponseProjectsShowOpenDialogParams())
            );

            // Do this after the response is sent, so we can do things like open
            // new windows on Electron (which is blocking)
            var paths = await _uiService.ShowOpenDialogAsync();
            if (paths != null)
            {
                _projectService.HandleFilesDropped(paths);
            }
        }
    }
}
