/*
 * Checks a user name and password against Windows by calling LogonUser through P/Invoke.
 * VerifyPassword splits a domain-qualified name into user and domain, turns the SecureString into
 * a plain string with the Decrypt extension, and asks advapi32 for a network logon. A successful
 * logon yields a token wrapped in SafeTokenHandle, which closes it through kernel32 CloseHandle.
 * The token is disposed at once, because only the outcome of the logon matters.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;

namespace Client.Utilities
{
    /// <summary>
    /// Verifies a user's password through the Windows logon.
    /// </summary>
    public static class NetworkUtilities
    {
        public static bool VerifyPassword(string userName, SecureString password)
        {
            // Stays null when the name has neither a backslash nor an @ separator.
            string domain = null;

            Match match = Regex.Match(userName, @"(.+)\\(.+)");
            if (match.Success)
            {
                userName = match.Result("$2");
                domain = match.Result("$1");
            }
            else
            {
                // Tried only when there is no backslash. "operator@lab" gives user operator and
                // domain lab; again the last @ splits.
                match = Regex.Match(userName, @"(.+)@(.+)");
                if (match.Success)
                {
                    userName = match.Result("$1");
                    domain = match.Result("$2");
                }
            }

            RobsonWin32.SafeTokenHandle handle;
            // A false return means the logon was refused, and the handle is then not touched.
            if (!RobsonWin32.Advapi32.LogonUser(userName, domain, password.Decrypt(), RobsonWin32.Logon32Type.Network,
                    RobsonWin32.Logon32Provider.Default, out handle))
                return false;

            // Disposing releases the token through ReleaseHandle, which calls CloseHandle.
            handle.Dispose();
            return true;
        }

        /// <summary>
        /// Gives the plain string of a SecureString.
        /// </summary>
        public static string Decrypt(this SecureString secureString)
        {
            // Copies the SecureString into unmanaged memory as UTF-16. The finally block zeroes
            // and frees that buffer even if reading it throws.
            var pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
            try
            {
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }

    /// <summary>
    /// The Win32 logon API.
    /// </summary>
    public static class RobsonWin32
    {
        /// <summary>
        /// Each value is passed to LogonUser as the dwLogonType integer; VerifyPassword uses only
        /// Network.
        /// </summary>
        public enum Logon32Type
        {
            Interactive = 2,
            Network = 3,
            Batch = 4,
            Service = 5,
            Unlock = 7,
            NetworkCleartext = 8,
            NewCredentials = 9
        }

        public enum Logon32Provider
        {
            Default = 0
        }

        /// <summary>
        /// Zero and -1 count as invalid handles. base(true) makes the instance own the handle, so
        /// it is closed on dispose or finalization. The interop marshaller uses the private
        /// constructor when it fills the out parameter.
        /// </summary>
        public sealed class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
        {
            private SafeTokenHandle()
                : base(true)
            {
            }

            [DllImport("kernel32.dll", SetLastError = true)]
            private static extern bool CloseHandle(IntPtr handle);

            protected override bool ReleaseHandle()
            {
                return CloseHandle(handle);
            }
        }

        public static class Advapi32
        {
            /// <summary>
            /// CharSet.Unicode binds to LogonUserW. SetLastError keeps the Win32 error code
            /// available to Marshal.GetLastWin32Error, though VerifyPassword reads only the bool.
            /// </summary>
            [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword,
                Logon32Type dwLogonType, Logon32Provider dwLogonProvider, out SafeTokenHandle phToken);
        }
    }
}
