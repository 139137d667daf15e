/*
 * Lets a client read raw history values and latest point values, append values and obtain a
 * sync-update writer for a tag attribute. Each public overload builds an ObjectTreeNodeLocator in
 * one of three ways: from an object id with the client node's tree and project item ids, from an
 * info path through CreateLocatorByPath, or from the client's own node as a relative path. A null
 * settings group name becomes an empty string. The private helpers then turn the client into an
 * ObjectTreeNode, get its IHistoricalManager and ask it for a reader, a writer or a latest value.
 * A missing context, manager, reader or writer raises an exception with a resource message instead
 * of returning null.
 */
namespace Ralvatix.ObjectModel.HistoricalService
{
    using System;
    using System.Collections.Generic;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.ObjectModel.HistoricalService.Resources;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Binding;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Provides helper methods for using historical service.
    /// </summary>
    internal class HistoricalServiceHelperImpl : IHistoricalServiceHelper
    {
        /// <inheritdoc />
        public AttributeValue[] ReadRaw(object client, Guid objectId, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count)
        {
            // An object id only has meaning inside a tree and project item, so both ids come from
            // the client's own node.
            ObjectTreeNode clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = ObjectTreeNodeLocator.Create(objectId, clientTreeNode.Tree.Id, clientTreeNode.ProjectItem.Id);
            return ReadRawInternal(client, treeNodeLocator, tag, attribute, settingsGroup, startTime, endTime, includeBounds, count);
        }

        /// <inheritdoc />
        public AttributeValue[] ReadRaw(object client, string infoPath, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count)
        {
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            // CreateLocatorByPath rejects a null or empty path and resolves the client node
            // itself, so this overload does not do so first.
            var treeNodeLocator = this.CreateLocatorByPath(infoPath, client);
            return ReadRawInternal(client, treeNodeLocator, tag, attribute, settingsGroup, startTime, endTime, includeBounds, count);
        }

        /// <inheritdoc />
        public AttributeValue[] ReadRaw(object client, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count)
        {
            var clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            // No object is named, so the locator points at the client's own node through a
            // relative path.
            ObjectTreeNodeLocator treeNodeLocator = ObjectTreeNodeLocator.Create(clientTreeNode, client, PathType.Relative);
            return ReadRawInternal(client, treeNodeLocator, tag, attribute, settingsGroup, startTime, endTime, includeBounds, count);
        }

        /// <inheritdoc />
        public bool GetLatestPointValue(object client, string infoPath, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue)
        {
            // Unlike the ReadRaw and Append overloads, the GetLatestPointValue overloads check
            // their arguments up front. A null client or an empty tag, attribute, path or group
            // name therefore fails before any lookup.
            Constraints.CheckNotNull(client, nameof(client));
            Constraints.CheckNotNullOrEmpty(tag, nameof(tag));
            Constraints.CheckNotNullOrEmpty(attribute, nameof(attribute));
            Constraints.CheckNotNullOrEmpty(infoPath, nameof(infoPath));
            Constraints.CheckNotNullOrEmpty(settingsGroupName, nameof(settingsGroupName));
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = this.CreateLocatorByPath(infoPath, client);
            return GetLatestValue(client, treeNodeLocator, tag, attribute, settingsGroup, out attributeValue);
        }

        /// <inheritdoc />
        public bool GetLatestPointValue(object client, string tag, string attribute, out AttributeValue attributeValue)
        {
            Constraints.CheckNotNull(client, nameof(client));
            Constraints.CheckNotNullOrEmpty(tag, nameof(tag));
            Constraints.CheckNotNullOrEmpty(attribute, nameof(attribute));
            var treeNodeLocator = ObjectTreeNodeLocator.Create(GetClientTreeNode(client), client, PathType.Relative);
            // This overload has no group name parameter and passes a single space as the group
            // name, not the empty string the other overloads produce from null.
            return GetLatestValue(client, treeNodeLocator, tag, attribute, " ", out attributeValue);
        }

        /// <inheritdoc />
        public bool GetLatestPointValue(object client, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue)
        {
            Constraints.CheckNotNull(client, nameof(client));
            Constraints.CheckNotNullOrEmpty(tag, nameof(tag));
            Constraints.CheckNotNullOrEmpty(attribute, nameof(attribute));
            Constraints.CheckNotNullOrEmpty(settingsGroupName, nameof(settingsGroupName));
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = ObjectTreeNodeLocator.Create(GetClientTreeNode(client), client, PathType.Relative);
            return GetLatestValue(client, treeNodeLocator, tag, attribute, settingsGroup, out attributeValue);
        }

