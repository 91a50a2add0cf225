using Pegasus.Common.Utilities;
using Pegasus.Common.Utilities.SelfTests;

// Logging from App.config, then the connection and backend-service self-tests, which log what they find and fix.
CommonLogger.SetupForSerilog();

new ConnectionTroubleshooter(SelfTestStrategy.LoggingAndTryFixing).DetectProblems();
// Wait blocks until the check and any service starts finish.
new ServicesTroubleshooter().CheckAndTryFixingAsync().Wait();
