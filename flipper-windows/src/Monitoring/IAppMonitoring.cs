/*
 * Reports a message or an exception to monitoring; MainWindow sends failed drops here.
 */
using System;

namespace Com.Lego.Flipper.Windows.Monitoring
{
    public interface IAppMonitoring
    {
        void Capture(string message);
        void Capture(Exception exception);
    }
}
