/*
 * Defines a keeper made of groups and a keeper group that applies ITagAction objects in three
 * ways: to listed tag names, to all tags, or to a special set chosen by a flag. The keeper can
 * also test whether a group exists and clear a group's data.
 */
using System;
using System.Collections.Generic;
using Ralvatix.TDS.Tools.Algorithms.Data;

namespace Ralvatix.TDS.Tools.Algorithms
{
    public interface IKeeper
    {
        IEnumerable<IKeeperGroup> Groups { get; }

        /// <summary>
        /// The caller supplies the group Guid here, whereas IConnector.CreateGroup takes none.
        /// </summary>
        IKeeperGroup CreateGroup(string sName, IEnumerable<KeyValuePair<string, object>> iList, Guid groupID);
        void DeleteGroup(Guid group);
        IKeeperGroup GetGroup(Guid group);

        bool IsGroupExists(Guid group);
        void ClearGroupData(Guid group);
    }

    public interface IKeeperGroup
    {
        string Name { get; }
        Guid ID { get; }
        void SetDefaultOptions();
        void SetSetting(IEnumerable<KeyValuePair<string, object>> iList);
        void DoTagAction(IList<string> names, Ralvatix.TDS.Tools.Algorithms.Data.ITagAction action);
        void DoAllTagAction(Ralvatix.TDS.Tools.Algorithms.Data.ITagAction action);
        void DoSpecialTagAction(Ralvatix.TDS.Tools.Algorithms.Data.ITagAction action, bool toSpecial);
    }
}
