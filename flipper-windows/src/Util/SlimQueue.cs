/*
 * A thread-safe queue whose consumers wait up to a timeout for an item. The semaphore counts
 * enqueued items, so each Release pairs with one successful wait.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Com.Lego.Flipper.Windows.Util
{
    internal class SlimQueue<T>
    {
        private readonly SemaphoreSlim _cnt = new SemaphoreSlim(0, int.MaxValue);

        private readonly ConcurrentQueue<T> _q = new ConcurrentQueue<T>();

        public void Enqueue(T msg)
        {
            _q.Enqueue(msg);
            _cnt.Release();
        }

        public T Dequeue(TimeSpan timeout)
        {
            // A timeout returns default(T), e.g. null for reference types, which callers cannot
            // tell apart from an enqueued default value.
            if (!_cnt.Wait(timeout) || !_q.TryDequeue(out var msg))
            {
                return default;
            }

            return msg;
        }

        public async Task<T> DequeueAsync(TimeSpan timeout)
        {
            if (!await _cnt.WaitAsync(timeout) || !_q.TryDequeue(out var msg))
            {
                return default;
            }

            return msg;
        }
    }
}
