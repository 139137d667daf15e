using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using System.Collections.Generic;

namespace Ralvatix.Tools.Logging
{
	/// <summary>
	/// Global configuration section for <see cref="Log"/>.
	/// </summary>
	public class LogGlobalConfigurationItem : IConfigurationItem, IDirtyState, IHelpAvailable
	{
		/// <summary>
		/// The collection type is repeated in the CollectionType override below, and the two must
		/// agree. Elements are keyed by trace source name, so a second entry with the same name
		/// replaces the first instead of adding a duplicate.
		/// </summary>
		[ConfigurationCollection( typeof( TraceSourceConfigurationElement ), CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap )]
		public class TraceSourceElementCollection : TypedConfigurationElementCollection<TraceSourceConfigurationElement>
		{
			public override ConfigurationElementCollectionType CollectionType
			{
				get
				{
        				return ConfigurationElementCollectionType.AddRemoveClearMap;
				}
			}

			/// <summary>
			/// The key is the trace source name, and the indexer lookup in ApplyChanges depends on
			/// it. Renaming the key attribute would turn every save into an add instead of an
			/// update.
			/// </summary>
			protected override object GetElementKey(ConfigurationElement element)
			{
				return ((TraceSourceConfigurationElement)element).Name;
			}
		}

		public class LogGlobalConfigurationSection : ConfigurationSectionWithCachedProperties
		{
			public LogGlobalConfigurationSection()
			{
				// MachineToLocalUser lets the section be stored in the per-user roaming and local
				// files. The item opens and saves those files with PerUserRoamingAndLocal, and a
				// narrower setting would make that fail.
				SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
			}

			[ConfigurationProperty( "logFileFolder" )]
			public string LogFileFolder
			{
				get
				{
					return (string)this[ "logFileFolder" ];
				}
				set
				{
					// The value is validated before the raw property is touched, so an invalid
					// path throws and the stored value stays unchanged.
					Constraints.CheckPath( value, "LogFileFolder" );
					this[ "logFileFolder" ] = value;
				}
			}

			[ConfigurationProperty( "maxLogFileSize" )]
			public long MaxLogFileSize
			{
				get
				{
					return (long)this[ "maxLogFileSize" ];
				}
				set
				{
					// The accepted range is MinLogFileSize..MaxMaxLogFileSize, that is
					// 10240..104857600 bytes. A value outside it throws, and nothing is written.
					Constraints.CheckBounds( value, MinLogFileSize, MaxMaxLogFileSize, "MaxLogFileSize" );
					this[ "maxLogFileSize" ] = value;
				}
			}

            [ConfigurationProperty("traceSources")]
            public LogGlobalConfigurationItem.TraceSourceElementCollection TraceSources
            {
                get
                {
                    return (LogGlobalConfigurationItem.TraceSourceElementCollection)this["traceSources"];
                }
            }
		}

        public class TraceSourceConfigurationElement : ConfigurationElementWithCachedProperties
        {
            public TraceSourceConfigurationElement()
            {
            }

            public TraceSourceConfigurationElement(string name, SourceLevels levels)
            {
                Name = name;
                SourceLevels = levels;
            }

            [ConfigurationProperty("name", IsRequired = true)]
            public string Name
            {
                get
                {
                    return (string)this["name"];
                }
                set
                {
                    this["name"] = value;
                }
            }

            [ConfigurationProperty("sourceLevels", IsRequired = true)]
            public SourceLevels SourceLevels
            {
                get
                {
                    return (SourceLevels)this["sourceLevels"];
                }
                set
                {
                    this["sourceLevels"] = value;
                }
            }
        }

		/// <summary>
		/// The section name.
		/// </summary>
        public static readonly string SectionName = "Ralvatix.Tools.Logging";

		/// <summary>
		/// The minimum file size for log file (10KiB).
		/// </summary>
		public const long MinLogFileSize = 10 * 1024L;

		/// <summary>
		/// The maximum file size for log file (100MiB).
		/// </summary>
		public const long MaxMaxLogFileSize = 100 * 1024 * 1024L;

		/// <summary>
		/// The default log file size (5MiB).
		/// </summary>
		public const long DefaultLogFileSize = 5 * 1024 * 1024L;

