/*
 * Wraps a project item as a model item for the library part of a project. It exposes the item's
 * tag descriptor type, script descriptor type and tagged-object library trees as one array.
 */
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.ViewControllers
{
    internal class ProjectItemLibraryPart 
    {
        public ProjectItemLibraryPart(IProjectItem projectItem)
        {
            // A null project item is rejected at construction, so ProjectItemLib is always set.
            Constraints.CheckNotNull(projectItem, "projectItem");
            m_projectItem = projectItem;
        }

        public ObjectTree[] ListObjectTrees
        {
            get
            {
                // Builds a new three-element array on every read, in a fixed order: tag descriptor
                // types, script descriptor types, tagged-object library.
                return new ObjectTree[] { m_projectItem.GetTreeByTreeId(TagDescriptorTypeTree.TreeId),
                                          m_projectItem.GetTreeByTreeId(ScriptDescriptorTypeTree.TreeId),
                                          m_projectItem.GetTreeByTreeId(TaggedObjectLibraryTree.TreeId)};
            }
        }

        private readonly IProjectItem m_projectItem;

        internal IProjectItem ProjectItemLib
        {
            get { return m_projectItem;}
        }
    }
}
