using Microsoft.Extensions.Logging;

namespace Pegasus.Common.Utilities.SelfTests
{
    /// <summary>
    /// Define a test the self Test SelfTest will always have
    /// </summary>
    public abstract class SelfTestBase : ISelfTest
    {
        internal readonly Microsoft.Extensions.Logging.ILogger Logger;

        /// <summary>
        /// Creat a class of the self test. The SelfTest Name and the description must be set in the override method to
        /// better track the test information.
        /// </summary>
        protected SelfTestBase()
        {
            // This runs before the derived constructor, so both stay empty, and log as blank text,
            // unless the derived constructor sets them.
            TestName = string.Empty;
            Description = string.Empty;

            // A test that has not yet been inspected reports neither passed nor complete.
            IsPassed = false;
            IsComplete = false;
            // The category is ISelfTest rather than the derived type, so every self test logs
            // under one shared category.
            Logger = CommonLogger.GetCurrent<ISelfTest>();
        }

        /// <summary>
        ///     To get the Test name which will less than 20 characters.
        ///     If too long the test name will not display properly.
        /// </summary>
        public string TestName { get; protected set; }

        /// <summary>
        ///     The description of what this test is supposed to do. The description will be use for logging
        /// </summary>
        public string Description { get; protected set; }

        /// <summary>
        ///     To get the test pass status.
        /// </summary>
        public bool IsPassed { get; protected set; }

        /// <summary>
        ///     To get the test Complete status
        /// </summary>
        public bool IsComplete { get; protected set; }

        /// <summary>
        /// Do the actual test inspect. Inspect will just examine the status.
        /// </summary>
        public virtual void Inspect()
        {
            // Overrides that skip the base call skip this log line.
            Logger.LogInformation(TestName + " will now start to " + Description + ".");
        }

        /// <summary>
        /// If the test has issue It will try to fix the issue. If nothing can be done, this function will be empty
        /// </summary>
        public virtual void TakeStep()
        {
            Logger.LogInformation(TestName + " now try to solve this issue.");
        }
    }    
}
