/*
 * Reads application settings directly from the configuration file's appSettings section through
 * ConfigurationManager, offering lookup by key and the list of keys.
 */
using System.Collections.Generic;
using System.Configuration;

namespace Obmevia.Libraries.Common
{
    public class AppSettings : IAppSettings
    {
        public string this[string key]
        {
            get { return ConfigurationManager.AppSettings[key]; }
        }

        public IEnumerable<string> Keys
        {
            get { return ConfigurationManager.AppSettings.AllKeys; }
        }
    }
}
