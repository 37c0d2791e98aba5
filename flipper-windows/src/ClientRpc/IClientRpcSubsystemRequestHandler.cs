/*
 * Lets a subsystem publish a table that maps client request methods to the delegates that answer
 * them.
 */
using System.Collections.Generic;
using Com.Lego.Flipper.Windows.ClientRpcApi.Models;

namespace Com.Lego.Flipper.Windows.ClientRpc
{
    internal interface IClientRpcSubsystemRequestHandler
    {
        Dictionary<ClientApiRequestEnum, ClientRpcRequestDelegate> Delegates { get; }
    }
}
