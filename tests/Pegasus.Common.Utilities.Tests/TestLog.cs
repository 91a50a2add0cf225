/*
 * Serilog sink that gathers every event of the test run in a static queue, so tests can assert on
 * rendered messages by level. The static constructor routes CommonLogger to this sink at Debug
 * level the first time TestLog is touched. Tests therefore call Clear before logging.
 */
using System.Collections.Concurrent;
using System.Linq;
using Serilog.Core;
using Serilog.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pegasus.Common.Utilities.Tests
{
    /// <summary>
    /// The one Serilog setup of the test run: every event at Debug and above reaches Events.
    /// </summary>
    public class TestLog : ILogEventSink
    {
        /// <summary>
        /// Shared by all tests. The assembly attribute above runs tests one at a time so their
        /// events don't mix.
        /// </summary>
        private static readonly ConcurrentQueue<LogEvent> Events = new ConcurrentQueue<LogEvent>();

        static TestLog()
        {
            CommonLogger.SetupForSerilog(c => c.MinimumLevel.Debug().WriteTo.Sink(new TestLog()));
        }

        public void Emit(LogEvent logEvent)
        {
            Events.Enqueue(logEvent);
        }

        public static string[] Messages(LogEventLevel level)
        {
            // RenderMessage fills each placeholder with its value, so callers compare finished
            // text.
            return Events.Where(e => e.Level == level).Select(e => e.RenderMessage()).ToArray();
        }

        public static void Clear()
        {
            Events.Clear();
        }
    }
}
