/*
 * Enumerates the keys for license values. No member has an explicit number, so each takes its
 * position counting from zero, and inserting a member in the middle shifts every later value.
 */
using System;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>Enum for possible license values</summary>
    public enum RegInfoEnum
    {
        /// <summary>
        /// Value 0, as the first member.
        /// </summary>
        ExporterEnabled,

        TagsCount,

        OPCHDAConnectorEnabled,

        WideTrackConnectorEnabled,

        SQLConnectorEnabled,

        ProjectRemoteControlEnabled,

        ProjectRemoteAccessEnabled,

        WebControlRemoteControlEnabled,

        WebControlSessions,

        ReportsEnabled,

        OPCAEConnectorEnabled,

        ProjectID,

        Version,

        TerminalServerSessions,

        TerminalClientSessions,

        WebServiceClient,

        NotificationsSms,

        OPCDAConnectorEnabled,

        KeyNumber,

        KeyOn,

        LicenseData,

        Name,

        Exporter80020Enabled,

        DBHistoryStorageEnabled,
    }
}
