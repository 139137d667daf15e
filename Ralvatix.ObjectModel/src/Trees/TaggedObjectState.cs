/*
 * Carries the snapshot that SaveState builds from a tree node and LoadState merges back: cloned
 * user-defined items, attribute values keyed by tag and attribute name, binders keyed by tag name,
 * and extra data per presentation.
 */
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.Trees
{
    class TaggedObjectState
    {
        public IList<ITaggedObjectTreeNode> ChildNodesState { get; set; }
        public IList<TagDescriptor> TagsState { get; set; }
        public IList<Notification> NotificationsState { get; set; }
        public IList<Presentation> PresentationsState { get; set; }
        public IList<ScriptDescriptor> ScriptsState { get; set; }
        public IDictionary<string, TagBinder> TagBindersState { get; set; }
        public IDictionary<StringPair, AttributeValue> AttributesState { get; set; }
        /// <summary>
        /// Keyed by presentation name; library presentations store their saved data and the others
        /// an empty dictionary.
        /// </summary>
        public IDictionary<string, Dictionary<System.Guid, object>> RefreshPersistentProperties { get; set; }
    }
}
