/*
 * Routes each incoming JSON-RPC request to a subsystem handler whose delegate table holds the
 * parsed method name. At construction it collects the injected handlers once and logs, at debug
 * level, any request enum values that no handler covers. A delegate's exception is logged,
 * reported to monitoring and returned to the client as an error reply. Unknown or unparsable
 * methods get a "Not implemented" error.
 */
using System.Collections.Immutable;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;
using Com.Lego.Flipper.Windows.Monitoring;
using Com.Lego.Flipper.Windows.Rpc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;

namespace Com.Lego.Flipper.Windows.ClientRpc;
// A primitive approach to demultiplex all RPC methods from all subsystems

internal class DefaultClientRpcRequestHandler : IClientRpcRequestHandler
{
    private readonly ILogger _logger;
    private readonly List<IClientRpcSubsystemRequestHandler> _handlers;
    private readonly IAppMonitoring _appMonitoring;

    public DefaultClientRpcRequestHandler(ILogger<DefaultClientRpcRequestHandler> logger,
        IEnumerable<IClientRpcSubsystemRequestHandler> handlers,
        IAppMonitoring appMonitoring)
    {
        _logger = logger;
        // Materialised once so that every lookup walks the same handler list instead of
        // re-enumerating the injected sequence.
        _handlers = handlers.ToList();
        _appMonitoring = appMonitoring;
        ValidateApiActionConfiguration();
    }

    void ValidateApiActionConfiguration()
    {
        var apiActions = Enum.GetValues(typeof(ClientApiRequestEnum)).Cast<ClientApiRequestEnum>();
        var handlerActions = _handlers.SelectMany(h => h.Delegates.Keys).ToList();
        // Except also drops duplicates. With enum values {A, B, C} and handlers covering A and C,
        // missing is [B]. The gap is only logged; construction still succeeds.
        var missing = apiActions.Except(handlerActions).ToList();

        if(missing.Any())
        {
            _logger.LogDebug("Missing RPC Actions: " + string.Join(", ", missing));
        }
    }

    ClientRpcRequestDelegate? GetDelegate(ClientApiRequestEnum method)
    {
        // Handlers are searched in injection order, so if two handlers register the same method,
        // the earlier one wins. A handler without the key yields null and is skipped.
        return _handlers
                .Select(h => h.Delegates.GetValueOrDefault(method))
                .Where(d => d != null)
                .FirstOrDefault();
    }

    public async Task HandleRequestAsync(IClientRpcConnection connection, IJsonRpcPacket req)
    {
        ClientRpcRequestDelegate? del = null;

        // Numeric strings also parse, so "999" becomes an undefined enum value. GetDelegate then
        // finds nothing, and the request falls through to the "Not implemented" branch.
        if (Enum.TryParse<ClientApiRequestEnum>(req.Method, out var method))
        {
            del = GetDelegate(method);
        }

        if (del != null)
        {
            try
            {
                await del.Invoke(connection, req);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "RPI call failed: " + req.Method);
                _appMonitoring.Capture(ex);

                // Only the exception message reaches the client.
                await connection.SendErrorAsync(req, ex.Message);
            }
        }
        else
        {
            _logger.LogWarning("Unhandled request: " + req.Method);

            await connection.SendErrorAsync(req, "Not implemented");
        }
    }
}