        /// <inheritdoc />
        public bool GetLatestPointValue(object client, Guid objectId, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue)
        {
            Constraints.CheckNotNull(client, nameof(client));
            Constraints.CheckNotNullOrEmpty(tag, nameof(tag));
            Constraints.CheckNotNullOrEmpty(attribute, nameof(attribute));
            Constraints.CheckNotNullOrEmpty(settingsGroupName, nameof(settingsGroupName));
            ObjectTreeNode clientTreeNode = GetClientTreeNode(client);
            Constraints.CheckNotNull(clientTreeNode, "_clientTreeNode");
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            ObjectTreeNodeLocator treeNodeLocator = ObjectTreeNodeLocator.Create(objectId, clientTreeNode.Tree.Id, clientTreeNode.ProjectItem.Id);
            return GetLatestValue(client, treeNodeLocator, tag, attribute, settingsGroup, out attributeValue);
        }

        /// <inheritdoc />
        public void Append(object client, Guid objectId, string tag, string attribute, string settingsGroupName, AttributeValue value)
        {
            ObjectTreeNode clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = ObjectTreeNodeLocator.Create(objectId, clientTreeNode.Tree.Id, clientTreeNode.ProjectItem.Id);
            AppendInternal(client, treeNodeLocator, tag, attribute, settingsGroup, value);
        }

        /// <inheritdoc />
        public void AppendRange(object client, Guid objectId, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values)
        {
            ObjectTreeNode clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = ObjectTreeNodeLocator.Create(objectId, clientTreeNode.Tree.Id, clientTreeNode.ProjectItem.Id);
            AppendRangeInternal(client, treeNodeLocator, tag, attribute, settingsGroup, values);
        }

        /// <inheritdoc />
        public void Append(object client, string infoPath, string tag, string attribute, string settingsGroupName, AttributeValue value)
        {
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = this.CreateLocatorByPath(infoPath, client);
            AppendInternal(client, treeNodeLocator, tag, attribute, settingsGroup, value);
        }

        /// <inheritdoc />
        public void AppendRange(object client, string infoPath, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values)
        {
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = this.CreateLocatorByPath(infoPath, client);
            AppendRangeInternal(client, treeNodeLocator, tag, attribute, settingsGroup, values);
        }

        /// <inheritdoc />
        public void Append(object client, string tag, string attribute, string settingsGroupName, AttributeValue value)
        {
            var clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            ObjectTreeNodeLocator treeNodeLocator = ObjectTreeNodeLocator.Create(clientTreeNode, client, PathType.Relative);
            AppendInternal(client, treeNodeLocator, tag, attribute, settingsGroup, value);
        }

        /// <inheritdoc />
        public void AppendRange(object client, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values)
        {
            var clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            ObjectTreeNodeLocator treeNodeLocator = ObjectTreeNodeLocator.Create(clientTreeNode, client, PathType.Relative);
            AppendRangeInternal(client, treeNodeLocator, tag, attribute, settingsGroup, values);
        }

        /// <inheritdoc />
        public IHistorySyncUpdate GetHistorySyncUpdate(object client, Guid objectId, string tag, string attribute, string settingsGroupName)
        {
            ObjectTreeNode clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = ObjectTreeNodeLocator.Create(objectId, clientTreeNode.Tree.Id, clientTreeNode.ProjectItem.Id);
            // The resolved tree node is passed as the context instead of the raw client, so the
            // manager query and the error's hint path both use that node.
            return GetHistorySyncUpdateInternal(clientTreeNode, treeNodeLocator, tag, attribute, settingsGroup);
        }

        /// <inheritdoc />
        public IHistorySyncUpdate GetHistorySyncUpdate(object client, string infoPath, string tag, string attribute, string settingsGroupName)
        {
            var clientTreeNode = GetClientTreeNode(client);
            var settingsGroup = CheckSettingsGroupName(settingsGroupName);
            var treeNodeLocator = this.CreateLocatorByPath(infoPath, client);
            return GetHistorySyncUpdateInternal(clientTreeNode, treeNodeLocator, tag, attribute, settingsGroup);
        }

        /// <summary>
        /// Returns the manager's sync writer for the tag attribute. When there is none, the
        /// exception names the target as the locator's hint path, tag and attribute joined by dots.
        /// </summary>
        private static IHistorySyncUpdate GetHistorySyncUpdateInternal(object context, ObjectTreeNodeLocator treeNodeLocator, string tag, string attribute, string settingsGroupName)
        {
            var historySyncWriter = GetService(GetClientTreeNode(context)).QueryHistorySyncWriter(treeNodeLocator, context, tag, attribute, settingsGroupName);
            if (historySyncWriter == null)
            {
                throw new Exception(string.Format(Strings.SyncUpdateNotFound, string.Format("{0}.{1}.{2}", treeNodeLocator.GetHintPath(context), tag, attribute)));
            }

            return historySyncWriter;
        }

