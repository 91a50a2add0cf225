using Client.Utilities;
using Microsoft.Win32.SafeHandles;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;

namespace Pegasus.Common.Utilities
{
    public class NetworkHelper : INetworkUtilities
    {
        /// <summary>
        /// Passed as the logon provider argument; zero selects the system default provider.
        /// </summary>
        private const int Logon32ProviderDefault = 0;
        private const int Logon32LogonInteractive = 2;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern bool LogonUser(string lpszUsername,
            string lpszDomain, string lpszPassword,
            int dwLogonType, int dwLogonProvider, out SafeAccessTokenHandle phToken);

        public bool VerifyPassword(string userName, SecureString password)
        {
            return NetworkUtilities.VerifyPassword(userName, password);
        }

        public static SafeAccessTokenHandle LogonUser(string username, SecureString password, RobsonWin32.Logon32Type logonType)
        {
            if (username == null)
                throw new ArgumentNullException("username");
            if (!Enum.IsDefined(typeof(RobsonWin32.Logon32Type), logonType))
                throw new InvalidEnumArgumentException("logonType", (int)logonType, typeof(RobsonWin32.Logon32Type));

            string domain = null;

            // The first group is greedy, so the split happens at the last backslash:
            // "corp\sub\alice" yields domain "corp\sub" and user "alice".
            Match match = Regex.Match(username, @"(.+)\\(.+)");
            if (match.Success)
            {
                username = match.Result("$2");
                domain = match.Result("$1");
            }
            else
            {
                // Tried only when the backslash form did not match. The split falls at the last
                // '@', so "a@b@c" gives user "a@b" and domain "c"; a plain name leaves domain
                // null.
                match = Regex.Match(username, @"(.+)@(.+)");
                if (match.Success)
                {
                    username = match.Result("$1");
                    domain = match.Result("$2");
                }
            }

            SafeAccessTokenHandle handle;
            // The password goes to the native call as the string from Decrypt; on success the
            // caller receives the token handle and is responsible for it.
            if (!LogonUser(username, domain, password.Decrypt(), (int)logonType, Logon32ProviderDefault, out handle))
            {
                // GetLastWin32Error returns the logon failure code here because the import sets
                // SetLastError = true.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            return handle;
        }

        private static RobsonWin32.SafeTokenHandle LogonUser(string username, string domain, SecureString password, RobsonWin32.Logon32Type logonType)
        {
            if (username == null)
                throw new ArgumentNullException("username");
            if (!Enum.IsDefined(typeof(RobsonWin32.Logon32Type), logonType))
                throw new InvalidEnumArgumentException("logonType", (int)logonType, typeof(RobsonWin32.Logon32Type));

            RobsonWin32.SafeTokenHandle handle;
            // Unlike the public overload, this one accepts a null password and passes it through
            // as null.
            if (!RobsonWin32.Advapi32.LogonUser(username, domain, (password != null) ? password.Decrypt() : null, logonType, RobsonWin32.Logon32Provider.Default, out handle))
                throw new Win32Exception();

            return handle;
        }
    }
}
