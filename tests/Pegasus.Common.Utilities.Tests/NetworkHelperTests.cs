/*
 * Tests NetworkHelper through INetworkUtilities. The test writes one account line to a temp file
 * and points PEGASUS_LOGON_ACCOUNTS at it through libc setenv. It then expects the backslash form
 * and the user@domain form of the same account to pass with the right password, and a password
 * differing only in case to fail.
 */
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Xunit;

namespace Pegasus.Common.Utilities.Tests
{
    public class NetworkHelperTests
    {
        // The logon stand-in reads its account list from the process environment, which
        // Environment.SetEnvironmentVariable does not change on Linux.
        [DllImport("libc", CharSet = CharSet.Ansi)]
        private static extern int setenv(string name, string value, int overwrite);

        [Fact]
        public void VerifyPasswordAcceptsOnlyTheListedAccountWithItsPassword()
        {
            var accounts = Path.GetTempFileName();
            File.WriteAllText(accounts, "LAB\\operator:Secret 1\n");
            // Passing 1 as overwrite replaces any value an earlier test in the same process set.
            setenv("PEGASUS_LOGON_ACCOUNTS", accounts, 1);
            INetworkUtilities network = new NetworkHelper();

            Assert.True(network.VerifyPassword("LAB\\operator", new NetworkCredential("", "Secret 1").SecurePassword));
            // "lab" is lowercase here but must still match LAB, so the domain comparison ignores
            // case while the password comparison does not.
            Assert.True(network.VerifyPassword("operator@lab", new NetworkCredential("", "Secret 1").SecurePassword));
            Assert.False(network.VerifyPassword("LAB\\operator", new NetworkCredential("", "secret 1").SecurePassword));
            File.Delete(accounts);
        }
    }
}
