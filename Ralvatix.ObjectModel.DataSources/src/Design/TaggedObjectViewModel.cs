/*
 * Wraps a tree node for display, with one tag view model per tag descriptor of the node's stored
 * object.
 */
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    internal class TaggedObjectViewModel
    {
        public TaggedObjectViewModel(ITreeNode node) {
            this.Node = node;
            var descriptors = node.StoredObject.TagDescriptors;
            // Tags matches TagDescriptors index for index. It is built only here, so assigning
            // Node later does not rebuild it, while Name always reads through the current Node.
            this.Tags = new TagDescriptorViewModel[descriptors.Count];
            for (int i = 0; i < this.Tags.Length; i++) {
                this.Tags[i] = new TagDescriptorViewModel(descriptors[i]);
            }
        }

        public ITreeNode Node { get; set; }

        public string Name {
            get { return this.Node.StoredObject.Name; }
        }

        public TagDescriptorViewModel[] Tags { get; private set; }
    }
}
