/*
 * Produces a 32-byte SHA-256 hash, either of raw bytes or of a value's UTF-8 TypeSerializer text,
 * so a value's hash changes whenever its serialized form does.
 */
using System.Security.Cryptography;

namespace Pegasus.Common.Utilities
{
    public static class SignatureHelper
    {
        public static byte[] ComputeHash<T>(T data)
        {
            var dataBytes = data.SerializeToBytes();
            return ComputeHash(dataBytes);
        }

        public static byte[] ComputeHash(byte[] dataBytes)
        {
            using (var p = new SHA256Managed())
            {
                return p.ComputeHash(dataBytes);
            }
        }
    }
}
