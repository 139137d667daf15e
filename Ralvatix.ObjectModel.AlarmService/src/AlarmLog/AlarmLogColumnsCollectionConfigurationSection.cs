/*
 * Holds a configuration section with an alarm log's column collection plus window size, location
 * and state, an active flag, a filter string, a start and end date range and a flag to use the
 * current time. Each property reads and writes the base indexer under the same key named in its
 * ConfigurationProperty attribute.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.AlarmService.AlarmLog
{
    public class AlarmLogColumnsCollectionConfigurationSection : ConfigurationSectionWithCachedProperties
    {
        public const string SectionName = "AlarmLogColumnsCollectionSection";

        public AlarmLogColumnsCollectionConfigurationSection()
        {
            // MachineToLocalUser lets the section be defined at machine, application, roaming-user
            // and local-user level, so each user's config file can hold its own copy.
            SectionInformation.AllowExeDefinition = ConfigurationAllowExeDefinition.MachineToLocalUser;
        }

        /// <summary>
        /// There is no setter, so callers change the columns by editing the returned collection in
        /// place.
        /// </summary>
        [ConfigurationProperty("columns")]
        public AlarmLogColumnsConfigurationElementCollection Columns
        {
            get { return (AlarmLogColumnsConfigurationElementCollection)base["columns"]; }
        }

        [ConfigurationProperty("windowSize")]
        public Size WindowSize
        {
            // The indexer key must match the attribute name exactly, or the lookup fails at
            // runtime.
            get => (Size)base["windowSize"];
            set => base["windowSize"] = value;
        }

        [ConfigurationProperty("windowLocation")]
        public Point WindowLocation
        {
            get => (Point)base["windowLocation"];
            set => base["windowLocation"] = value;
        }

        [ConfigurationProperty("windowState")]
        public FormWindowState WindowState
        {
            get => (FormWindowState)base["windowState"];
            set => base["windowState"] = value;
        }

        [ConfigurationProperty("active")]
        public bool Active
        {
            get => (bool)base["active"];
            set => base["active"] = value;
        }

        [ConfigurationProperty("filters")]
        public string Filters
        {
            get => (string)base["filters"];
            set => base["filters"] = value;
        }

        [ConfigurationProperty("startDateTime")]
        public DateTime StartDateTime
        {
            get => (DateTime)base["startDateTime"];
            set => base["startDateTime"] = value;
        }

        [ConfigurationProperty("endDateTime")]
        public DateTime EndDateTime
        {
            get => (DateTime)base["endDateTime"];
            set => base["endDateTime"] = value;
        }

        [ConfigurationProperty("useDateTimeNow")]
        public bool UseDateTimeNow
        {
            get => (bool)base["useDateTimeNow"];
            set => base["useDateTimeNow"] = value;
        }
    }
}
