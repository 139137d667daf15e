/*
 * Declares an editable SQL command pair made of select and update texts, their command types and
 * parameter lists, a data flow direction and the owning SQLConnector. Implementers also carry
 * read-only state and IEditableObject's begin, end and cancel edit calls.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace Ralvatix.ObjectModel.SQLConnector
{
    using Ralvatix.Tools;

    /// <exclude/>
    public enum DataFlowDirection
    {
        [Ralvatix.ObjectModel.SQLConnector.Resources.LDisplayName("DataFlowRead")]
        OnlyRead = 0x00,

        [Ralvatix.ObjectModel.SQLConnector.Resources.LDisplayName("DataFlowWrite")]
        OnlyWrite = 0x01,

        [Ralvatix.ObjectModel.SQLConnector.Resources.LDisplayName("DataFlowReadAndWrite")]
        ReadAndWrite = 0x02
    }

    /// <exclude/>
    public enum DateTimeSpecify
    {
        [Ralvatix.ObjectModel.SQLConnector.Resources.LDisplayName("Utc")]
        Utc,

        [Ralvatix.ObjectModel.SQLConnector.Resources.LDisplayName("Local")]
        Local
    }

    /// <exclude/>
    public interface ISqlConnectorCommand : IReadOnlyState, IEditableObject
    {
        string SelectCommandText { get; set; }

        string UpdateCommandText { get; set; }

        DataFlowDirection DataFlowDirection { get; set; }

        CommandType UpdateCommandType { get; set; }

        CommandType SelectCommandType { get; set; }

        List<IDataParameter> SelectCommandParameters { get; set; }

        List<IDataParameter> UpdateCommandParameters { get; set; }

        /// <summary>
        /// Unlike the other members, it cannot be set through this interface.
        /// </summary>
        SQLConnector Connector { get; }
    }
}
