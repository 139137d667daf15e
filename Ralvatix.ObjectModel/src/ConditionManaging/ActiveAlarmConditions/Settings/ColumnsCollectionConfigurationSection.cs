/*
 * Configuration section that holds the saved column entries and the window's size, location, state
 * and tree visibility, each stored through the base indexer under its own property name.
 * AllowExeDefinition is set to MachineToLocalUser so the section can be defined and saved at the
 * per-user level that AlarmsWindowStateHelper opens.
 */
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings
{
	internal sealed class ColumnsCollectionConfigurationSection : ConfigurationSectionWithCachedProperties
	{
		#region Public Constructors

		public ColumnsCollectionConfigurationSection()
		{
			SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
		}

		#endregion

		#region Public Fields

		/// <summary>
		/// Name under which the helper looks up the section and adds it when it is missing.
		/// </summary>
		public const string SectionName = "ColumnsCollectionSection";
		private const string ColumnsCollPropName = "columns";
		/// <summary>
		/// These names key the stored values; renaming one leaves values saved under the old name
		/// unread.
		/// </summary>
		private const string WindowSizePropName = "windowSize";
		private const string WindowLocationPropName = "windowLocation";
		private const string WindowStatePropName = "windowState";
		private const string WindowIsShowTree = "windowIsShowTree";
		#endregion

		#region Public Properties

		[ConfigurationProperty(ColumnsCollPropName)]
		public ColumnsConfigurationElementCollection Columns
		{
			get { return (ColumnsConfigurationElementCollection)this[ColumnsCollPropName]; }
		}

		[ConfigurationProperty(WindowSizePropName)]
		public Size WindowSize
		{
			get { return (Size)this[WindowSizePropName]; }
			set { this[WindowSizePropName] = value; }
		}

		[ConfigurationProperty(WindowLocationPropName)]
		public Point WindowLocation
		{
			get { return (Point)this[WindowLocationPropName]; }
			set { this[WindowLocationPropName] = value; }
		}

		[ConfigurationProperty(WindowStatePropName)]
		public FormWindowState WindowState
		{
			get { return (FormWindowState)this[WindowStatePropName]; }
			set { this[WindowStatePropName] = value; }
		}

		[ConfigurationProperty(WindowIsShowTree)]
		public bool IsShowTree
		{
			get { return (bool)this[WindowIsShowTree]; }
			set { this[WindowIsShowTree] = value; }
		}

		#endregion
	}
}
