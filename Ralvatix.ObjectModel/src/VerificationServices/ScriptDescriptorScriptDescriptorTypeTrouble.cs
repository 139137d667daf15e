/*
 * Trouble for a script descriptor whose type cannot be resolved. Fix opens a single-select picker
 * limited to ScriptDescriptorType items from the library, and points the descriptor's type locator
 * at the chosen tree node.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class ScriptDescriptorScriptDescriptorTypeTrouble :
		ProjectItemBoundObjectTrouble
	{
		public ScriptDescriptorScriptDescriptorTypeTrouble(
			string name,
			string description,
			IProjectItemBoundObject script)
			:
			base(name, description, script)
		{
		}

		public override bool IsHasFix
		{
			get { return true; }
		}

		public override void Fix()
		{
			using (PeekProjectElementForm peekForm = new PeekProjectElementForm())
			{
				peekForm.IsMultySelect = false;
				peekForm.Text = Resources.Strings.SelectScriptDescriptorType;
				peekForm.CurrentPeekStyle = PeekStyle.PeekFromLibrary;
				peekForm.SetTypesToSelect(
					new Type[] { typeof(ScriptDescriptorType) });
				// Only OK changes the locator and marks the trouble fixed; cancelling leaves the
				// trouble open. The cast requires the owner to be a ScriptDescriptor.
				if (peekForm.ShowDialog() == DialogResult.OK)
				{
					((ScriptDescriptor)TroubleOwner).ScriptDescriptorTypeLocator
						= ObjectTreeNodeLocator.Create(
							(ObjectTreeNode)peekForm.SelectedItem);
					IsFixed = true;
				}
			}
		}
}
}
