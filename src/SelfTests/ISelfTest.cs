namespace Pegasus.Common.Utilities.SelfTests
{
    /// <summary>
    /// Define how the test strategy will be use in case of a issue.
    /// </summary>
    public enum SelfTestStrategy
    {
        /// <summary>
        /// Only logging the Issue 
        /// </summary>
        LoggingIssueOnly,
        /// <summary>
        /// Logging the Issue and notify the customer
        /// </summary>
        LoggingAndNotify,
        /// <summary>
        /// Logging the Issue and try to fix the issue
        /// </summary>
        LoggingAndTryFixing
    };

    /// <summary>
    /// Define the operation All Self Test will use regardless of liquid type,volume and data type etc.
    /// The class which implement all self test must implement this interface.
    /// </summary>
    public interface ISelfTest
    {
        /// <summary>
        /// To get the Test name which will less than 20 characters.
        /// If too long the test name will not display properly.
        /// </summary>
        string TestName { get; }
        
        /// <summary>
        /// The description of what this test is supposed to do. The description will be use for logging
        /// </summary>
        string Description { get; }

        /// <summary>
        ///  To get the test pass status.
        /// </summary>
        bool IsPassed { get; }

        /// <summary>
        /// To get the test Complete status
        /// </summary>
        bool IsComplete { get; }

        /// <summary>
        /// Do the actual test inspect. Inspect will just examine the status.
        /// </summary>
        void Inspect();

        /// <summary>
        /// If the test has issue It will try to fix the issue. If nothing can be done, this function will be empty
        /// </summary>
        void TakeStep();
    };
}
