/*
 * Asks the current process to close its main window. Only if that close message was sent does it
 * signal a named event whose name is built from this class's full name, releasing a waiter on that
 * name. Failures are logged when a logger is given and otherwise swallowed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace Pegasus.Common.Utilities
{
    public class ProcessHelper
    {
        public static readonly string EventName = $"{typeof(ProcessHelper).FullName}.RelaunchEvent";

        public static void Restart(ILogger logger = null)
        {
            try
            {
                using (var process = Process.GetCurrentProcess())
                {
                    if (process.CloseMainWindow())
                    {
                        new EventWaitHandle(false, EventResetMode.AutoReset, EventName).Set();
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.LogError(ex, "Problem restarting process");
            }
        }
    }
}
