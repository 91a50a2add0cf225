/*
 * Passes when any IPv4 address resolved for this computer's host name equals a fixed address. It
 * logs every address it sees, and warnings when the match is missing. It then marks itself
 * complete, which lets the troubleshooter consider a fix.
 */
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Pegasus.Common.Utilities.SelfTests
{
    public class IpAddressChecker : SelfTestBase, ISelfTest
    {
        private const string ExpectedIpAddress = "169.254.153.2";

        public IpAddressChecker()
        {
            TestName = "IpAddressChecker";
            Description = "check to see if the tethered ip address [169.254.153.2] is being allocated successfully";
        }

        public override void Inspect()
        {
            base.Inspect();

            var hostName = Dns.GetHostName(); // Retrieving the host name
            Logger.LogInformation($"The current computer's host name is : [{hostName}].");

            // Maybe there might exactly more than one ip addr with AddressFamily.InterNetwork type  
            var filteredList = Dns.GetHostEntry(hostName).AddressList.Where(a => a.AddressFamily == AddressFamily.InterNetwork);

            foreach (var ip in filteredList)
            {
                Logger.LogInformation($"The current computer's IP Address: [{ip}].");
                // Compared as text, so the dotted string must match exactly; this method only ever
                // sets IsPassed, never clears it.
                if (ip.ToString() == ExpectedIpAddress)
                {
                    IsPassed = true;
                }
            }

            if (!IsPassed)
            {
                Logger.LogWarning($"The expected IP address {ExpectedIpAddress} does NOT exist.");

                Logger.LogWarning("The connection between computer and instrument can NOT be established.");
            }

            IsComplete = true;
        }

        public override void TakeStep()
        {
            base.TakeStep();
        }
    }
}
