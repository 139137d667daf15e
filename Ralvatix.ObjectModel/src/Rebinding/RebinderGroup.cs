using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Rebinding
{
    /// <summary>
    /// The objects to rebind (one <see cref="Rebinder"/> each) and the source objects whose tags
    /// their masks choose from.
    /// </summary>
    public sealed class RebinderGroup
    {
        private readonly List<Rebinder> _rebinders = new List<Rebinder>();
        private readonly List<SourceObject> _sources = new List<SourceObject>();

        public event EventHandler<RebindingEventArgs> ObjectRebinded;

        private RebinderGroup()
        {
        }

        public static RebinderGroup Create(IEnumerable<ITaggedObjectTreeNode> nodes)
        {
            Constraints.ParameterNotNull(nodes, "nodes");

            var group = new RebinderGroup();
            foreach (var node in nodes)
            {
                group._rebinders.Add(new Rebinder(group) { Node = node });
            }
            return group;
        }

        public List<Rebinder> Rebinders
        {
            get { return _rebinders; }
        }

        public IList<SourceObject> Sources
        {
            get { return _sources; }
        }

        public SourceObject AddSource(TaggedObjectHolderTreeNode node)
        {
            var source = _sources.FirstOrDefault(s => s.Node == node);
            if (source == null)
            {
                source = new SourceObject(node);
                _sources.Add(source);
            }
            return source;
        }

        /// <summary>
        /// Drops a source object and the masks that use it.
        /// </summary>
        public void RemoveSource(SourceObject source)
        {
            _sources.Remove(source);
            foreach (var rebinder in _rebinders)
            {
                rebinder.Masks.RemoveAll(mask => mask.SourceNode == source);
            }
        }

        /// <summary>
        /// Rebinds the tags of every enabled object, reporting each object when done.
        /// </summary>
        public void RebindObjects()
        {
            foreach (var rebinder in _rebinders.Where(r => r.Enabled))
            {
                rebinder.RebindTags();

                var handler = ObjectRebinded;
                if (handler != null)
                {
                    handler(this, new RebindingEventArgs(rebinder));
                }
            }
        }
    }
}
