/*
 * Saves and restores the alarms window's column layout and its size, position, tree visibility and
 * window state in one per-user section of an assembly's configuration. Each method opens the
 * configuration inside a FileSync scope on the same name. The save methods keep that scope through
 * Save, while the load methods hold it only while opening. Columns are stored for every
 * ActiveAlarmColumnType value and matched to grid columns by the value's name.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Windows.Forms;

using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings
{
	public static class AlarmsWindowStateHelper
	{
		#region Public Methods

		/// <summary>
		/// A column type with no grid column is stored as hidden, with an empty header and -1 for
		/// index and width, so LoadColumns will not recreate it.
		/// </summary>
		public static void SaveColumns(string assemblyName, DataGridViewColumnCollection columns)
		{
			using (FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				Configuration configuration = HostConfiguration.Instance.OpenAssemblyConfiguration(assemblyName, ConfigurationUserLevel.PerUserRoamingAndLocal);
				ColumnsCollectionConfigurationSection section = (ColumnsCollectionConfigurationSection)configuration.GetSection(ColumnsCollectionConfigurationSection.SectionName);
				if (section == null)
				{
					section = new ColumnsCollectionConfigurationSection();
					configuration.Sections.Add(ColumnsCollectionConfigurationSection.SectionName, section);
				}

				foreach (ActiveAlarmColumnType columnType in Enum.GetValues(typeof(ActiveAlarmColumnType)))
				{
					ColumnsConfigurationElement element = section.Columns[columnType.ToString()];
					if (element == null)
					{
						element = new ColumnsConfigurationElement() { ColumnName = columnType.ToString() };
						section.Columns.Add(element);
					}

					DataGridViewColumn gridColumn = columns[columnType.ToString()];
					element.VisibleColumn = gridColumn != null;
					element.ColumnHeaderText = gridColumn != null ? gridColumn.HeaderText : string.Empty;
					element.IndexColumn = gridColumn != null ? gridColumn.DisplayIndex : -1;
					element.ColumnWidth = gridColumn != null ? gridColumn.Width : -1;
				}

				// A failed save is traced and swallowed, and the using block still ends the
				// FileSync scope.
				try
				{
					configuration.Save();
				}
				catch (Exception exc)
				{
					Log.TraceError(ObjectModelLog.Trace, exc, null);
				}
			}
		}

		/// <summary>
		/// Returns false only when no section has been saved; otherwise it returns true, even when
		/// no column is visible and none are added. Columns come back as read-only text columns
		/// with their saved name, width, header and display index.
		/// </summary>
		public static bool LoadColumns(string assemblyName, DataGridView gridView)
		{
			Configuration configuration;
			using (FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				configuration = HostConfiguration.Instance.OpenAssemblyConfiguration(assemblyName, ConfigurationUserLevel.PerUserRoamingAndLocal);
			}
			ColumnsCollectionConfigurationSection section = (ColumnsCollectionConfigurationSection)configuration.GetSection(ColumnsCollectionConfigurationSection.SectionName);
			if (section == null)
			{
				return false;
			}

			System.Array columnsArray = Enum.GetValues(typeof(ActiveAlarmColumnType));

			List<DataGridViewColumn> cols = new List<DataGridViewColumn>();
			foreach (ActiveAlarmColumnType columnType in columnsArray)
			{
				ColumnsConfigurationElement element = section.Columns[columnType.ToString()];
				if (element != null)
				{
					if (element.VisibleColumn)
					{
						DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
						column.Name = element.ColumnName;
						column.Width = element.ColumnWidth;
						column.HeaderText = element.ColumnHeaderText;
						column.DisplayIndex = element.IndexColumn;
						column.ReadOnly = true;

						cols.Add(column);
					}
				}
			}
			// Added in one call, in their saved on-screen order: Mono's grid numbers the display
			// indexes of added columns in turn, in the order they come.
			cols.Sort((left, right) => left.DisplayIndex.CompareTo(right.DisplayIndex));
			gridView.Columns.AddRange(cols.ToArray());
			return true;
		}

		/// <summary>
		/// For a maximised or minimised window, RestoreBounds supplies the normal size and
		/// location. A null window still creates the section if needed and saves it.
		/// </summary>
		public static void SaveWindowState(ActiveAlarmsForm window, string assemblyName)
		{
			using (FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				Configuration configuration = HostConfiguration.Instance.OpenAssemblyConfiguration(assemblyName, ConfigurationUserLevel.PerUserRoamingAndLocal);
				ColumnsCollectionConfigurationSection section = (ColumnsCollectionConfigurationSection)configuration.GetSection(ColumnsCollectionConfigurationSection.SectionName);
				if (section == null)
				{
					section = new ColumnsCollectionConfigurationSection();
					configuration.Sections.Add(ColumnsCollectionConfigurationSection.SectionName, section);
				}

				if (window != null)
				{
					if (window.WindowState == FormWindowState.Normal)
					{
						section.WindowSize = window.Size;
						section.WindowLocation = window.Location;
					}
					else //maximised/minimised window
					{
						section.WindowSize = window.RestoreBounds.Size;
						section.WindowLocation = window.RestoreBounds.Location;
					}
					section.IsShowTree = window.IsShowTree;
					section.WindowState = window.WindowState;
				}

				try
				{
					configuration.Save();
				}
				catch (Exception exc)
				{
					Log.TraceError(ObjectModelLog.Trace, exc, window);
				}
			}

		}

		/// <summary>
		/// Returns false when there is no section or the window is null.
		/// </summary>
		public static bool LoadWindowState(ActiveAlarmsForm window, string assemblyName)
		{
			Configuration configuration;
			using (FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				configuration = HostConfiguration.Instance.OpenAssemblyConfiguration(assemblyName, ConfigurationUserLevel.PerUserRoamingAndLocal);
			}
			ColumnsCollectionConfigurationSection section = (ColumnsCollectionConfigurationSection)configuration.GetSection(ColumnsCollectionConfigurationSection.SectionName);
			
			if (section == null || window == null)
			{
				return false;
			}

			// Size is applied only when non-empty. Location is applied only when both coordinates
			// are above zero, so a saved (0, 120) leaves the window where it is. The window state
			// is set last.
			if (!section.WindowSize.IsEmpty)
			{
				window.Size = section.WindowSize;
			}
			if (!section.WindowLocation.IsEmpty)
			{
				if (section.WindowLocation.X > 0)
				{
					if (section.WindowLocation.Y > 0)
					{
						window.Location = section.WindowLocation;
					}
				}
			}
			window.IsShowTree = section.IsShowTree;
			window.WindowState = section.WindowState;
			return true;
		}
		#endregion

	}
}
