/*
 * Runs the ServicesChecker self-test on a thread-pool task and calls TakeStep when the inspection
 * completes without passing. The same checker instance is reused for every call, and its
 * exceptions surface through the returned Task.
 */
using Pegasus.Common.Utilities.SelfTests;
using System.Threading.Tasks;

namespace Pegasus.Common.Utilities
{
    public class ServicesTroubleshooter
    {
        #region Ctors

        public ServicesTroubleshooter()
        {
            ServicesChecker = new ServicesChecker();
        }

        #endregion

        #region Fields

        public readonly ServicesChecker ServicesChecker;

        #endregion

        #region Methods

        public Task CheckAndTryFixingAsync()
        {
            return Task.Factory.StartNew(() =>
            {
                ServicesChecker.Inspect();
                if (ServicesChecker.IsComplete && !ServicesChecker.IsPassed)
                {
                    ServicesChecker.TakeStep();
                }
            });
        }

        #endregion
    }
}
