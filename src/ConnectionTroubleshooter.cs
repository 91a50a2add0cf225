/*
 * Runs a fixed sequence of connection self-tests: IP address, then firewall, then network scan. It
 * logs a start message, and under the fixing strategy it asks each test that finished and failed
 * to take its remedial step.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pegasus.Common.Utilities.SelfTests;

namespace Pegasus.Common.Utilities
{
    public class ConnectionTroubleshooter
    {
        private readonly IList<ISelfTest> _selfTests;

        public ConnectionTroubleshooter()
        {
            _selfTests = new List<ISelfTest>
                            {
                                new IpAddressChecker(),
                                new FirewallChecker(),
                                new NetworkScanner()
                            };

            // The default strategy only inspects and logs; TakeStep is called only when
            // InspectStrategy is LoggingAndTryFixing.
            InspectStrategy = SelfTestStrategy.LoggingIssueOnly;
        }

        public ConnectionTroubleshooter(SelfTestStrategy inspectStrategy)
            : this()
        {
            InspectStrategy = inspectStrategy;
        }

        public SelfTestStrategy InspectStrategy { get; set; }

        public void DetectProblems()
        {
            CommonLogger.GetCurrent<ConnectionTroubleshooter>()
                        .LogInformation("Start to detect connection problems between computer and instrument.");

            // inspect all issues
            foreach (var st in _selfTests)
            {
                st.Inspect();

                // A test that did not mark itself complete is not offered a fix, even if it has
                // not passed.
                if (st.IsComplete && !st.IsPassed)
                {
                    if (InspectStrategy == SelfTestStrategy.LoggingAndTryFixing)
                        st.TakeStep();
                }
            }
        }
    }
}
