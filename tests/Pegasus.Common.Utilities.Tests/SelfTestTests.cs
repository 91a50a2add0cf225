/*
 * Runs the self-test classes against the real machine and reads their output back through the
 * static TestLog. Tests that assert on the log clear it first; they rely on TestLog's assembly
 * attribute that disables parallel test runs. The tests cover the logger wiring, shell commands
 * run by CommandLineExecutor, the connection troubleshooter's messages, and restarting backend
 * service processes, which are killed before and after that test.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pegasus.Common.Utilities.SelfTests;
using Serilog.Events;
using Xunit;

namespace Pegasus.Common.Utilities.Tests
{
    public class SelfTestTests
    {
        /// <summary>
        /// Process names as Process.GetProcessesByName expects them, with no .exe extension.
        /// </summary>
        private static readonly string[] ServiceProcesses =
        {
            "Pegasus.Backend.Services.MeasureServer",
            "Pegasus.Backend.Services.DataServer",
            "Pegasus.Backend.Services.AnalysisServer"
        };

        [Fact]
        public void LoggerFromGetCurrentReachesTheConfiguredSink()
        {
            TestLog.Clear();
            // RenderMessage fills {Energy} with 12, so the assertion checks the finished text.
            CommonLogger.GetCurrent<SelfTestTests>().LogWarning("Lamp energy low: {Energy}", 12);

            Assert.Contains("Lamp energy low: 12", TestLog.Messages(LogEventLevel.Warning));
        }

        [Fact]
        public void CommandLineExecutorGivesBackTheOutput()
        {
            // Output comes back untrimmed, trailing newline included. In the pipeline, findstr
            // keeps only the line containing 169.254.153.
            Assert.Equal("hello\n", CommandLineExecutor.Run("echo hello"));
            Assert.Equal("169.254.153.2\n", CommandLineExecutor.Run("printf '127.0.0.1\\n169.254.153.2\\n' | findstr 169.254.153"));

            // seq 100000 writes 588895 characters: 9×2 + 90×3 + 900×4 + 9000×5 + 90000×6 + 7. That
            // is more than a pipe buffer holds, so Run has to read output while the process runs.
            // The 30-second Wait turns a hang into a failure.
            var moreThanThePipeHolds = Task.Run(() => CommandLineExecutor.Run("seq 100000"));
            Assert.True(moreThanThePipeHolds.Wait(System.TimeSpan.FromSeconds(30)));
            Assert.Equal(588895, moreThanThePipeHolds.Result.Length);
        }

        [Fact]
        public void ConnectionTroubleshooterLogsTheMissingTetheredAddressAndTriesFixingIt()
        {
            TestLog.Clear();
            new ConnectionTroubleshooter(SelfTestStrategy.LoggingAndTryFixing).DetectProblems();

            Assert.Contains("The expected IP address 169.254.153.2 does NOT exist.", TestLog.Messages(LogEventLevel.Warning));
            var information = TestLog.Messages(LogEventLevel.Information);
            Assert.Contains("IpAddressChecker now try to solve this issue.", information);
            Assert.DoesNotContain("FirewallChecker now try to solve this issue.", information);
            Assert.Contains("NetworkScanner will now start to scan computer's physical network states to see if all are good.", information);
            // Exactly one Debug event is expected, and its rendered message is empty.
            Assert.Equal(new[] { "" }, TestLog.Messages(LogEventLevel.Debug));
        }

        [Fact]
        public async Task ServicesTroubleshooterStartsTheServicesThatAreNotRunning()
        {
            EndServices();
            try
            {
                var troubleshooter = new ServicesTroubleshooter();
                await troubleshooter.CheckAndTryFixingAsync();
                // The troubleshooter's own checker keeps the result seen before fixing, so it
                // fails after the services were ended.
                Assert.False(troubleshooter.ServicesChecker.IsPassed);

                var checker = new ServicesChecker();
                // Services take time to start, so a fresh checker is polled up to 50 times, 100 ms
                // apart, until the assertion stops throwing.
                RetryActor.Do(() =>
                {
                    checker.Inspect();
                    Assert.True(checker.IsPassed);
                }, System.TimeSpan.FromMilliseconds(100), 50);
            }
            finally
            {
                EndServices();
            }
        }

        private static void EndServices()
        {
            foreach (var name in ServiceProcesses)
            foreach (var process in Process.GetProcessesByName(name))
                process.Kill(true);
        }
    }
}
