/*
 * Captures which attributes of one tag on one tree node are historized under which settings
 * groups, and writes a set of such captures back either to the historical manager's history
 * sources or to a list of HistorySourceBuilder objects. A capture is read from the manager's
 * existing sources or built from given group and attribute pairs; both constructors keep an
 * absolute locator of the owner for later matching. The manager variant deletes sources no builder
 * still wants and adds missing ones inside one undo sequence, collecting errors into the returned
 * list. The list variant replaces all entries for each builder's node and tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System.Linq;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    /// <summary>
    /// Conditions in which the history source is created.<br/>
    /// The Tag History Sources are created for the new tags.
    /// </summary>
    /// <value>Complex (complex settings <see cref="ITagHistorySourceSettingsCollection"/> for the tags).</value>
    /// <condition>The Owner is locator for <see cref="ObjectTreeNode"/> object.</condition>
    /// <condition>The TagName is not empty string.</condition>
    /// <condition>The Owner has tag equals to TagName.</condition>
    public struct TagHistorySourceBuilder
    {
        private readonly ITaggedObjectTreeNode m_owner;
        private readonly string m_tagName;
        /// <summary>
        /// Ordered pairs of a settings group id and the attribute names historized under it; when
        /// given to the second constructor, this is the caller's own array.
        /// </summary>
        private readonly KeyValuePair<Guid, string[]>[] m_settingsGroupAndAttributes;
        /// <summary>
        /// Absolute locator of the owner, compared by Equals with the nodes of history sources and
        /// other builders.
        /// </summary>
        private readonly ObjectTreeNodeLocator m_locator;
        /// <summary>
        /// Initializes a new instance of the <see cref="TagHistorySourceBuilder"/> class.
        /// </summary>
        /// <param name="manager">Reference on historical manager.</param>
        /// <param name="owner">Reference on tagged object tree node</param>
        /// <param name="tagName">Name of existed object tag.</param>
        /// <remarks>The settings groups and attributes are collected from the existing history sources of the tag.</remarks>
        public TagHistorySourceBuilder(IHistoricalManager manager, ITaggedObjectTreeNode owner, string tagName)
        {
            Constraints.CheckNotNull(owner, "owner");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            this.m_owner = owner;
            this.m_tagName = tagName;
            // The cast requires owner to be an ObjectTreeNode; the absolute locator is what gets
            // compared with historySource.Node below.
            this.m_locator = ObjectTreeNodeLocator.Create((ObjectTreeNode)owner, null, PathType.Absolute);
            // A list rather than a dictionary keeps groups in the order they are first met. For
            // sources (G1,A), (G2,B), (G1,C) on this node and tag, the result is G1 with [A, C],
            // then G2 with [B].
            var attributes = new List<KeyValuePair<Guid, List<string>>>(10);
            // Only sources whose node equals the owner's locator and whose tag equals tagName are
            // collected; the manager is read here and not stored.
            foreach (var historySource in manager.HistorySources)
                if (this.m_locator.Equals(historySource.Node) && historySource.Tag.Equals(this.m_tagName))
                {
                    List<String> attributesList = null;
                    // Linear lookup of a group already collected; attributes are appended without
                    // removing duplicates.
                    foreach (var sae in attributes)
                        if (sae.Key.Equals(historySource.SettingsGroupId))
                        {
                            attributesList = sae.Value;
                            break;
                        }
                    if (attributesList == null)
                    {
                        attributesList = new List<string>(10);
                        attributes.Add(new KeyValuePair<Guid, List<string>>(historySource.SettingsGroupId, attributesList));
                    }
                    attributesList.Add(historySource.Attribute);
                }

            // Turns the working lists into the array form the struct stores.
            this.m_settingsGroupAndAttributes = new KeyValuePair<Guid, string[]>[attributes.Count];
            for (int i = 0; i < this.m_settingsGroupAndAttributes.Length; ++i)
                this.m_settingsGroupAndAttributes[i] = new KeyValuePair<Guid, string[]>(attributes[i].Key, attributes[i].Value.ToArray() );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TagHistorySourceBuilder"/> class.
        /// </summary>
        /// <param name="owner">Reference on tagged object tree node</param>
        /// <param name="tagName">Name of existed object tag.</param>
        /// <param name="settingsGroupAndAttributes">Settings Groups Identificators with Attributes Names which are included in them.</param>
        public TagHistorySourceBuilder(ITaggedObjectTreeNode owner, string tagName, KeyValuePair<Guid, string[]>[] settingsGroupAndAttributes)
        {
            Constraints.CheckNotNull(owner, "owner");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNull(settingsGroupAndAttributes, "settingsGroupAndAttributes");
            this.m_owner = owner;
            this.m_tagName = tagName;
            // The array is stored as given, not copied, so later changes the caller makes to it
            // show up in the copies SettingsGroupAndAttributes returns.
            this.m_settingsGroupAndAttributes = settingsGroupAndAttributes;
            this.m_locator = ObjectTreeNodeLocator.Create((ObjectTreeNode)owner, null, PathType.Absolute);
        }

        /// <summary>
        /// Synchronize changes of <see cref="TagHistorySourceBuilder"/> and <see cref="IHistorySourcesCollection"/>
        /// </summary>
        public static IList<Exception> ApplyChanges(IHistoricalManager manager, IList<TagHistorySourceBuilder> builders)
        {
            // The cast requires the manager to be a ProjectItemBoundObject. A transaction sequence
            // is opened only when undo exists and can undo, so the removals and additions below
            // commit or roll back together.
            UndoPolicy undo = ((ProjectItemBoundObject)manager).UndoPolicy;

            var errors = new List<Exception>();
            object sequanceCookie = null;
            if (undo != null && undo.CanUndo() )
            {
                sequanceCookie = undo.BeginTransactionSequence(Strings.UpdateHistorySources);
            }

            try
            {
                using (new LongProcessUI(manager.HistorySources.Count + builders.Count, Strings.WaitForUpdateHistorySources))
                {
                    #region First remove all history sources which are not contain in builders.
                    // Maps a key of settings group id, colon and source name to the id of an
                    // existing source on any builder's node and tag; only the first source per key
                    // is kept.
                    var pensToDelete = new Dictionary<string, Guid>();
                    foreach (TagHistorySourceBuilder builder in builders)
                        for (int i = 0; i < manager.HistorySources.Count; ++i)
                            if (builder.Locator.Equals(manager.HistorySources[i].Node) && builder.TagName.Equals(manager.HistorySources[i].Tag))
                            {
                                string sourceName = manager.GetSourceName(manager.HistorySources[i]);
                                Guid gr = manager.HistorySources[i].SettingsGroupId;
                                string key = gr.ToString() + ":" + sourceName;
                                if (!pensToDelete.ContainsKey(key))
                                    pensToDelete.Add(key, manager.HistorySources[i].Id);
                            }

                    List<String> pensInBuilders = new List<string>();
                    foreach (TagHistorySourceBuilder builder in builders)
                    {
                        // Wanted keys have the same group-colon-name shape: with group G, hint
                        // path Plant.Pump, tag Flow and attribute Value, the key is
                        // G:Plant.Pump.Flow.Value. It matches an existing source only when
                        // GetSourceName yields exactly that name.
                        string hintPath = builder.Locator.SavedHintPath + "." + builder.TagName;
                        foreach (KeyValuePair<Guid, string[]> item in builder.SettingsGroupAndAttributes)
                            foreach (var attribute in item.Value)
                                pensInBuilders.Add(item.Key.ToString() + ":" + hintPath + "." + attribute);
                    }

                    List<String> pensToAdd = new List<string>();
                    // Each wanted key that already exists is removed from pensToDelete so its
                    // source survives; the rest are queued for adding. Whatever stays in
                    // pensToDelete is wanted by no builder.
                    foreach (string key in pensInBuilders)
                    {
                        if (!pensToDelete.ContainsKey(key))
                            pensToAdd.Add(key);
                        else
                            pensToDelete.Remove(key);
                    }

                    foreach (KeyValuePair<string, Guid> penToDelete in pensToDelete)
                    {
                        // Looking sources up by id stays correct while earlier removals shift
                        // positions in the collection; First throws if the id is no longer
                        // present.
                        var source = manager.HistorySources.First(h => h.Id == penToDelete.Value);
                        manager.HistorySources.Remove(source);
                    }
                    #endregion

                    // Nothing is added and no dialog is shown when every wanted key already
                    // existed.
                    if (pensToAdd.Count > 0)
                    {
                        #region Add lacking pens

                        foreach (TagHistorySourceBuilder builder in builders)
                        {
                            // One progress step per builder in the add phase, labelled with the
                            // owner's full name and the tag; the cast requires Owner to implement
                            // INamed.
                            LongProcessUI.DoStep(((INamed)builder.Owner).FullName + "." + builder.TagName);
                            // An exception from one builder is recorded and the loop moves on to
                            // the next builder, but the remaining pairs of the failing builder are
                            // skipped.
                            try
                            {
                                foreach (KeyValuePair<Guid, string[]> item in builder.SettingsGroupAndAttributes)
                                    foreach (var attribute in item.Value)
                                    {
                                        string hintPath = builder.Locator.SavedHintPath + "." + builder.TagName;
                                        string key = item.Key.ToString() + ":" + hintPath + "." + attribute;
                                        // The key is rebuilt the same way as above, so only queued
                                        // pairs are added.
                                        if (pensToAdd.Contains(key))
                                            manager.HistorySources.Add(builder.Owner, builder.TagName, attribute, item.Key);
                                    }
                            }
                            catch (Exception ex)
                            {
                                errors.Add(ex);
                            }
                        }

                        // Add errors are shown in a dialog only when the host allows UI; they are
                        // returned either way.
                        if (errors.Count > 0 && HostConfiguration.Instance.IsUIEnabled)
                            using (var di = new AddPenErrorsDialog(errors))
                                di.ShowDialog();
                        #endregion
                    }
                }

                // Reached only when no exception escaped; per-builder add errors do not prevent
                // the commit.
                if (undo != null)
                    undo.CommitTransactionSequence(sequanceCookie);
            }
            catch (Exception ex)
            {
                // Any exception outside the per-builder catch, including one from the removals, is
                // logged, rolls back the sequence and is appended to the returned errors.
                Log.TraceError(HistoricalServiceLog.Trace, ex, null);
                if (undo != null)
                    undo.RollbackTransactionSequence(sequanceCookie);
                errors.Add(ex);
                return errors;
            }

            return errors;
        }

        /// <summary>
        /// Synchronize changes of <see cref="HistorySourceBuilder"/> and <see cref="TagHistorySourceBuilder"/>
        /// </summary>
        /// <param name="historySourceBuilders"></param>
        /// <param name="builders"></param>
        /// <remarks>Only static changes are affected.</remarks>
        public static void ApplyChanges(IList<HistorySourceBuilder> historySourceBuilders, IList<TagHistorySourceBuilder> builders)
        {
            try
            {
                using (new LongProcessUI(historySourceBuilders.Count + builders.Count, Strings.WaitForUpdateHistorySources))
                {
                    #region History Source Builder hides Tag History Source Builder
                    // Each existing HistorySourceBuilder whose node and tag match some tag builder
                    // is removed; i is decremented so the element shifted into slot i is not
                    // skipped.
                    for ( int i = 0;i < historySourceBuilders.Count;++i)
                    {
                        LongProcessUI.DoStep(historySourceBuilders[i].Node.SavedHintPath + "." + historySourceBuilders[i].Tag);

                        foreach (TagHistorySourceBuilder b in builders)
                            if ( b.Locator.Equals(historySourceBuilders[i].Node ) && b.TagName.Equals(historySourceBuilders[i].Tag) )
                            {
                                historySourceBuilders.RemoveAt(i--);
                                break;
                            }
                    }
                    #endregion

                    #region Add the rest builders
                    // Each tag builder then adds one HistorySourceBuilder per group and attribute
                    // pair, with a fresh absolute locator of its owner; the list is edited in
                    // place, so the caller sees the result.
                    foreach (TagHistorySourceBuilder builder in builders)
                    {
                        LongProcessUI.DoStep(((INamed)builder.Owner).FullName + "." + builder.TagName);
                        foreach (KeyValuePair<Guid, string[]> item in builder.SettingsGroupAndAttributes)
                            foreach (var attribute in item.Value)
                                historySourceBuilders.Add( new HistorySourceBuilder(ObjectTreeNodeLocator.Create((ObjectTreeNode)builder.Owner, null, PathType.Absolute), builder.TagName, attribute, item.Key) );
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, not rethrown, so the list may be left partly updated.
                Log.TraceError(HistoricalServiceLog.Trace, ex, null);
            }
        }

        /// <summary>
        /// Gets the container of <see cref="ITaggedObjectTreeNode.Tags"/>.
        /// </summary>
        public ITaggedObjectTreeNode Owner { get { return this.m_owner; } }

        /// <summary>
        /// Gets tag name of <see cref="ITaggedObjectTreeNode.Tags"/>.
        /// </summary>
        public string TagName { get { return this.m_tagName; } }

        /// <summary>
        /// Gets settings groups identifiers with Attribute Names for given settings group.
        /// </summary>
        public KeyValuePair<Guid, string[]>[] SettingsGroupAndAttributes { get { return (KeyValuePair<Guid, string[]>[])this.m_settingsGroupAndAttributes.Clone(); } }

        /// <summary>
        /// Gets the locator of the owner node.
        /// </summary>
        public ObjectTreeNodeLocator Locator { get { return this.m_locator; } }
    }
}
