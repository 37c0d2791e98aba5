/*
 * Declares JsonRpcRequestHandler as an internal class with no members, state or behavior of its
 * own.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Net.WebSockets;

namespace Com.Lego.Flipper.Windows.Rpc
{
    class JsonRpcRequestHandler
    {
    }
}
