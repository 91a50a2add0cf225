/*
 * Holds one process-wide Serilog configuration and Microsoft logger factory. A SetupForSerilog
 * overload must run first: it builds the static Serilog logger and attaches it to the factory.
 * After that, GetCurrent hands out category loggers from that factory.
 */
using Microsoft.Extensions.Logging;
using Serilog;
using System;
using System.Diagnostics.CodeAnalysis;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace Pegasus.Common.Utilities
{
    public static class CommonLogger
    {
        public static readonly LoggerFactory SerilogLoggerFactory = new LoggerFactory();

        public static readonly LoggerConfiguration SerilogLoggerConfiguration = new LoggerConfiguration();

        public static void SetupForSerilog()
        {
            // Settings come from the application's appSettings, and every event gets a HostName
            // property holding this machine's DNS host name.
            Log.Logger = SerilogLoggerConfiguration
                .ReadFrom.AppSettings()
                .Enrich.WithProperty("HostName", System.Net.Dns.GetHostName(), false)
                .CreateLogger();

            SerilogLoggerFactory.AddSerilog();
        }

        public static void SetupForSerilog(Action<LoggerConfiguration> setup)
        {
            // A null setup leaves the shared configuration as it is, and this overload reads no
            // appSettings.
            setup?.Invoke(SerilogLoggerConfiguration);
            Log.Logger = SerilogLoggerConfiguration.CreateLogger();
            SerilogLoggerFactory.AddSerilog();
        }

        public static ILogger GetCurrent<T>()
        {
            return SerilogLoggerFactory.CreateLogger(typeof(T));
        }

        public static ILogger GetCurrent(string categoryName)
        {
            return SerilogLoggerFactory.CreateLogger(categoryName);
        }

        public static ILogger GetCurrent(Type type)
        {
            return SerilogLoggerFactory.CreateLogger(type);
        }
    }
}
