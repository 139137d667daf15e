/*
 * Collects, as constants, the fixed file names of the configurator executable, the security data
 * file and the server settings and configuration files.
 */
namespace Ralvatix.TDS.Tools
{
    public class WTFileNames
    {
        public const string WTConfiguratorName = "WT.Configurator.X.exe";

        public const string WTSecurityFileName = "WT.Server.dat";

        public const string WTServerSettingsName = "WT.Settings.config";

        public const string WTServerSettingsListName = "WT.Server.SettingsList.config";

        public const string WTServerConfiguration = "WTServer.config";
    }
}
