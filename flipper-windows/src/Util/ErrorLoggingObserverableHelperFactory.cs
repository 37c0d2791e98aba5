/*
 * Creates thread-safe observer registries. Notify calls each observer in turn and logs, rather
 * than propagates, any exception an observer throws, so one failing observer does not stop the
 * rest. Log entries use a logger whose category is the observable type given to Create. Add and
 * Remove lock around a HashSet, and Notify copies the set under the lock before calling out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class ErrorLoggingObserverableHelperFactory : IObserverableHelperFactory
    {
        private readonly ILoggerFactory _loggerFactory;

        public ErrorLoggingObserverableHelperFactory(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
        }

        public IObserverableHelper<Tobserver> Create<Tobservable, Tobserver>()
        {
            // Tobservable only sets the log category; the registry itself is typed by Tobserver.
            return new ErrorLoggingObserverableHelper<Tobserver>(_loggerFactory.CreateLogger<Tobservable>());
        }

        private class ErrorLoggingObserverableHelper<Tobserver> : IObserverableHelper<Tobserver>
        {
            private readonly object _sync;

            /// <summary>
            /// A set, so adding the same observer twice registers it once, and Notify calls it
            /// once.
            /// </summary>
            private readonly ISet<Tobserver> _observers;

            private readonly ILogger _logger;

            public ErrorLoggingObserverableHelper(ILogger logger)
            {
                _logger = logger;
                _sync = new object();
                _observers = new HashSet<Tobserver>();
            }

            public void Add(Tobserver observer)
            {
                lock (_sync)
                {
                    _observers.Add(observer);
                }
            }

            public void Remove(Tobserver observer)
            {
                lock (_sync)
                {
                    _observers.Remove(observer);
                }
            }

            public void Notify(Action<Tobserver> action)
            {
                IEnumerable<Tobserver> observers;
                lock (_sync)
                {
                    // Make a copy to avoid issues with nesting
                    observers = _observers.ToList();
                }

                // Callbacks run on the snapshot outside the lock, so an observer may add or remove
                // observers during Notify; such changes take effect from the next Notify.
                foreach (var observer in observers)
                {
                    try
                    {
                        action(observer);
                    }
                    catch (Exception e)
                    {
                        // Swallowed after logging, so Notify itself never throws because of an
                        // observer.
                        _logger.LogWarning(e, "Failed to notify observer");
                    }
                }
            }
        }
    }
}
