/*
 * Runs one command line through a hidden cmd.exe and returns what it wrote to standard output, or
 * the exception message if starting or talking to the process fails.
 */
using System;
using System.Diagnostics;

namespace Pegasus.Common.Utilities
{
    public static class CommandLineExecutor
    {
        public static string Run(string commandLine)
        {
            try
            {
                var p = new Process
                {
                    StartInfo =
                    {
                        FileName = "cmd.exe",
                        RedirectStandardInput = true,
                        RedirectStandardOutput = true,
                        CreateNoWindow = true,
                        UseShellExecute = false
                    }
                };

                p.Start();

                p.StandardInput.WriteLine(commandLine);
                p.StandardInput.Flush();
                // Closing standard input ends cmd's input, so it exits after the command and
                // ReadToEnd below can reach the end of the stream.
                p.StandardInput.Close();
                var output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
