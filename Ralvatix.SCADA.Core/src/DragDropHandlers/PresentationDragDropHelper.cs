/*
 * Lets a user drop mnemoscheme presentations onto another mnemoscheme that is open in design mode,
 * embedding each one as a scene primitive. CanDragDrop admits the drop only when the dragged
 * presentation and the target belong to trees of the same type. DoDragdrop filters the dropped
 * items and creates one Scene2 per remaining presentation. Each scene points at its presentation
 * through a locator built from the target's context.
 */
using System.Collections.Generic;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.SCADA.Core.Primitives;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.ViewControllers.Trees;
using ProjectItemBoundObject = Ralvatix.ObjectModel.ProjectManaging.ProjectItemBoundObject;

namespace Ralvatix.SCADA.Core.DragDropHandlers
{
    internal sealed class PresentationDragDropHelper : IDragDropOnMnemoscheme
    {
        #region Implementation of IDragDropOnMnemoscheme

        public bool CanDragDrop(object dragDropObject, object targetObject)
        {
            if (dragDropObject != null && targetObject != null)
            {
                ObjectTreeNode sourceNode = null;
                ObjectTreeNode targetNode = null;

                // The presentation's Owner.Owner is taken as its tree node; any other dragged type
                // leaves sourceNode null and the drop is refused.
                if (dragDropObject is Presentation)
                    sourceNode = ((Presentation)dragDropObject).Owner.Owner as ObjectTreeNode;

                if (targetObject is Mnemoscheme)
                {
                    MnemoSchemePresentation target = ((Mnemoscheme)targetObject).OwnerObject as MnemoSchemePresentation;
                    if (target != null)
                    {
                        if (!target.IsDesignMode)
                            return false;
                        targetNode = ((ProjectItemBoundObject)target).Owner.Owner as ObjectTreeNode;
                    }
                }

                if (sourceNode != null && targetNode != null && sourceNode.Tree.TypeId == targetNode.Tree.TypeId)
                    return true;
            }
            return false;
        }

        public bool DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme, Primitive primitive)
        {
            return false;
        }

        public IList<Primitive> DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme)
        {
            var result = new List<Primitive>();
            var presentations = GetPresentationList(objectCollection, mnemoscheme);
            foreach (var presentation in presentations)
            {
                // The scene takes the embedded mnemoscheme's size, and the locator uses the path
                // type preferred for this presentation relative to the target's context.
                var scene = new Scene2(((IMnemoSchemePresentation)presentation).Mnemoscheme.Size)
                {
                    EmbeddedMnemoschemeLocator = PresentationLocator.Create(presentation, mnemoscheme.Context,
                       PresentationLocator.GetPreferredPathType(presentation, mnemoscheme.Context))
                };
                result.Add(scene);
            }

            return result;
        }

        public void AfterDoDragdrop(IList<Primitive> primitives)
        {
        }

        #endregion

        /// <summary>
        /// Returns an empty list for a null collection or when the target context does not resolve
        /// to a tree node.
        /// </summary>
        private static List<IPresentation> GetPresentationList(ClipboardBoundObjectCollection list, IScriptModuleClient mnemoscheme)
        {
            if (list != null)
            {
                var result = new List<IPresentation>(list.Count);
                var node = (ObjectTreeNode)Tools.Binding.Locator.AdjustContext(PresentationLocator.ValidContextTypeForThisType, mnemoscheme.Context);
                if (node != null)
                {
                    // The foreach casts every item to IProjectItemBoundObject, so an item of
                    // another type throws InvalidCastException; items that are not
                    // MnemoSchemePresentation are then skipped.
                    foreach (IProjectItemBoundObject tag in list)
                    {
                        var mptag = tag as MnemoSchemePresentation;
                        if (mptag != null)
                        {
                            var mnemo = mptag.PeekMnemoscheme();
                            // Skips a presentation whose mnemoscheme is the drop target itself,
                            // and one that cannot be located from the target's context with its
                            // preferred path type.
                            if (mnemo != mnemoscheme && PresentationLocator.IsPathTypeSupported(mptag, mnemoscheme.Context, PresentationLocator.GetPreferredPathType(mptag, mnemoscheme.Context)))
                                result.Add(mptag);
                        }
                    }
                }
                return result;
            }
            return new List<IPresentation>();
        }
    }
}