        /// <summary>
        /// Unlike the GetService in HistoricalServiceHelperEx, this one throws
        /// HistoricalServiceNotFound both for a null node and for a node that offers no
        /// IHistoricalManager, so callers never receive null.
        /// </summary>
        private static IHistoricalManager GetService(ObjectTreeNode treeNode)
        {
            var clientTreeNode = treeNode;
            if (treeNode == null)
            {
                throw new Exception(Strings.HistoricalServiceNotFound);
            }

            var service = ((System.IServiceProvider)clientTreeNode).GetService(typeof(IHistoricalManager)) as IHistoricalManager;
            if (service == null)
            {
                throw new Exception(Strings.HistoricalServiceNotFound);
            }

            return service;
        }

        /// <summary>
        /// The public methods take includeBounds before count, while the reader takes count before
        /// includeBounds, so the order is swapped here. The client object serves as the context
        /// both for finding the manager and for resolving the locator inside the manager query.
        /// </summary>
        private static AttributeValue[] ReadRawInternal(object context, ObjectTreeNodeLocator treeNodeLocator, string tag, string attribute, string settingsGroupName, DateTime startTime, DateTime endTime, bool includeBounds, int count)
        {
            var historySyncReader = GetService(GetClientTreeNode(context)).QueryHistorySyncReader(treeNodeLocator, context, tag, attribute, settingsGroupName);
            if (historySyncReader == null)
            {
                throw new Exception(Strings.ReaderNotFound);
            }

            AttributeValue[] attributeValues;
            historySyncReader.ReadRaw(startTime, endTime, count, includeBounds, out attributeValues);
            return attributeValues;
        }

        /// <summary>
        /// A writer is queried afresh on every call. AppendInternal adds one value and
        /// AppendRangeInternal hands the whole list to AppendRange; both throw WriterNotFound when
        /// the manager has no writer.
        /// </summary>
        private static void AppendInternal(object context, ObjectTreeNodeLocator treeNodeLocator, string tag, string attribute, string settingsGroupName, AttributeValue value)
        {
            var historySyncWriter = GetService(GetClientTreeNode(context)).QueryHistorySyncWriter(treeNodeLocator, context, tag, attribute, settingsGroupName);
            if (historySyncWriter == null)
            {
                throw new Exception(Strings.WriterNotFound);
            }

            historySyncWriter.Append(value);
        }

        private static void AppendRangeInternal(object context, ObjectTreeNodeLocator treeNodeLocator, string tag, string attribute, string settingsGroupName, IList<AttributeValue> values)
        {
            var historySyncWriter = GetService(GetClientTreeNode(context)).QueryHistorySyncWriter(treeNodeLocator, context, tag, attribute, settingsGroupName);
            if (historySyncWriter == null)
            {
                throw new Exception(Strings.WriterNotFound);
            }

            historySyncWriter.AppendRange(values);
        }

        /// <summary>
        /// Locator.AdjustContext maps the client to the context type that locators accept. A result
        /// that is not an ObjectTreeNode throws InvalidContext, so every caller can use the node
        /// without a null check.
        /// </summary>
        private static ObjectTreeNode GetClientTreeNode(object client)
        {
            var clientTreeNode = Locator.AdjustContext(ObjectTreeNodeLocator.ValidContextTypeForThisType, client) as ObjectTreeNode;

            if (clientTreeNode == null)
            {
                throw new Exception(Strings.InvalidContext);
            }

            return clientTreeNode;
        }

        /// <summary>
        /// Only null is replaced: null becomes the empty string, while a name such as "Fast" or one
        /// of whitespace is returned unchanged.
        /// </summary>
        private static string CheckSettingsGroupName(string name)
        {
            return name ?? string.Empty;
        }

        /// <summary>
        /// Looks the path up as a full path in the client's tree. A node that is found gets a
        /// locator built from it with the path type preferred for this client. An unknown path
        /// still yields a locator holding the raw path, so resolving it is left to the manager
        /// instead of failing here.
        /// </summary>
        private ObjectTreeNodeLocator CreateLocatorByPath(string infoPath, object client)
        {
            Constraints.CheckNotNullOrEmpty(infoPath, "infoPath");

            ObjectTreeNode treeNode = GetClientTreeNode(client).Tree.GetNodeByFullPath(infoPath);
            return treeNode == null
                       ? ObjectTreeNodeLocator.Create(infoPath)
                       : ObjectTreeNodeLocator.Create(treeNode, client, ObjectTreeNodeLocator.GetPreferredPathType(treeNode, client));
        }

        /// <summary>
        /// Delegates to the manager's GetLatestPointValue and returns its boolean and out value
        /// unchanged, so the manager decides when no value is available.
        /// </summary>
        private bool GetLatestValue(object client, ObjectTreeNodeLocator locator, string tag, string attribute, string settingsGroupName, out AttributeValue attributeValue)
        {
            var service = GetService(GetClientTreeNode(client));
            if (service != null)
            {
                return service.GetLatestPointValue(locator, client, tag, attribute, settingsGroupName, out attributeValue);
            }

            attributeValue = default(AttributeValue);
            return false;
        }
    }
}
