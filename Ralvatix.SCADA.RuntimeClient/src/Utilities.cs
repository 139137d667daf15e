/*
 * Reads and writes the runtime client's section of the per-user roaming configuration: the list of
 * remote project connections and the history settings. It converts between ConnectionSettings and
 * RemoteProjectConfigurationElement in both directions. Every open of that configuration happens
 * inside a FileSync scope with the same key, and the writing methods also save inside it. Reads
 * fall back to defaults when the section is absent, and writes create the section when it is
 * absent. RegisterChannel separately builds the TCP remoting client channel with binary
 * formatting, compression and traffic sinks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using Ralvatix.SCADA.RuntimeClient.Resources;
using Ralvatix.SCADA.RuntimeClient.Settings;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.RemotingCompression;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.RuntimeClient
{
    public static class Utilities
    {
        #region Connections

        /// <summary>
        /// Same as passing an empty assembly name, so it reads the host configuration rather than
        /// another assembly's.
        /// </summary>
        public static List<ConnectionSettings> GetConnectionSettingsFromRemoteProjectList()
        {
            return GetConnectionSettingsFromRemoteProjectList(string.Empty);
        }

        public static List<ConnectionSettings> GetConnectionSettingsFromRemoteProjectList(string assemblyName)
        {
            Configuration cfg;
            // The configuration is opened under the same FileSync key used by every method here;
            // the section itself is read after this scope has ended.
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                // Null and empty both select the host configuration; any other name opens that
                // assembly's configuration at the same roaming user level.
                if (string.IsNullOrEmpty(assemblyName))
                    cfg = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.PerUserRoaming);
                else
                {
                    cfg = HostConfiguration.Instance.OpenAssemblyConfiguration(
                        assemblyName,
                        ConfigurationUserLevel.PerUserRoaming);
                }
            }

            List<ConnectionSettings> connectionSettings = new List<ConnectionSettings>();
            // Only reading the section and its elements is guarded. An exception there is traced
            // and the settings collected so far are returned, so the caller can get a partial or
            // empty list. Errors while opening the configuration are not caught here.
            try
            {
                RuntimeClientConfigurationSection section = (RuntimeClientConfigurationSection)cfg.GetSection(RuntimeClientConfigurationSection.SectionName);

                if (null != section)
                {
                    foreach (RemoteProjectConfigurationElement param in section.Projects)
                    {
                        // Arguments follow the constructor's order: primary machine, port, timeout
                        // and query period, then the reservation switch, check timeout and attempt
                        // count, then the reserved machine, port, timeout and query period.
                        // TryGetConnectionSettings uses the same mapping.
                        ConnectionSettings settings = new ConnectionSettings(param.Name, param.Machine, param.Port, param.Timeout, param.DataQueryPeriod,
                            param.UseReservation, param.CheckServersTimeout, param.CountAttempts, param.ReservedMachine, param.ReservedPort, param.ReservedTimeout, param.ReservedDataQueryPeriod);
                        connectionSettings.Add(settings);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex.Message);
            }
            return connectionSettings;
        }

        /// <summary>
        /// Returns the first project whose Name equals name under String.Equals, which is ordinal
        /// and case-sensitive, so a later duplicate is never returned. With no match or no section
        /// it sets ConnectionSettings.Default and returns false. Unlike the list reader, exceptions
        /// from reading the section reach the caller.
        /// </summary>
        public static bool TryGetConnectionSettings(string name, out ConnectionSettings settings)
        {
            Configuration cfg;
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                cfg = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.PerUserRoaming);
            }

            RuntimeClientConfigurationSection section = (RuntimeClientConfigurationSection)cfg.GetSection(RuntimeClientConfigurationSection.SectionName);

            if (null != section)
            {
                foreach (RemoteProjectConfigurationElement param in section.Projects)
                {
                    if (param.Name.Equals(name))
                    {
                        settings = new ConnectionSettings(param.Name, param.Machine, param.Port, param.Timeout, param.DataQueryPeriod,
                            param.UseReservation, param.CheckServersTimeout, param.CountAttempts, param.ReservedMachine, param.ReservedPort, param.ReservedTimeout, param.ReservedDataQueryPeriod);
                        return true;
                    }
                }
            }
            settings = ConnectionSettings.Default;
            return false;
        }

        public static void LoadConnectionHistorySettings(out bool movingOffHistoryOnExit, out bool dataCompress, out int diskSpaceSize, out string depositoryDirectory)
        {
            Configuration cfg;
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                cfg = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.PerUserRoaming);
            }

            RuntimeClientConfigurationSection section = (RuntimeClientConfigurationSection)cfg.GetSection(RuntimeClientConfigurationSection.SectionName);

            if (null != section)
            {
                movingOffHistoryOnExit = section.MovingOffHistoryOnExit;

                // The stored flag is the opposite of compression: SaveRealData true gives
                // dataCompress false, and SaveConnectionHistorySettings writes the inverse back.
                dataCompress = !section.SaveRealData;

                diskSpaceSize = section.DiskSpaceSize;
                // Zero counts as unset and becomes 100. Any other value is clamped to 8..1024, so
                // 5 or -3 gives 8, 2000 gives 1024, and 300 stays 300.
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
                // A null or empty stored directory falls back to the directory the project caching
                // helper reports.
                if (string.IsNullOrEmpty(depositoryDirectory))
                {
                    depositoryDirectory = Ralvatix.SCADA.Core.Server.ProjectCachingHelper.Instance.GetDepositoryDirectory();
                }
            }
            else
            {
                // Without the section, the outputs match the fallbacks above: no moving off on
                // exit, compression on, 100, and the caching helper's directory.
                movingOffHistoryOnExit = false;
                dataCompress = true;
                diskSpaceSize = 100;
                depositoryDirectory = Ralvatix.SCADA.Core.Server.ProjectCachingHelper.Instance.GetDepositoryDirectory();
            }
        }

        /// <summary>
        /// Returns true only when the save succeeds; a failed save is traced and gives false.
        /// diskSpaceSize is stored as given, and the 8..1024 clamp is applied only when loading.
        /// </summary>
        public static bool SaveConnectionHistorySettings(bool movingOffHistoryOnExit, bool dataCompress, int diskSpaceSize, string depositoryDirectory)
        {
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                Configuration cfg = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.PerUserRoaming);

                RuntimeClientConfigurationSection section = (RuntimeClientConfigurationSection)cfg.GetSection(RuntimeClientConfigurationSection.SectionName);
                if (null == section)
                {
                    section = new RuntimeClientConfigurationSection();
                    // A missing section is created and added, so the values set below are written
                    // by the save.
                    cfg.Sections.Add(RuntimeClientConfigurationSection.SectionName, section);
                }

                section.MovingOffHistoryOnExit = movingOffHistoryOnExit;

                section.SaveRealData = !dataCompress;

                section.DiskSpaceSize = diskSpaceSize;

                section.DepositoryDirectory = depositoryDirectory;
                try
                {
                    cfg.Save();
                    return true;
                }
                catch (Exception ex)
                {
                    Log.TraceError(ObjectModelLog.Trace, ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds elements in memory from the given settings, one per entry and in the same order.
        /// The configuration is neither opened nor saved here.
        /// </summary>
        public static RemoteProjectConfigurationElement[] QueryRemoteProjectList(ConnectionSettings[] listConnections)
        {
            List<RemoteProjectConfigurationElement> remoteProjects = new List<RemoteProjectConfigurationElement>(10);

            foreach (ConnectionSettings conn in listConnections)
            {
                RemoteProjectConfigurationElement e = new RemoteProjectConfigurationElement()
                      {
                          Name = conn.ProjectName,
                          Machine = conn.Address,
                          Port = conn.Port,
                          Timeout = conn.Timeout,
                          DataQueryPeriod = conn.DataQueryPeriod,
                          UseReservation = conn.UseReservation,
                          CheckServersTimeout = conn.CheckServersTimeout,
                          CountAttempts = conn.CountAttempts,
                          ReservedMachine = conn.ReservedAddress,
                          ReservedPort = conn.ReservedPort,
                          ReservedTimeout = conn.ReservedTimeout,
                          ReservedDataQueryPeriod = conn.ReservedDataQueryPeriod
                      };
                remoteProjects.Add(e);
            }
            return remoteProjects.ToArray();
        }

        /// <summary>
        /// Replaces the stored project list with listSettings. The collection is cleared first, so
        /// an empty list leaves no projects. A failed save is traced and is not reported to the
        /// caller.
        /// </summary>
        public static void SaveRemoteProjectList(List<ConnectionSettings> listSettings)
        {
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                Configuration cfg = HostConfiguration.Instance.OpenConfiguration(ConfigurationUserLevel.PerUserRoaming);

                RuntimeClientConfigurationSection section = (RuntimeClientConfigurationSection)cfg.GetSection(RuntimeClientConfigurationSection.SectionName);
                if (null == section)
                {
                    section = new RuntimeClientConfigurationSection();
                    cfg.Sections.Add(RuntimeClientConfigurationSection.SectionName, section);
                }

                section.Projects.Clear();

                foreach (ConnectionSettings conn in listSettings)
                {
                    RemoteProjectConfigurationElement flavor = new RemoteProjectConfigurationElement()
                    {
                        Name = conn.ProjectName,
                        Machine = conn.Address,
                        Port = conn.Port,
                        Timeout = conn.Timeout,
                        DataQueryPeriod = conn.DataQueryPeriod,
                        UseReservation = conn.UseReservation,
                        CheckServersTimeout = conn.CheckServersTimeout,
                        CountAttempts = conn.CountAttempts,
                        ReservedMachine = conn.ReservedAddress,
                        ReservedPort = conn.ReservedPort,
                        ReservedTimeout = conn.ReservedTimeout,
                        ReservedDataQueryPeriod = conn.ReservedDataQueryPeriod
                    };
                    section.Projects.Add(flavor);
                }
                try
                {
                    cfg.Save();
                }
                catch (Exception ex)
                {
                    Log.TraceError(ObjectModelLog.Trace, ex);
                }
            }
        }


        #endregion Connections

        /// <summary>
        /// Builds the client sink chain in this order: binary formatter, then compression, then the
        /// traffic sink, which ends the provider chain with Next set to null. timeout is given in
        /// seconds and passed to the channel in milliseconds, so 30 becomes 30000.
        /// </summary>
        public static TcpClientChannel RegisterChannel(int timeout)
        {
            RuntimeClientApplication.CalculateTrafficChannelSinkProvider cancellationSink = new RuntimeClientApplication.CalculateTrafficChannelSinkProvider();
            cancellationSink.Next = null;
            System.Collections.Hashtable compressProps = new System.Collections.Hashtable();
            compressProps.Add("compressionThreshold", 1);
            CompressionClientChannelSinkProvider compressProvider = new CompressionClientChannelSinkProvider(
                    compressProps, null);
            compressProvider.Next = cancellationSink;
            BinaryClientFormatterSinkProvider formatter = new BinaryClientFormatterSinkProvider();
            formatter.Next = compressProvider;
            System.Collections.Hashtable props = new System.Collections.Hashtable();
            props.Add("timeout", timeout * 1000);
            TcpClientChannel cc = new TcpClientChannel(props, formatter);
            // The new channel is registered only when the application domain has no registered
            // channel yet. Otherwise it is returned without being registered.
            if (ChannelServices.RegisteredChannels.Length == 0)
            {
                ChannelServices.RegisterChannel(cc, false);
            }
            return cc;
        }

    }
}
