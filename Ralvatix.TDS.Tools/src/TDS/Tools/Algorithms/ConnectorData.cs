/*
 * Describes a connector that is configured from key/value settings and owns groups addressed by
 * Guid. Each group adds, enumerates, checks or removes device tags selected by a list of path
 * strings, and hands each tag to a callback the caller supplies.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.Algorithms.Data;

namespace Ralvatix.TDS.Tools.Algorithms
{
    public interface IConnector
    {
        bool SetSetting(IEnumerable<KeyValuePair<string, object>> iList);
        IEnumerable<IConnectorGroup> Groups { get; }

        IConnectorGroup CreateGroup(string sName, IEnumerable<KeyValuePair<string, object>> iList);
        void DeleteGroup(Guid group);
        IConnectorGroup GetGroup(Guid group);
    }

    public interface IConnectorGroup
    {
        Guid ID { get; }

        string Name { get; set; }
        void SetSetting(IEnumerable<KeyValuePair<string, object>> iList);

        void AddTags(IList<string> patch, Func<IDeviceTag, bool> enumTags);
        void EnumTags(IList<string> patch, Func<IDeviceTag, bool> enumTags);
        /// <summary>
        /// Unlike the AddTags and EnumTags callbacks, this callback receives an extra bool next to
        /// the tag.
        /// </summary>
        void CheckTags(IList<string> patch, Func<IDeviceTag, bool, bool> enumTags);
        void RemoveTags(List<string> tagsToDelete);
    }

    public interface IDeviceTag
    {
        string ShortName { get; }
        string Name { get; }
        Guid ID { get; }
    }
}
