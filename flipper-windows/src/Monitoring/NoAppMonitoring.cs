/*
 * Implements monitoring as no-ops, discarding every message and exception.
 */
using System;

namespace Com.Lego.Flipper.Windows.Monitoring
{
    public class NoAppMonitoring : IAppMonitoring
    {
        public void Capture(string message) { }
        public void Capture(Exception exception) { }
    }
}
