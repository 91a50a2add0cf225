/*
 * Frames strings on a stream as a two-byte high-byte-first length followed by that many bytes of
 * UTF-16 text. PipeClient writes messages and PipeServer reads them this way, and disposing an
 * instance disposes the wrapped stream.
 */
using System;
using System.IO;
using System.Text;

namespace Pegasus.Common.Utilities
{
    public class StreamString : IDisposable
    {
        private readonly Stream _ioStream;
        private readonly UnicodeEncoding _streamEncoding;

        public StreamString(Stream ioStream)
        {
            _ioStream = ioStream;
            _streamEncoding = new UnicodeEncoding();
        }

        public string ReadString()
        {
            // Example: prefix bytes 1 and 44 give 1*256+44 = 300 bytes, which is 150 UTF-16
            // characters.
            var len = _ioStream.ReadByte() * 256;
            len += _ioStream.ReadByte();
            var inBuffer = new byte[len];
            _ioStream.Read(inBuffer, 0, len);

            return _streamEncoding.GetString(inBuffer);
        }

        public int WriteString(string outString)
        {
            var outBuffer = _streamEncoding.GetBytes(outString);
            var len = outBuffer.Length;
            // Encoded text longer than 65535 bytes is cut to that many bytes, because the prefix
            // holds only 16 bits.
            if (len > UInt16.MaxValue)
            {
                len = UInt16.MaxValue;
            }
            _ioStream.WriteByte((byte)(len / 256));
            _ioStream.WriteByte((byte)(len & 255));
            _ioStream.Write(outBuffer, 0, len);
            _ioStream.Flush();

            // Counts the full encoded length plus the two prefix bytes.
            return outBuffer.Length + 2;
        }

        public void Dispose()
        {
            _ioStream?.Dispose();
        }
    }
}
