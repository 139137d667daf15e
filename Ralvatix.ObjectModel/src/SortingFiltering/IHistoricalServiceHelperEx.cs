/*
 * Declares helpers for tag history. One lists settings group names through a service provider, and
 * another builds a map from names to string lists of settings groups for a tag descriptor, locator
 * and tree node. Others check whether a tag has pens, list a tag's history settings groups, and
 * read history values under a root node for a time range, a value count and a bounds flag.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    public interface IHistoricalServiceHelperEx
    {
        IList<string> GetSettingsGroupNames(IServiceProvider serviceProvider);

        Dictionary<string, List<string>> GetSettingsGroup(TagDescriptor tagDescriptor,
                                                          ObjectTreeNodeLocator treeNodeLocator,
                                                          ObjectTreeNode treeNode);

        bool TagIsHasPens(TagDescriptor tagDescriptor, ObjectTreeNode treeNode);
        IList<string> GetTagHistorySettingsGroup(TagDescriptor tagDescriptor, ObjectTreeNode treeNode);

        List<AttributeValue> GetHistoryValues(ObjectTreeNode rootNode, OPCHDAConnector.ReserveSharedClient.HistoryTagInfo historyTagInfo,
            DateTime startTime, DateTime endTime, int numberOfValues, bool bounds);

    }
}