		/// <summary>
		/// The default log folder.
		/// </summary>
		public static readonly string DefaultLogFolder = Path.Combine( HostConfiguration.Instance.LocalSettingsPath,
			LogFolderName );

		/// <summary>
		/// The log folder name.
		/// </summary>
		public const string LogFolderName = "Logs";

		/// <summary>
		/// The current log folder.
		/// </summary>
		private string m_logFolder = DefaultLogFolder;

		/// <summary>
		/// The maximum file size.
		/// </summary>
		private long m_maxLogFile = DefaultLogFileSize;

        /// <summary>
        /// The list of trace configurations.
        /// </summary>
        private readonly IList<TraceSourceSettings> m_traceSourcesSettingsList = new List<TraceSourceSettings>();

        /// <summary>
        /// The collection of trace sources settings.
        /// </summary>
		private readonly TraceSourceSettingsCollection m_traceSourcesSettings;

		/// <summary>
		/// The synchronization object.
		/// </summary>
		private readonly MultyThreadSynchronizer m_sync = new MultyThreadSynchronizer();

        /// <summary>
        /// Determine if the configuration item has changed.
        /// </summary>
        private bool m_isDirty;

		/// <summary>
		/// The constructor.
		/// </summary>
		public LogGlobalConfigurationItem()
        {
            Configuration configuration;
            // This named lock is shared with ApplyChanges. It keeps another process from writing
            // the user configuration while it is being read here.
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                configuration = HostConfiguration.Instance.OpenConfiguration( ConfigurationUserLevel.PerUserRoamingAndLocal );
            }
			LogGlobalConfigurationSection section =
				(LogGlobalConfigurationSection)configuration.Sections[SectionName];
			// When the section is absent, the field defaults stay in place: DefaultLogFolder, 5
			// MiB and an empty trace source list.
			if (section != null)
			{
				m_logFolder = section.LogFileFolder;
				m_maxLogFile = section.MaxLogFileSize;
                foreach (TraceSourceConfigurationElement element in section.TraceSources)
                {
                    m_traceSourcesSettingsList.Add( new TraceSourceSettings( element.Name, element.SourceLevels ) );
                }
			}
			// The collection wraps the same list and sync object that ApplyChanges reads. The list
			// must therefore be filled before this point and never replaced afterwards.
			m_traceSourcesSettings = new TraceSourceSettingsCollection( this, m_traceSourcesSettingsList, m_sync );
        }

		/// <summary>
		/// The name of folder for storing log files.
		/// </summary>
		/// <remarks>
		/// This property represents the path to the logging file.
		/// It is recommended to use the local store folder for this purpose. 
		/// Only absolute path may be defined.
		/// The value is <c>null</c> if there is no logging file.
		/// The default value is "Logs" subfolder of <see cref="HostConfiguration.LocalSettingsPath"/>.
		/// </remarks>
		[ConfigurationProperty( "logFileFolder" )]
		public string LogFileFolder
		{
			get
			{
				lock (m_sync)
				{
					return m_logFolder;
				}
			}
            set
            {
                // The path is checked before the lock is taken, so an invalid value throws and
                // leaves the folder and the dirty flag unchanged.
                Constraints.CheckPath( value, "LogFileFolder" );
                lock (m_sync)
                {
                    m_logFolder = value;
                }
                // The dirty flag is set outside the lock. It is set even when the new value equals
                // the old one.
                IsDirty = true;
            }
		}

		/// <summary>
		/// The maximum size (in bytes) of log file.
		/// </summary>
		/// <remarks>
		/// This property specifies the maximum size on the
		/// logging file. When the maximum given size is reached,
		/// the current log file is closed, a new file is created
		/// then the older active log file is deleted.<br/>
		/// Expected values are from <see cref="MinLogFileSize"/>
		/// to <see cref="MaxMaxLogFileSize"/>.
		/// The default log file size is <see cref="DefaultLogFileSize"/>.
		/// </remarks>
		[ConfigurationProperty( "maxLogFileSize" )]
		public long MaxLogFileSize
		{
			get
			{
				lock (m_sync)
				{
					return m_maxLogFile;
				}
			}
            set
            {
                // Out-of-range values throw here, before any state changes, and the dirty flag is
                // not set.
                Constraints.CheckBounds( value, MinLogFileSize, MaxMaxLogFileSize, "MaxLogFileSize" );
                lock (m_sync)
                {
                    m_maxLogFile = value;
                }
                IsDirty = true;
            }
		}

