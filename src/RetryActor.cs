/*
 * Retries an action until it succeeds or reaches an attempt limit, sleeping a fixed interval
 * between tries, and rethrows all collected failures together as an AggregateException. Both
 * Action overloads wrap the action in a Func that returns null and go through the generic Do.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pegasus.Common.Utilities
{
    public static class RetryActor
    {
        public const int DefaultMaxAttemptCount = 20;

        public static readonly TimeSpan DefaultRetryInterval = TimeSpan.FromSeconds(5.0);

        private static readonly object ObjLock = new object();

        public static void Do(Action action)
        {
            Do<object>(() =>
            {
                action();
                return null;
            }, DefaultRetryInterval);
        }

        public static void Do(Action action, TimeSpan retryInterval, int maxAttemptCount = DefaultMaxAttemptCount)
        {
            Do<object>(() =>
            {
                action();
                return null;
            }, retryInterval, maxAttemptCount);
        }

        public static T Do<T>(Func<T> action, TimeSpan retryInterval, int maxAttemptCount = DefaultMaxAttemptCount)
        {
            var exceptions = new List<Exception>();

            // One static lock serializes every retry in the process, so one caller's sleeps also
            // hold up other callers.
            lock (ObjLock)
            {
                var attemptCount = maxAttemptCount;

                while (true)
                {
                    try
                    {
                        return action();
                    }
                    catch (Exception ex)
                    {
                        exceptions.Add(ex);

                        // With the default of 20, the action runs at most 20 times with 19 sleeps.
                        // A limit of zero or less never reaches zero after decrementing, so the
                        // loop retries until the action succeeds.
                        if (--attemptCount == 0)
                        {
                            throw new AggregateException(exceptions);
                        }
                        Thread.Sleep(retryInterval);
                    }
                }
            }
        }
    }
}
