/*
 * Runs a background loop that accepts one client at a time on a named pipe, reads a single
 * length-prefixed string and hands it to a caller-supplied callback on a separate task. Stop
 * cancels the loop and then connects to the pipe itself. The loop is otherwise blocked waiting for
 * a connection and would not see the cancellation.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Pipes;

namespace Pegasus.Common.Utilities
{
    public class PipeServer
    {
        private readonly string _name;
        /// <summary>
        /// Passed as the maximum number of server instances for this pipe name; the constructor
        /// always replaces the initial 8.
        /// </summary>
        private readonly int _numThreads = 8;
        private bool _isServerRunning;

        private readonly CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private Task _task;

        public PipeServer(string name, int numThreads)
        {
            _name = name;
            _numThreads = numThreads;
        }

        public void Run(Action<string> threadProc)
        {
            if (_isServerRunning)
            {
                Console.WriteLine("Server is running.");
                return;
            }

            _isServerRunning = true;

            _task = Task.Factory.StartNew(() =>
                {
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        // A new server instance is created for each iteration and closed after one
                        // request.
                        var outPipe = new NamedPipeServerStream(_name, PipeDirection.InOut, _numThreads);

                        outPipe.WaitForConnection();

                        // Reached after Stop's own connection; returning here leaves the lambda
                        // and skips the flag reset below, which Stop has already done.
                        if (_cancellationTokenSource.IsCancellationRequested)
                            return;

                        Console.WriteLine("Client connected.");

                        try
                        {
                            string requestString;
                            // Disposing the StreamString also disposes the pipe stream.
                            using (var ss = new StreamString(outPipe))
                            {
                                requestString = ss.ReadString();
                            }

                            Console.WriteLine("Request received. Content " + requestString);
                            // The callback is not awaited, so the loop can accept the next client
                            // at once, and exceptions from the callback are not observed here.
                            Task.Run(() => threadProc(requestString));
                        }
                        // Catch the IOException that is raised if the pipe is broken or disconnected.
                        catch (IOException e)
                        {
                            Console.WriteLine("ERROR: {0}", e.Message);
                        }

                        outPipe.Close();
                    }

                    _isServerRunning = false;
                }, _cancellationTokenSource.Token);
        }

        public void Stop()
        {
            _cancellationTokenSource.Cancel(throwOnFirstException: false);
            _isServerRunning = false;
            ConnectToSelf();
        }

        void ConnectToSelf()
        {
            var p = new NamedPipeClientStream(".", _name, PipeDirection.InOut, PipeOptions.None);
            p.Connect();
            p.Dispose();
        }
    }
}
