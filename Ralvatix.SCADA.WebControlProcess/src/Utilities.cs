/*
 * Reads and writes the per-user roaming runtimeClientConfiguration section. It looks up a
 * connection by project name, loads and saves history storage settings, and reads or saves the
 * rows of a ListView as project entries; it also builds a TCP client remoting channel. Every
 * configuration open happens inside a FileSync scope with the same fixed name. The reading methods
 * leave that scope before reading the section, while the saving methods keep it until Save
 * returns. A missing section yields defaults when reading and a new section when saving.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using Ralvatix.SCADA.WebControl.Process.Settings;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.RemotingCompression;
using Ralvatix.Tools.Synchronization;


namespace Ralvatix.SCADA.WebControl.Process
{
	/*****************************************************************************/
	/* class Utilities                                                           */
	/*****************************************************************************/
	internal static class Utilities
	{
		#region Members

		/// <summary>
		/// Пытается получить настройки коннекта к проекту
		/// по имени проекта (используется хранимый список проектов)
		/// </summary>
		public static bool TryGetConnectionSettings(string name,
			out ConnectionSettings settings)
		{
			Configuration config;
			using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				config = HostConfiguration.Instance.OpenConfiguration(
					ConfigurationUserLevel.PerUserRoaming);
			}

			var section = (RuntimeClientConfigurationSection)config.GetSection(
				RuntimeClientConfigurationSection.SectionName);
			if (section != null)
			{
				foreach (RemoteProjectConfigurationElement project in section.Projects)
				{
					// string.Equals is ordinal and case-sensitive, and the first project with a
					// matching name wins.
					if (project.Name.Equals(name))
					{
						settings = new ConnectionSettings(project.Machine,
							project.Port,
							project.Timeout,
                            project.DataQueryPeriod);

						return true;
					}
				}
			}

			// No section or no matching name gives the default settings and false.
			settings = ConnectionSettings.Default;
			return false;
		}

		/// <summary>
		///  Загрузить в StandardClient настройки объемов хранения данных
		/// </summary>
		public static void LoadConnectionHistorySettings(
			out bool movingOffHistoryOnExit,
			out bool dataCompress,
			out int diskSpaceSize,
			out string depositoryDirectory)
		{
			Configuration config;
			using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				config = HostConfiguration.Instance.OpenConfiguration(
					ConfigurationUserLevel.PerUserRoaming);
			}

			var section = (RuntimeClientConfigurationSection)config.GetSection(
				RuntimeClientConfigurationSection.SectionName);
			if (section != null)
			{
				movingOffHistoryOnExit = section.MovingOffHistoryOnExit;
				// The stored flag is the inverse of compression: SaveRealData true means
				// dataCompress false, and SaveConnectionHistorySettings mirrors this.
				dataCompress = !(section).SaveRealData;
				diskSpaceSize = section.DiskSpaceSize;
				// Zero is treated as unset and becomes 100; any other value is clamped to 8..1024.
				// For example, 5 gives 8, -3 gives 8, 2048 gives 1024 and 500 stays 500.
				if (diskSpaceSize == 0)
				{
					diskSpaceSize = 100;
				}
				else
				{
					if (diskSpaceSize < 8)
					{
						diskSpaceSize = 8;
					}
					if (diskSpaceSize > 1024)
					{
						diskSpaceSize = 1024;
					}
				}
				depositoryDirectory = section.DepositoryDirectory;
				// A null or empty directory falls back to the default depository directory.
				if (string.IsNullOrEmpty(depositoryDirectory))
				{
                    // используем значение по умолчанию          
				    depositoryDirectory = Core.Server.ProjectCachingHelper.Instance.GetDepositoryDirectory(); 				}
			}
			else
			{
				// Uses the same defaults as an unset section: no moving off, compression on, 100,
				// and the default directory.
				movingOffHistoryOnExit = false;
				dataCompress = true;
				diskSpaceSize = 100;
				depositoryDirectory = Core.Server.ProjectCachingHelper.Instance.GetDepositoryDirectory();
			}
		}

		/// <summary>
		///  Сохранить в настройки объемов хранения данных в StandardClient
		/// </summary>
		public static bool SaveConnectionHistorySettings(
			 bool movingOffHistoryOnExit,
			 bool dataCompress,
			 int diskSpaceSize,
			 string depositoryDirectory)
		{
			using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				var config = HostConfiguration.Instance.OpenConfiguration(
					ConfigurationUserLevel.PerUserRoaming);

				var section = (RuntimeClientConfigurationSection)config.GetSection(
					RuntimeClientConfigurationSection.SectionName);
				if (section == null)
				{
					section = new RuntimeClientConfigurationSection();
					config.Sections.Add(RuntimeClientConfigurationSection.SectionName,
						section);
				}
				section.MovingOffHistoryOnExit = movingOffHistoryOnExit;
				section.SaveRealData = !dataCompress;
				// Stored as given; the 8..1024 clamping happens only when loading.
				section.DiskSpaceSize = diskSpaceSize;
				section.DepositoryDirectory = depositoryDirectory;

				try
				{
					// Returns false instead of throwing when saving fails, after logging the
					// exception.
					config.Save();
					return true;
				}
				catch (Exception ex)
				{
                    Tools.Logging.Log.TraceError(ObjectModelLog.Trace, ex, null);
                    return false;
				}
			}
		}

		/// <summary>
		/// Получить список проектов
		/// </summary>
		public static RemoteProjectConfigurationElement[] QueryRemoteProjectList(
			ListView list)
		{
			var result = new List<RemoteProjectConfigurationElement>(10);
			// Reads each row as the name in the item text, then machine, port, timeout and data
			// query period in sub-items 1 to 4. Numbers are parsed with the current UI culture;
			// non-numeric text throws FormatException, and a row with fewer sub-items throws.
			// Nothing is written to configuration.
			result.AddRange(list.Items.Cast<ListViewItem>().Select(item => new RemoteProjectConfigurationElement()
				{
					Name = item.Text,
					Machine = item.SubItems[1].Text,
					Port =
						 int.Parse(item.SubItems[2].Text,
						 NumberStyles.Integer,
						 CultureInfo.CurrentUICulture),
					Timeout =
						 int.Parse(item.SubItems[3].Text,
						 NumberStyles.Integer,
						 CultureInfo.CurrentUICulture),
                    DataQueryPeriod =
					    int.Parse(item.SubItems[4].Text,
						NumberStyles.Integer,
						CultureInfo.CurrentUICulture)
				}));
			return result.ToArray();
		}

		/// <summary>
		/// Сохранить список проектов
		/// </summary>
		public static void SaveRemoteProjectList(ListView list)
		{
			using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				Configuration config = HostConfiguration.Instance.OpenConfiguration(
					ConfigurationUserLevel.PerUserRoaming);

				var section = (RuntimeClientConfigurationSection)config.GetSection(
					RuntimeClientConfigurationSection.SectionName);
                if (section == null)
				{
					section = new RuntimeClientConfigurationSection();
					config.Sections.Add(RuntimeClientConfigurationSection.SectionName,
						section);
				}
                // Clearing first makes the stored list match the ListView rows exactly. If a row
                // fails to parse, the exception leaves before Save, so the file stays unchanged.
                section.Projects.Clear();
                foreach (ListViewItem item in list.Items)
                {
                    var projectConf = new RemoteProjectConfigurationElement();
                    projectConf.Name = item.Text;
                    projectConf.Machine = item.SubItems[1].Text;
                    projectConf.Port =
                        int.Parse(item.SubItems[2].Text,
                        NumberStyles.Integer,
                        CultureInfo.CurrentUICulture);
                    projectConf.Timeout =
                        int.Parse(item.SubItems[3].Text,
                        NumberStyles.Integer,
                        CultureInfo.CurrentUICulture);
                    projectConf.DataQueryPeriod =
                        int.Parse(item.SubItems[4].Text,
                        NumberStyles.Integer,
                        CultureInfo.CurrentUICulture);
                    section.Projects.Add(projectConf);
                }

                // Save errors are logged and swallowed; unlike SaveConnectionHistorySettings, the
                // caller gets no result.
                try
                {
                    //  try to save configuration settings.
                    config.Save();
                }
                catch (Exception ex)
                {
                    Tools.Logging.Log.TraceError(ObjectModelLog.Trace, ex, null);
                }
            }
		}		

		/// <summary>
		/// Регистрация каналов
		/// </summary>
		public static TcpClientChannel RegisterChannel(int timeout)
		{
			// Builds the client sink chain as binary formatter, then compression, then the
			// traffic-counting sink as the last provider.
			var provider = new CalculateTrafficChannelSinkProvider() { Next = null };

			var props = new System.Collections.Hashtable();
			props.Add("compressionThreshold", 128);
			var compressionSinkProvider =
				new CompressionClientChannelSinkProvider(props, null) { Next = provider };

			var sinkProvider = new BinaryClientFormatterSinkProvider()
			{
				Next = compressionSinkProvider
			};

			// The timeout is multiplied by 1000 because the TCP channel's timeout property is in
			// milliseconds, so 30 becomes 30000.
			var channel = new TcpClientChannel(
				 new System.Collections.Hashtable() { { "timeout", timeout * 1000 } },
				 sinkProvider);

			// The channel is registered only when no channel at all is registered yet; otherwise
			// it is still returned but left unregistered.
			if (ChannelServices.RegisteredChannels.Length == 0)
			{
				ChannelServices.RegisterChannel(channel, false);
			}

			return channel;
		}
		#endregion
	}
}
