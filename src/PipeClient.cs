/*
 * Sends a single string to a local named pipe. Connect must be called first and blocks until the
 * server accepts. Send then writes one length-prefixed message through StreamString and closes the
 * pipe, so each connection carries exactly one message.
 */
using System;
using System.IO.Pipes;

namespace Pegasus.Common.Utilities
{
    public class PipeClient
    {
        private NamedPipeClientStream _pipeClient;
        public void Connect(string pipeServer)
        {
            _pipeClient =
                    new NamedPipeClientStream(".", pipeServer, PipeDirection.InOut,
                        PipeOptions.None);

            Console.WriteLine("Connecting to server...\n");
            _pipeClient.Connect();
        }

        public void Send(string data)
        {
            var ss = new StreamString(_pipeClient);
            ss.WriteString(data);
            _pipeClient.Close();
        }
    }
}
