/*
 * Three Activate overloads: a parent node with a library node, with scene and tag flags, or with
 * both plus child nodes.
 */
using System.Collections.Generic;

namespace Ralvatix.Tools.UIBlocks.Wizard
{
    public interface ILibraryObjectTransformSupport
    {
        void Activate(object parentNode, object libraryNode);
        void Activate(object parentNode, bool isScenesCreating, bool isTagsBinding);
        void Activate(object parentNode, object libraryNode, IList<object> childNodes, bool isScenesCreating, bool isTagsBinding);
    }
}
