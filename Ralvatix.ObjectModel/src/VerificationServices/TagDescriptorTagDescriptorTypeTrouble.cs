/*
 * Trouble for a tag descriptor whose type cannot be resolved. Fix opens a single-select picker
 * limited to TagDescriptorType items from the library, and points the descriptor's type locator at
 * the chosen node.
 */
using System.Windows.Forms;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TagDescriptorTagDescriptorTypeTrouble :
		ProjectItemBoundObjectTrouble
	{
		public TagDescriptorTagDescriptorTypeTrouble(
			string name,
			string description,
			ProjectManaging.IProjectItemBoundObject tag)
			:
			base(name, description, tag)
		{
		}

		public override bool IsHasFix
		{
			get { return true; }
		}

		public override void Fix()
		{
			var td =
				(TagDescriptor) TroubleOwner;
			// Read-only descriptors are left as they are: no dialog opens and the trouble is not
			// marked fixed.
			if (td != null && td.IsReadOnly)
			{
				return;
			}
			using (PeekProjectElementForm peekForm = new PeekProjectElementForm())
			{
				peekForm.IsMultySelect = false;
				peekForm.Text = Resources.Strings.SelectTagDescriptorType;
				peekForm.CurrentPeekStyle = PeekStyle.PeekFromLibrary;
				peekForm.SetTypesToSelect(
					new[] {typeof (TagDescriptorType)});
				if (peekForm.ShowDialog() == DialogResult.OK)
				{
					if (td != null)
					{
						// The selected item must be a TagDescriptorTypeTreeNode for this cast to
						// succeed.
						td.TagDescriptorTypeLocator
							=
							Binding.ObjectTreeNodeLocator.Create(
								(TagDescriptorTypeTreeNode)
								peekForm.SelectedItem);
					}
					IsFixed = true;
				}
			}
		}
	}
}
