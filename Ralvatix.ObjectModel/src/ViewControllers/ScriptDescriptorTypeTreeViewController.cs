/*
 * Presents the script-type tree object itself as the top entry, reusing the node controller by
 * mapping ModelItem to the tree's root node. Its owner is the project item, its name is a fixed
 * resource string that ignores assignment, and Delete is always disabled.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ViewControllers
{
	#region "ScriptDescriptorTypeTreeViewController"
	public class ScriptDescriptorTypeTreeViewController : ScriptDescriptorTypeTreeNodeViewController
	#region Vars Declarations
	{
		#region Properties
		public override object ModelItemOwner
		{
			get
			{
				return ((IProjectItemBoundObject)ModelItem).ProjectItem;
			}
		}

		protected override ScriptDescriptorTypeTreeNode ModelItemAsScriptDescriptorTypeTreeNode
		{
			get
			{
				// Every inherited node operation acts on the root node, so scripts and folders
				// created here land at the top level.
				return (ScriptDescriptorTypeTreeNode)((ObjectTree)ModelItem).RootNode;
			}
		}

		public override string Name
		{
			get
			{
				return Strings.ScriptTypes;
			}
			set
			{
				//Illegal operation. Do nothing
			}
		}
		#endregion //Properties

		#endregion //Vars Declarations

		#region ViewController
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb == null)
			{
				throw new ArgumentNullException("verb", Strings.ArgumentNull);
			}

			// The tree object itself cannot be deleted, whatever its read-only state.
			if (verb.Id == ViewController.DeleteVerbId)
			{
				return false;
			}

			return base.IsVerbEnabledImpl(verb);
		}
		#endregion
	}
	#endregion //"ScriptDescriptorTypeTreeViewController"
}
