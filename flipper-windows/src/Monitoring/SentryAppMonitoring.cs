/*
 * Reports messages and exceptions to Sentry. The constructor initialises the process-wide SDK with
 * the given DSN, environment and default tags, so later captures carry them.
 */
using Sentry;
using System;
using System.Collections.Generic;

namespace Com.Lego.Flipper.Windows.Monitoring
{
    public class SentryAppMonitoring : IAppMonitoring
    {
        public SentryAppMonitoring(IDictionary<string,string> tags, string sentryUrl, string environment)
        {
            SentrySdk.Init(options =>
            {
                options.Dsn = sentryUrl;
                options.Environment = environment;

                foreach (var key in tags.Keys)
                {
                    options.DefaultTags.Add(key, tags[key]);
                }
            });

        }

        /// <summary>
        /// Messages are sent at Info level, not as errors.
        /// </summary>
        public void Capture(string message)
        {
            SentrySdk.CaptureMessage(message, SentryLevel.Info);
        }

        public void Capture(Exception exception)
        {
            SentrySdk.CaptureException(exception);
        }
    }
}
