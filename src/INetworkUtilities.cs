using System.Security;

namespace Pegasus.Common.Utilities
{
    /// <summary>
    /// Defines the interface for NetworkUtilities
    /// </summary>
    public interface INetworkUtilities
    {
        /// <summary>
        /// Verify the user's domain password against the registered instrument domain server.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>True if success, false if username/password not match.</returns>
        bool VerifyPassword(string userName, SecureString password);
    }
}
