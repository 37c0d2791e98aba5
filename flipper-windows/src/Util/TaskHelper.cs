/*
 * Runs work on the thread pool and reports any exception to the AppMonitoring instance before
 * rethrowing it into the returned task.
 */
using System;
using System.Threading.Tasks;
using Com.Lego.Flipper.Windows.Monitoring;

namespace Com.Lego.Flipper.Windows.Util
{
    public static class TaskHelper
    {
        public static IAppMonitoring AppMonitoring { get; set; }

        public static Task RunWithMonitoring(Action action)
        {
            return Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // AppMonitoring must be assigned before an action can fail, since Capture is
                    // called on it directly.
                    AppMonitoring.Capture(e);
                    throw;
                }
            });
        }
    }
}
