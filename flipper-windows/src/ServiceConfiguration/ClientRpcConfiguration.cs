/*
 * Registers the client RPC services and installs middleware that turns each WebSocket request into
 * a client RPC connection. The connection is tracked by the connection manager while it runs. When
 * the last connection ends, every hub is disconnected. Requests that are not WebSocket requests
 * pass through to the rest of the pipeline unchanged.
 */
using System.Net.WebSockets;
using Com.Lego.Flipper.Windows.ClientRpc;
using Com.Lego.Flipper.Windows.ClientRpcHandlers;
using Com.Lego.Flipper.Windows.Hub;
using Com.Lego.Flipper.Windows.Rpc;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.ServiceConfiguration
{
    static class ClientRpcConfiguration
    {
        public static IServiceCollection AddClientRpcApi(this IServiceCollection services, bool useDetailedLogging)
        {
            // The detailed-logging flag only chooses which packet inspector is registered, either
            // the logging one or the no-op one.
            var inspectorType = useDetailedLogging ? typeof(MicroJsonRpcPacketInspector) : typeof(NopJsonRpcPacketInspector);

            services.AddSingleton<IClientRpcConnectionFactory, DefaultClientRpcConnectionFactory>();
            services.AddSingleton<IJsonRpcPacketFactory, SimpleJsonRpcPacketFactory>();
            services.AddSingleton(typeof(IJsonRpcPacketInspector), inspectorType);
            // A factory is used because the serializer needs a typed logger, the registered packet
            // factory and its own JsonRpc20PacketSerializer instance, which is created once with
            // this singleton.
            services.AddSingleton<IFlipperJsonRpcPacketSerializer>(sp => new FlipperJsonRpcPacketSerializer(
                sp.GetService<ILoggerFactory>().CreateLogger<FlipperJsonRpcPacketSerializer>(),
                sp.GetService<IJsonRpcPacketFactory>(),
                new JsonRpc20PacketSerializer()));
            services.AddSingleton<IJsonRpcMicroPacketSerializer, JsonRpcMicroPacketSerializer>();
            
            services.AddSingleton<IClientRpcConnectionManager, DefaultClientRpcConnectionManager>();
            services.AddSingleton<IClientRpcRequestHandler, DefaultClientRpcRequestHandler>();
            // These registrations share one interface, so resolving IEnumerable of
            // IClientRpcSubsystemRequestHandler yields all eight in this order. Resolving a single
            // instance yields only the last one registered.
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcConfigurationRequestHandler>();
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcContentRequestHandler>();
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcHubRequestHandler>();
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcMenuRequestHandler>();
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcProjectRequestHandler>();
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcPythonRequestHandler>();
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcRatingRequestHandler>();
            services.AddSingleton<IClientRpcSubsystemRequestHandler, ClientRpcDeviceRequestHandler>();

            return services;
        }

        public static IApplicationBuilder UseClientRpcApi(this IApplicationBuilder app)
        {
            // These services are resolved once, when the pipeline is built, and the same
            // singletons are captured by every request handled below.
            var services = app.ApplicationServices;
            var factory = services.GetService<IClientRpcConnectionFactory>();
            var connectionMgr = services.GetService<IClientRpcConnectionManager>();
            var hubservice = services.GetService<IHubConnectionService>();

            app.Use(async (context, next) =>
            {
                // A missing WebSockets feature gives null, which is treated as a plain HTTP
                // request.
                if (context.WebSockets?.IsWebSocketRequest ?? false)
                {
                    var webSocket = await context.WebSockets.AcceptWebSocketAsync();
                    var connection = factory.CreateConnection(webSocket);
                    connectionMgr.AddConnection(connection);
                    // This await lasts for the whole connection, so the HTTP request stays open
                    // until the client goes away.
                    await connection.Run();
                    connectionMgr.RemoveConnection(connection);
                    // The count is read after this connection is removed, so it is zero only when
                    // no other client is still connected.
                    if (connectionMgr.Count == 0)
                    {
                        hubservice.DisconnectFromAllHubs();
                    }
                }
                else
                {
                    await next();
                }
            });

            return app;
        }
    }
}
