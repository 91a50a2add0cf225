// Stand-in for Serilog.Settings.AppSettings: ReadFrom.AppSettings() reads the appSettings keys that begin
// with "serilog:" from the program's config file and hands them, prefix removed, to ReadFrom.KeyValuePairs.
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Serilog.Configuration;

namespace Serilog
{
    public static class AppSettingsExtensions
    {
        private const string Prefix = "serilog:";

        public static LoggerConfiguration AppSettings(this LoggerSettingsConfiguration settingConfiguration)
        {
            var settings = ConfigurationManager.AppSettings;
            return settingConfiguration.KeyValuePairs(settings.AllKeys
                .Where(key => key.StartsWith(Prefix))
                .Select(key => new KeyValuePair<string, string>(key.Substring(Prefix.Length), settings[key])));
        }
    }
}
