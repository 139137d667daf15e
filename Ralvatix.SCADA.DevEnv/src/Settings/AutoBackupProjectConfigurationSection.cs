/*
 * Stores the development environment's auto-backup options as a configuration section named by
 * SectionName, keeping both values as strings. SetAutosaveBackupSettings is the typed way to write
 * them, and it checks the saving period before storing it.
 */
using Ralvatix.Tools.Utilities;
using System.Configuration;

namespace Ralvatix.SCADA.Devenv.Settings
{
	/// <summary>
	/// Implements devenv settings section.
	/// </summary>
    internal class AutoBackupProjectConfigurationSection: ConfigurationSection
	{
		#region Public static fields

		public const string SectionName = "autoBackupProject";
		#endregion

        #region Construction

        public AutoBackupProjectConfigurationSection()
        {
            // MachineToLocalUser lets the section be defined at machine, application, roaming-user
            // or local-user level, so a per-user configuration file can hold these settings.
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }
		#endregion

		#region Public methods

		public void SetAutosaveBackupSettings(bool isAutosave, int savingPeriod)
		{
			Constraints.CheckNotNull(isAutosave, @"isAutosave");
			Constraints.CheckNotNull(savingPeriod, @"savingPeriod");

			IsAutosave = isAutosave.ToString();

			// When autosave is off, only the flag is written and any stored period stays as it
			// was. Periods from 10 to 3600 inclusive are kept, and anything else becomes 10: for
			// example, 5 and 3601 both give "10", while 3600 gives "3600".
			if (isAutosave)
			{
				if (savingPeriod >= 10 && savingPeriod <= 3600)
				{
					SavingPeriod = savingPeriod.ToString();
				}
				else
					SavingPeriod =  "10"; //default value for saving period
			}
		}

		#endregion

        #region Properties properties

        /// <summary>
        /// Gets or sets is autosave
        /// </summary>
        [ConfigurationProperty("isAutosave", IsRequired = false)]
        public string IsAutosave
        {
            get
            {
                string _isAutosave = (string)this["isAutosave"];
                // A missing attribute reads as an empty string here, while the SavingPeriod getter
                // returns the raw value.
                if (_isAutosave == null)
                    return string.Empty;
                return _isAutosave;
            }

            set 
            {
                this["isAutosave"] = value;
            }
        }

        /// <summary>
        /// Gets or sets saving period
        /// </summary>
        [ConfigurationProperty("savingPeriod", IsRequired = false)]
        public string SavingPeriod
        {
            get
            {
                return (string)this["savingPeriod"];
            }

            set
            {
                this["savingPeriod"] = value;
            }
        }
		#endregion
	}
}
