/*
 * Checks whether the backend server processes are running and, on request, tries to start the
 * missing ones as services. Inspect looks up processes by name, records one flag per server and
 * sets IsPassed only when the measure, data and analysis servers are all found. TakeStep reads
 * those flags and runs a service start command for each of the three that was missing. Call
 * Inspect before TakeStep, since TakeStep acts only on the flags the last Inspect left behind.
 */
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Pegasus.Common.Utilities.SelfTests
{
    /// <summary>
    ///     ServicesChecker checks that the needed backend services are running
    /// </summary>
    public class ServicesChecker : SelfTestBase
    {
        /// <summary>
        /// These service names go to the start command and differ from the process names Inspect
        /// searches for, so each pair must be kept in step by hand.
        /// </summary>
        private const string MeasureServerServiceName = "BrimerelScientificEvberenOneMeasureServer";
        private const string DataServerServiceName = "BrimerelScientificEvberenOneDataServer";
        private const string AnalysisServerServiceName = "BrimerelScientificEvberenOneAnalysisServer";
        /// <summary>
        /// Composite format string whose {0} takes a service name, so MeasureServerServiceName
        /// yields "sc start " followed by that name.
        /// </summary>
        private const string ServiceStartCommand = "sc start {0}";

        /// <summary>
        /// Written by Inspect and read by TakeStep; all start false, so a TakeStep call before any
        /// Inspect tries to start all three services.
        /// </summary>
        private bool _isMeasureServerRunning;
        private bool _isDataServerRunning;
        private bool _isAnalysisServerRunning;
        private bool _isInstrumentServerRunning;

        /// <summary>
        /// SeflTest Service Checker
        /// </summary>
        public ServicesChecker()
        {
            TestName = "ServicesChecker";
            Description = "check to see if all the services are running";
        }

        /// <summary>
        /// To get the measure server running status
        /// </summary>
        public bool IsMeasureServerRunning
        {
            // A value set here lasts until the next Inspect overwrites it, and it decides whether
            // TakeStep tries to start this service.
            get => _isMeasureServerRunning; set => _isMeasureServerRunning = value;
        }

        /// <summary>
        /// To get the data server running status
        /// </summary>
        public bool IsDataServerRunning
        {
            get => _isDataServerRunning; set => _isDataServerRunning = value;
        }

        /// <summary>
        /// To get the Analysis server running status
        /// </summary>
        public bool IsAnalysisServerRunning
        {
            get => _isAnalysisServerRunning; set => _isAnalysisServerRunning = value;
        }

        /// <summary>
        ///     Do the services inspection for now it will include only the measure data and analysis server.
        /// </summary>
        public override void Inspect()
        {
            base.Inspect();

            // Any() is true when at least one process with exactly this name exists, however many
            // instances there are.
            _isMeasureServerRunning = Process.GetProcessesByName("Pegasus.Backend.Services.MeasureServer").Any();
            _isDataServerRunning = Process.GetProcessesByName("Pegasus.Backend.Services.DataServer").Any();
            _isAnalysisServerRunning = Process.GetProcessesByName("Pegasus.Backend.Services.AnalysisServer").Any();
            _isInstrumentServerRunning = Process.GetProcessesByName("Pegasus.Backend.Services.InstrumentServer").Any();

            // Only these three flags decide the result.
            if (_isMeasureServerRunning && _isDataServerRunning && _isAnalysisServerRunning)
            {
                Logger.LogInformation("All EvbeRen One services are running.");
                IsPassed = true;
            }
            else
            {
                // Cleared explicitly so that a repeated Inspect after an earlier pass reports the
                // current state.
                IsPassed = false;
                if (!_isMeasureServerRunning)
                {
                    Logger.LogWarning("The EvbeRen One service MeasureServer is NOT running.");
                }

                if (!_isDataServerRunning)
                {
                    Logger.LogWarning("The EvbeRen One service DataServer is NOT running.");
                }

                if (!_isAnalysisServerRunning)
                {
                    Logger.LogWarning("The EvbeRen One service AnalysisServer is NOT running.");
                }
            }

            // Set whether or not the check passed; it marks only that the inspection ran.
            IsComplete = true;

        }

        /// <summary>
        /// Take step to solve the problem
        /// </summary>
        public override void TakeStep()
        {
            base.TakeStep();
            // Relies on the last Inspect; TakeStep neither re-checks the processes nor updates
            // IsPassed, so run Inspect again to learn whether a start worked.
            if (!_isMeasureServerRunning)
            {

                //If not, try to start it
                Logger.LogInformation("Try to start MeasureServer service. Service Name: " + MeasureServerServiceName + ".");
                // The command's output is only logged at debug level and changes no flag.
                string result = CommandLineExecutor.Run(string.Format(ServiceStartCommand, MeasureServerServiceName));
                Logger.LogDebug(result);
            }

            if (!_isDataServerRunning)
            {
                Logger.LogInformation("Try to start DataServer service. Service Name: " + DataServerServiceName + ".");
                string result = CommandLineExecutor.Run(string.Format(ServiceStartCommand, DataServerServiceName));
                Logger.LogDebug(result);
            }

            if (!_isAnalysisServerRunning)
            {
                Logger.LogInformation("Try to start AnalysisServer service. Service Name: " +
                                      AnalysisServerServiceName + ".");

                string result = CommandLineExecutor.Run(string.Format(ServiceStartCommand, AnalysisServerServiceName));
                Logger.LogDebug(result);
            }
        }
    }
}
