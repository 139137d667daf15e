/*
 * Decides whether a library tagged object may be dropped onto a mnemoscheme. On creation it hands
 * the pair to a wizard rather than building primitives itself. GetLinkNodes holds the single rule
 * used by both CanDragDrop and CreatePrimitives, so the two agree.
 */
namespace Ralvatix.SCADA.Core.DragDropHandlers
{
	using System.Collections.Generic;
	using System.Security;
	using System.Security.Permissions;
	using Ralvatix.GraphicEngine;
	using Ralvatix.GraphicEngine.Primitives;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.Trees;
	using Ralvatix.SCADA.Core.Mnemoschemes;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.UIBlocks.Wizard;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.ViewControllers.Trees;
	using System.Drawing;

	internal sealed class TaggedObjectDragDropHelper : IDragDropOnMnemoscheme, ICreatePrimitives
	{
		/// <summary>
		/// Succeeds only when the source is a TaggedObjectLibraryTreeNode and the target is a
		/// Mnemoscheme owned by a MnemoSchemePresentation in design mode whose Owner.Owner is a
		/// TaggedObjectPrimaryTreeNode. The ref outputs are written only on success.
		/// </summary>
		private static bool GetLinkNodes(object sourceobject, object destobject, 
				ref object wizardsourceobject, ref object wizarddestobject)
		{
			if (sourceobject != null && destobject != null)
			{
				TaggedObjectLibraryTreeNode libraryNode = sourceobject as TaggedObjectLibraryTreeNode;				
				TaggedObjectPrimaryTreeNode node = null;
				
				if (destobject is Mnemoscheme)
				{
					MnemoSchemePresentation presentationitem = ((Mnemoscheme)destobject).OwnerObject as MnemoSchemePresentation;
					if (presentationitem != null && !presentationitem.IsDesignMode)
					{		
						return false;
					}

					if(presentationitem != null)
					{
						node = presentationitem.Owner.Owner as TaggedObjectPrimaryTreeNode;
					}
				}
				
				if (libraryNode != null && node != null)
				{
					wizardsourceobject = libraryNode;
					wizarddestobject = node;
					return true;
				}
			}

			return false;
		}
		#region IDragDropOnMnemoscheme Members

		public bool CanDragDrop(object dragDropObject, object targetObject)
		{
			object wizardSource = null;
			object wizardDestinition = null;
			// Only the result matters here; the located nodes are discarded.
			return GetLinkNodes(dragDropObject, targetObject, ref wizardDestinition, ref wizardSource);
		}

		/// <summary>
		/// Both drop overloads do nothing, so dropping through this interface yields no primitives;
		/// the link is made through CreatePrimitives.
		/// </summary>
		public bool DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme, Primitive primitive)
		{
			return false;
		}
		public IList<Primitive> DoDragdrop(ClipboardBoundObjectCollection objectCollection, Mnemoscheme mnemoscheme)
		{
			return new List<Primitive>();
		}

		public void AfterDoDragdrop(IList<Primitive> primitives)
		{
		}
		#endregion

		#region ICreatePrimitives Members		
		
		public bool CreatePrimitives(PointF startposition, ClipboardBoundObjectCollection sources, Primitive target)
		{
			object wizardSource = null;
			object wizardDestinition = null;
			// Only the first source object is checked and used; any further items in the
			// collection are ignored.
			if (sources == null || sources.Count == 0 || !GetLinkNodes(sources[0], target, ref wizardDestinition, ref wizardSource))
			{
				return false;
			}

			ILibraryObjectTransformSupport dialog = WizardExtension.GetWizard(typeof(ILibraryObjectTransformSupport)) as ILibraryObjectTransformSupport;
			if (dialog == null)
			{
				return false;
			}

			// Because of the ref argument order above, the tagged object node is passed first and
			// the library node second.
			dialog.Activate(wizardSource, wizardDestinition);
			return true;
		}

		#endregion
	}
}
