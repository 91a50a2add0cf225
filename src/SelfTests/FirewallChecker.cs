/*
 * Self-test that only sets its name and description; Inspect and TakeStep defer entirely to
 * SelfTestBase.
 */
namespace Pegasus.Common.Utilities.SelfTests
{
    public class FirewallChecker : SelfTestBase
    {
        public FirewallChecker()
        {
            TestName = "FirewallChecker";
            Description = "check to see if the port [2020] is being allowed by the system firewall";
        }

        public override void Inspect()
        {
            base.Inspect();
        }

        public override void TakeStep()
        {
            base.TakeStep();
        }
    }
}
