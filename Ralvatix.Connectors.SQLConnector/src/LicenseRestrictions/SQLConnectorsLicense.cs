using System;
using System.Globalization;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Security;

using SqlResources = Ralvatix.Connectors.SQLConnector.Resources;

namespace Ralvatix.Connectors.SQLConnector.LicenseRestrictions
{
	/// <summary>
	/// Base license class for SQLConnectors.
	/// </summary>
	internal class SQLConnectorsLicense : LicenseBase
	{
		private const string Key = "SQLConnector.Enabled";
		#region Implementation of LicenceRestriction
		/// <summary>
		/// Gets a unique key for a license type.
		/// </summary>
		/// <value>
		/// The unique key for a license type.
		/// </value>
		public override string ComponentName
		{
			get { return Key; }
		}

		/// <summary>
		/// Gets a localized user friendly description for the license.
		/// </summary>
		/// <value>
		/// The localized user friendly description for the license.
		/// </value>
		public override string Description
		{
			get { return SqlResources.Strings.LicenseDescription; }
		}

		/// <summary>
		/// Determines whether the information about this license should be displayed in the main frame.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if the information about this license should be displayed in the main frame; 
		/// otherwise, <see langword="false"/>.
		/// </value>
		public override bool IsPublic
		{
			get { return true; }
		}

		/// <summary>
		/// Maximum in demo mode.
		/// </summary>
		/// <returns>
		/// Maximum number of enabled features in demo mode.
		/// </returns>
		public override string MaximumInDemo
		{
			// Demo mode allows one feature.
			get { return (1).ToString(CultureInfo.CurrentUICulture); }
		}

		/// <summary>
		/// Gets the license information.
		/// </summary>
		public override string LicenseInformation
		{
			get
			{
				string result = base.LicenseInformation;
				int maximum;
				// A licence value of exactly 1 is shown as the localised yes word, which IsEnabled
				// then compares against.
				if (Int32.TryParse(result, out maximum) && maximum == 1)
				{
					return SqlResources.Strings.YesSmall;
				}
				return result;
			}
		}

		/// <summary>
		/// Performs functional check.
		/// </summary>
		protected override void Check()
		{
			// With the licence enabled nothing is checked.
			if (IsEnabled) { return; }

			Project activeProject = Project.Instance;
			if (activeProject != null)
			{
				// Without a licence, any SQLConnector in a primary tree of a normal item fails
				// the check.
				activeProject.ProjectItems.ForEach(delegate(IProjectItem item)
				{
					if (item.ProjectItemType == ProjectItemType.Normal)
					{
						foreach (ObjectTree tree in item.ListObjectTrees)
						{
							if (tree is TaggedObjectPrimaryTree)
							{
								foreach (ObjectTreeNode node in tree.NodeMap.Values)
								{
									ITaggedObjectTreeNode taggedObjectTreeNode = node as ITaggedObjectTreeNode;
									if (taggedObjectTreeNode != null)
									{
										SQLConnector connector = ((ITreeNode)taggedObjectTreeNode).StoredObject as SQLConnector;
										if (connector != null)
										{
											throw new LicenseException(
												String.Format(SqlResources.Strings.SQLConnectorNotLicensed));
										}
									}
								}
							}
						}
					}
				});
			}
		}

		/// <summary>
		/// Constructs the license exception message for a specific key value feature.
		/// </summary>
		/// <param name="keyValue">The key value.</param>
		/// <param name="count">The count of enabled features.</param>
		/// <returns>
		/// The license exception message for a specific key value feature.
		/// </returns>
		protected override string ConstructLicenseExceptionMessage(int keyValue, int count)
		{
			return SqlResources.Strings.LicenseDisabled;
		}

		/// <summary>
		/// Determines whether license is enabled.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if license is enabled; otherwise, <c>false</c>.
		/// </value>
		public static bool IsEnabled
		{
			get
			{
				// Enabled only when LicenseInformation equals the localised yes word, that is,
				// when the base value parses to 1.
				if (String.Equals(SqlResources.Strings.YesSmall, new SQLConnectorsLicense().LicenseInformation))
				{
					return true;
				}
				return false;
			}
		}
		#endregion
	}
}