        /// <summary>
		/// The globally configured trace sources.
		/// </summary>
        public TraceSourceSettingsCollection TraceSources
		{
			get { return m_traceSourcesSettings; }
		}

        public static LogGlobalConfigurationItem Create()
        {
            return new LogGlobalConfigurationItem();
        }

		/// <summary>
		/// The full path to the configuration item.
		/// </summary>
		public string FullName
		{
			get
			{
				return Strings.LogGlobalConfigurationPath;
			}
        }

        /// <summary>
        /// The icon for the item.
        /// </summary>
        /// <remarks>
        /// The icon must have at least two images: 16 by 16 size, and 32 by 32 size.
        /// </remarks>
        public Icon Icon
        {
            get
            {
                return LR.GetIcon( "Debug.ico" );
            }
        }

        /// <summary>
		/// Create the editor control.
		/// </summary>
		/// <returns>The editor control.</returns>
		public Control CreateEditor()
		{
			// Pending log output is flushed first, so the editor starts from a log that is up to
			// date.
			Log.System.Flush();
			var control = new LogGlobalConfigurationEditorControl(this);
			return control;
		}

		/// <summary>
		/// Validate the editor data.
		/// </summary>
		/// <param name="message">The errot message.</param>
		/// <returns>True if data is valid.</returns>
		public bool Validate(out string message)
		{
			message = string.Empty;
			return true;
		}

		/// <summary>
		/// Apply the editor changes to the configuration item.
		/// </summary>
		public void ApplyChanges()
		{
            // This uses the same cross-process lock as the constructor. The open, the modify and
            // the save happen as one step, so concurrent writers cannot interleave.
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                Configuration configuration = 
                    HostConfiguration.Instance.OpenConfiguration( ConfigurationUserLevel.PerUserRoamingAndLocal );
                LogGlobalConfigurationSection section =
                    (LogGlobalConfigurationSection)configuration.Sections[SectionName];
                // On the first save no section exists yet, so one is created and registered under
                // SectionName.
                if (section == null)
                {
                    section = new LogGlobalConfigurationSection();
                    configuration.Sections.Add( SectionName, section );
                }
                // These setters validate again. A value that passed the item's own check also
                // passes here, because the constraints are the same.
                section.LogFileFolder = LogFileFolder;
                section.MaxLogFileSize = MaxLogFileSize;
                lock( m_sync )
                {
                    // Settings are only added or updated, never removed. A trace source missing
                    // from the list keeps its stored entry.
                    foreach (TraceSourceSettings setting in m_traceSourcesSettingsList)
                    {
                        TraceSourceConfigurationElement element = section.TraceSources[setting.Name];
                        if (element == null)
                        {
                            section.TraceSources.Add(new TraceSourceConfigurationElement(setting.Name, setting.SourceLevels));
                        }
                        else
                        {
                            element.SourceLevels = setting.SourceLevels;
                        }
                    }
                }
                try
                {
                    // A failed save is logged but not rethrown. The in-memory Log settings below
                    // are still updated, so the running process uses the new values even if the
                    // file was not written.
                    configuration.Save();
                }
                catch (Exception ex)
                {
                    Log.TraceError( Log.System, ex );
                }
                // Log.s_sync guards the static settings that the logger reads, and taking it keeps
                // the folder and size update consistent for readers.
                lock (Log.s_sync)
                {
                    Log.s_logFileFolder = LogFileFolder;
                    Log.s_maxFileSize = MaxLogFileSize;
                }
            }
		}

		/// <summary>
		/// Determine if the configuration item is dirty (i.e, it has unsaved changes).
		/// </summary>
		public bool IsDirty 
        {
            get
            {
                lock (m_sync)
                {
                    return m_isDirty;
                }
            }
            set
            {
                lock (m_sync)
                {
                    m_isDirty = value;
                }
            }
        }

		/// <summary>
		/// Determine if help is available.
		/// </summary>
		public bool IsHelpAvailable
		{
			get 
			{
				return false;
			}
		}

		/// <summary>
		/// Show the help.
		/// </summary>
		public void ShowHelp()
		{
		}
	}
}
