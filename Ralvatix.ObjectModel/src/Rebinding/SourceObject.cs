using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Rebinding
{
    /// <summary>
    /// An object whose tags the objects of a <see cref="RebinderGroup"/> are rebound to.
    /// </summary>
    public sealed class SourceObject
    {
        public SourceObject(TaggedObjectHolderTreeNode node)
        {
            Constraints.ParameterNotNull(node, "node");
            Node = node;
        }

        public TaggedObjectHolderTreeNode Node { get; private set; }

        public string Name
        {
            get { return Node.FullName; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
