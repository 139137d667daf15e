/*
 * Takes a snapshot of what a tree node's tagged object holds beyond its library definition, and
 * later merges that snapshot back onto a node. SaveState gathers everything into one
 * TaggedObjectState: clones of the non-library tags, presentations, scripts and notifications; the
 * values of every tag attribute; binders whose locator still resolves; child nodes not tied to a
 * library part; and extra data per presentation. LoadState passes each part to a loader that adds
 * only items the object lacks by instance and by name. It then restores attribute values, binders
 * and presentation data by matching names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Trees
{
    static class TaggedObjectHolderTreeNodeHelper
    {
        public static void LoadState(this ObjectTreeNode node, TaggedObjectState state)
        {
            ITaggedObjectTreeNode treeNode = node as ITaggedObjectTreeNode;
            // A node that is not a tagged-object node, a node with no stored object, or a null
            // state leaves everything unchanged.
            if (treeNode == null || treeNode.StoredObject == null || state == null)
                return;
            var attributesState = state.AttributesState;
            var tagBindersState = state.TagBindersState;
            var tagsState = state.TagsState;
            var presentationsState = state.PresentationsState;
            var scriptsState = state.ScriptsState;
            var notificationsState = state.NotificationsState;
            var childNodesState = state.ChildNodesState;
            // User tags are re-added first, so that their attributes get their saved values back and
            // binders, matched by tag name, find them too.
            LoadTagsState(treeNode, tagsState);
            LoadAttributesState(treeNode, attributesState);
            LoadTagBindersState(treeNode, tagBindersState);
            LoadPresentationsState(treeNode, presentationsState);
            LoadScriptsState(treeNode, scriptsState);
            LoadNotificationsState(treeNode, notificationsState);
            LoadChildNodesState(treeNode, childNodesState);
            // Runs after LoadPresentationsState so that presentations just re-added also receive
            // their saved data by name.
            LoadAdditionalData(treeNode, state.RefreshPersistentProperties);
        }


        public static TaggedObjectState SaveState(this ObjectTreeNode node)
        {
            ITaggedObjectTreeNode treeNode = node as ITaggedObjectTreeNode;
            // Returns null in the same cases LoadState skips, and LoadState accepts that null and
            // does nothing.
            if (treeNode == null || treeNode.StoredObject == null)
                return null;
            var state = new TaggedObjectState
            {
                AttributesState = SaveAttributesState(treeNode),
                TagBindersState = SaveTagBindersState(treeNode),
                TagsState = SaveTagsState(treeNode),
                PresentationsState = SavePresentations(treeNode),
                ScriptsState = SaveScriptsState(treeNode),
                NotificationsState = SaveNotificationsState(treeNode),
                ChildNodesState = SaveChildNodesState(treeNode),
                RefreshPersistentProperties = SaveAdditionalData(treeNode)
            };
            return state;
        }

        /// <summary>
        /// Only holder nodes contribute children; any other node yields an empty list, never null.
        /// </summary>
        private static IList<ITaggedObjectTreeNode> SaveChildNodesState(ITaggedObjectTreeNode taggedObjectNode)
        {
            IList<ITaggedObjectTreeNode> nodesState = new List<ITaggedObjectTreeNode>();
            TaggedObjectHolderTreeNode holderNode = taggedObjectNode as TaggedObjectHolderTreeNode;
            if (holderNode != null)
            {
                foreach (ObjectTreeNode objectTreeNode in holderNode.Nodes)
                {
                    // Every child is cast to TaggedObjectHolderTreeNode and its stored object to
                    // TaggedObject, so a child of another type throws InvalidCastException.
                    TaggedObjectHolderTreeNode taggedObjectHolderTreeNode = (TaggedObjectHolderTreeNode)objectTreeNode;
                    TaggedObject taggedObject = (TaggedObject)taggedObjectHolderTreeNode.StoredObject;
                    if (taggedObject != null)
                    {
                        var locator = taggedObject.LibraryPartLocator;
                        // Children whose object comes from a library part are skipped; only
                        // children with no LibraryPartLocator are cloned into the snapshot.
                        if (locator == null)
                        {
                            var clonedNode = (TaggedObjectHolderTreeNode)taggedObjectHolderTreeNode.Clone();
                            nodesState.Add(clonedNode);
                        }
                    }
                    else
                    {
                        // A child with no stored object is kept only when it is a
                        // TaggedObjectPrimaryTreeNode.
                        TaggedObjectPrimaryTreeNode primaryTaggedObjectNode = objectTreeNode as TaggedObjectPrimaryTreeNode;
                        if (primaryTaggedObjectNode != null)
                        {
                            var clonedNode = (TaggedObjectPrimaryTreeNode)primaryTaggedObjectNode.Clone();
                            nodesState.Add(clonedNode);
                        }
                    }
                }
            }
            return nodesState;
        }

        private static void LoadChildNodesState(ITaggedObjectTreeNode taggedObjectNode, IList<ITaggedObjectTreeNode> savedNodes)
        {
            TaggedObjectHolderTreeNode holderNode = taggedObjectNode as TaggedObjectHolderTreeNode;
            if (holderNode != null && savedNodes != null && savedNodes.Count > 0)
            {
                // Names are gathered before any addition, and a saved node is skipped when its
                // instance or its name is already present: with children A and B and saved nodes B
                // and C, only C is added.
                List<string> existingNames = new List<string>();
                foreach (TaggedObjectHolderTreeNode treeNode in holderNode.Nodes)
                {
                    existingNames.Add(treeNode.Name);
                }
                foreach (TaggedObjectHolderTreeNode treeNode in savedNodes)
                {
                    // existingNames is not updated inside this loop, so two saved nodes that share
                    // a name new to the holder are both added.
                    if (!holderNode.Nodes.Contains(treeNode) && !existingNames.Contains(treeNode.Name))
                    {
                        holderNode.Nodes.Add(treeNode);
                    }
                }
            }
        }

        private static IList<Notification> SaveNotificationsState(ITaggedObjectTreeNode taggedObjectNode)
        {
            IList<Notification> nodesState = new List<Notification>();
            var notifications = taggedObjectNode.StoredObject.Notifications;
            foreach (Notification notificationBase in notifications)
            {
                // Library notifications are left out; the snapshot holds Clone() results of the
                // rest rather than the live instances.
                if (!notificationBase.IsLibrary)
                {
                    var notification = (Notification)notificationBase.Clone();
                    nodesState.Add(notification);
                }
            }
            return nodesState;
        }

        private static void LoadNotificationsState(ITaggedObjectTreeNode taggedObjectNode, IList<Notification> notifications)
        {
            if (notifications != null && notifications.Count > 0)
            {
                var taggedObject = taggedObjectNode.StoredObject;
                foreach (var notification in notifications)
                {
                    // All is re-evaluated against the growing collection on each pass, and it is
                    // true on an empty one. A saved notification is added only if no current one
                    // is the same instance or has its name, so later saved items repeating a name
                    // are dropped.
                    if (taggedObject.Notifications.All(ntfn => ntfn != notification &&
                        ntfn.Name != notification.Name))
                    {
                        // The saved instance itself is added, so loading the same state a second
                        // time adds nothing.
                        taggedObject.Notifications.Add(notification);
                    }
                }
            }
        }

        private static IList<TagDescriptor> SaveTagsState(ITaggedObjectTreeNode taggedObjectNode)
        {
            IList<TagDescriptor> nodesState = new List<TagDescriptor>();
            var tags = taggedObjectNode.StoredObject.TagDescriptors;
            foreach (TagDescriptor tagDescriptor in tags)
            {
                // Same filter as for notifications: only non-library tags, stored as clones.
                if (!tagDescriptor.IsLibrary)
                {
                    var tag = (TagDescriptor)tagDescriptor.Clone();
                    nodesState.Add(tag);
                }
            }
            return nodesState;
        }

        private static void LoadTagsState(ITaggedObjectTreeNode taggedObjectNode, IList<TagDescriptor> tags)
        {
            if (tags != null && tags.Count > 0)
            {
                var taggedObject = taggedObjectNode.StoredObject;
                // Unlike the All-based loaders, names are collected once before adding, as in
                // LoadChildNodesState.
                var existingNames = new List<string>();
                foreach (TagDescriptor existingTag in taggedObject.TagDescriptors)
                {
                    existingNames.Add(existingTag.Name);
                }
                foreach (var tag in tags)
                {
                    if (!taggedObject.TagDescriptors.Contains(tag) && !existingNames.Contains(tag.Name))
                    {
                        taggedObject.TagDescriptors.Add(tag);
                    }
                }
            }
        }

        private static void LoadScriptsState(ITaggedObjectTreeNode taggedObjectNode, IList<ScriptDescriptor> scripts)
        {
            if (scripts != null && scripts.Count > 0)
            {
                var taggedObject = taggedObjectNode.StoredObject;
                foreach (var scriptDescriptor in scripts)
                {
                    // Same rule as LoadNotificationsState: added only when no current script is
                    // the same instance or has the same name.
                    if (taggedObject.ScriptDescriptors.All(scrd => scrd != scriptDescriptor &&
                        scrd.Name != scriptDescriptor.Name))
                    {
                        taggedObject.ScriptDescriptors.Add(scriptDescriptor);
                    }
                }
            }
        }

        private static IList<ScriptDescriptor> SaveScriptsState(ITaggedObjectTreeNode taggedObjectNode)
        {
            IList<ScriptDescriptor> nodesState = new List<ScriptDescriptor>();
            var scripts = taggedObjectNode.StoredObject.ScriptDescriptors;
            foreach (ScriptDescriptor scriptDescriptorBase in scripts)
            {
                // Only non-library scripts are kept, as clones.
                if (!scriptDescriptorBase.IsLibrary)
                {
                    var scriptDescriptor = (ScriptDescriptor)scriptDescriptorBase.Clone();
                    nodesState.Add(scriptDescriptor);
                }
            }
            return nodesState;
        }

        private static void LoadPresentationsState(ITaggedObjectTreeNode taggedObjectNode, IList<Presentation> presentations)
        {
            if (presentations != null && presentations.Count > 0)
            {
                var taggedObject = taggedObjectNode.StoredObject;
                foreach (var presentation in presentations)
                {
                    // Same instance-and-name rule as for scripts and notifications.
                    if (taggedObject.Presentations.All(prtn => prtn != presentation &&
                        prtn.Name != presentation.Name))
                    {
                        taggedObject.Presentations.Add(presentation);
                    }
                }
            }
        }

        private static IList<Presentation> SavePresentations(ITaggedObjectTreeNode taggedObjectNode)
        {
            IList<Presentation> nodesState = new List<Presentation>();
            var presentations = taggedObjectNode.StoredObject.Presentations;
            foreach (Presentation iPresentation in presentations)
            {
                // Only non-library presentations are kept, as clones.
                if (!iPresentation.IsLibrary)
                {
                    var presentation = (Presentation) iPresentation.Clone();
                    nodesState.Add(presentation);
                }
            }
            return nodesState;
        }

        private static void LoadAttributesState(this ITaggedObjectTreeNode node, IDictionary<StringPair, AttributeValue> state)
        {
            if (state != null)
            {
                // A null or empty dictionary leaves every attribute as it is.
                if (state.Count > 0)
                {
                    var dataAccess = node.DataAccess;
                    // Walks the tag/attribute pairs the object has now, so saved pairs whose tag
                    // is gone are ignored, and attributes absent from the state keep their current
                    // value.
                    var attributes = GetAttributes(node);
                    foreach (var attribute in attributes)
                    {
                        AttributeValue value;
                        if (state.TryGetValue(attribute, out value))
                        {
                            dataAccess.SetValue(attribute.First, attribute.Second, value);
                        }
                    }
                }
            }
        }

        private static IDictionary<StringPair, AttributeValue> SaveAttributesState(this ITaggedObjectTreeNode node)
        {
            Dictionary<StringPair, AttributeValue> attributes = new Dictionary<StringPair,AttributeValue>();
            ITaggedObjectDataAccess dataAccess = node.DataAccess;
            // With no DataAccess the result is empty; otherwise every tag, library or not,
            // contributes all of its attributes.
            if (dataAccess != null)
            {
                foreach (var attribute in GetAttributes(node))
                {
                    AttributeValue value = dataAccess.GetValue(attribute.First, attribute.Second);
                    // Add throws ArgumentException if two tags yield the same tag/attribute pair.
                    attributes.Add(attribute, value);
                }
            }
            return attributes;
        }

        /// <summary>
        /// Lazily yields one pair per attribute of each tag, tag name first: a tag Motor with
        /// attributes Speed and State gives (Motor, Speed) and then (Motor, State).
        /// </summary>
        private static IEnumerable<StringPair> GetAttributes(ITreeNode node)
        {
            foreach (TagDescriptor tag in node.StoredObject.TagDescriptors)
            {
                foreach (AttributeDescriptor attributeDescriptor in tag.AttributeDescriptors)
                {
                    yield return new StringPair(tag.Name, attributeDescriptor.Name);
                }
            }
        }

        private static void LoadTagBindersState(this ITaggedObjectTreeNode node, IDictionary<string, TagBinder> state)
        {
            if (state != null)
            {
                if (state.Count > 0)
                {
                    // Binders are matched by tag name; every tag whose name is in the state gets
                    // that binder, and the other tags keep theirs.
                    foreach (TagDescriptor tagDescriptor in node.StoredObject.TagDescriptors)
                    {
                        TagBinder tagBinder;
                        if (state.TryGetValue(tagDescriptor.Name, out tagBinder))
                        {
                            tagDescriptor.TagBinder = tagBinder;
                        }
                    }
                }
            }
        }

        private static IDictionary<string, TagBinder> SaveTagBindersState(this ITaggedObjectTreeNode node)
        {
            // ToDictionary throws ArgumentException when two bound tags share a name.
            return GetTagBinders(node).ToDictionary(tagBinder => tagBinder.Key, tagBinder => tagBinder.Value);
        }

        private static IEnumerable<KeyValuePair<string, TagBinder>> GetTagBinders(ITreeNode node)
        {
            foreach (TagDescriptor tagDescriptor in node.StoredObject.TagDescriptors)
            {
                if (tagDescriptor.TagBinder != null)
                {
                    var binder = tagDescriptor.TagBinder;
                    // A binder is kept only if its locator resolves from this node, so each
                    // binder's Locator must be set.
                    var tag = binder.Locator.Find(node);
                    if (tag != null)
                    {
                        yield return new KeyValuePair<string, TagBinder>(tagDescriptor.Name, tagDescriptor.TagBinder);
                    }
                }
            }
        }

        private static void LoadAdditionalData(this ITaggedObjectTreeNode taggedObjectTreeNode, IDictionary<string, Dictionary<Guid, object>> persistentProperties)
        {
            // Presentations are matched by name; those missing from the dictionary are left
            // unchanged.
            foreach (Presentation presentation in taggedObjectTreeNode.StoredObject.Presentations)
            {
                Dictionary<Guid, object> data;
                // persistentProperties is used without a null check; SaveState always supplies a
                // dictionary.
                if (persistentProperties.TryGetValue(presentation.Name, out data))
                {
                    presentation.UpdateFromAdditionalData(data);
                }
            }
        }

        private static IDictionary<string, Dictionary<Guid, object>> SaveAdditionalData(ITaggedObjectTreeNode taggedObjectNode)
        {
            Dictionary<string, Dictionary<Guid, object>> persistentProperties = new Dictionary<string, Dictionary<Guid, object>>();
            foreach (Presentation presentation in taggedObjectNode.StoredObject.Presentations)
            {
                Dictionary<Guid, object> additionalData = new Dictionary<Guid, object>();
                // Every presentation gets an entry, but only library presentations fill it; the
                // others store an empty dictionary, which LoadAdditionalData still passes to
                // UpdateFromAdditionalData.
                if (presentation.IsLibrary)
                {
                    presentation.SaveAdditionalData(additionalData);
                }
                // Add throws ArgumentException when two presentations share a name.
                persistentProperties.Add(presentation.Name, additionalData);
            }
            return persistentProperties;
        }
    }
}
