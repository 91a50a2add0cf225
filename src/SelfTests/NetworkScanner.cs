/*
 * Runs netstat through cmd, filtered by findstr to lines containing 169.254.153, and logs the
 * output at debug level; it sets no pass or completion state itself.
 */
using Microsoft.Extensions.Logging;

namespace Pegasus.Common.Utilities.SelfTests
{
    public class NetworkScanner : SelfTestBase
    {
        private const string FindTetheredConnectionCommand = "netstat -ano | findstr 169.254.153";

        public NetworkScanner()
        {
            TestName = "NetworkScanner";
            Description = "scan computer's physical network states to see if all are good";
        }

        public override void Inspect()
        {
            base.Inspect();

            string result = CommandLineExecutor.Run(FindTetheredConnectionCommand);
            Logger.LogDebug(result);
        }
    }
}
