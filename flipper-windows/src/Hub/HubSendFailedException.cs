/*
 * Exception for a failed send to a hub, carrying the hub id when the code that throws it knows the
 * id.
 */
using System;

namespace Com.Lego.Flipper.Windows.Hub;

internal class HubSendFailedException : ApplicationException
{
    public string HubId { get; }
    public HubSendFailedException(string message, Exception innerException = null, string hubId = null) : base(message, innerException)
    {
        HubId = hubId;
    }
}
