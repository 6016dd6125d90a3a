using System;
using System.Threading;
using System.Threading.Tasks;

namespace Utilities
{
    /// <summary>
    /// Runs work off the main thread and reports the end or the error through callbacks.
    /// </summary>
    public static class ThreadingUtilities
    {
        /// <summary>
        /// Runs the action on a pool thread; onComplete (may be null) follows it there, onError gets
        /// anything it throws.
        /// </summary>
        public static void Run(Action action, Action onComplete, Action<Exception> onError)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    action();
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
                catch (Exception ex)
                {
                    if (onError != null)
                    {
                        onError(ex);
                    }
                }
            });
        }

        /// <summary>
        /// Runs the actions in parallel and waits for all of them, then calls onComplete; the first
        /// error goes to onError instead.
        /// </summary>
        public static void WaitAll(Action[] actions, Action onComplete, Action<Exception> onError)
        {
            try
            {
                Parallel.Invoke(actions);
                if (onComplete != null)
                {
                    onComplete();
                }
            }
            catch (AggregateException ex)
            {
                if (onError != null)
                {
                    onError(ex.InnerException);
                }
            }
        }
    }
}
