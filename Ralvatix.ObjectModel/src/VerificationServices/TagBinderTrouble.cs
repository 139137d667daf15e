/*
 * Trouble owned by a TagDescriptor with a binder problem. Fix opens TagBinderEditorForm for that
 * descriptor and, on OK, writes the edited binder back and marks the trouble fixed.
 */
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class TagBinderTrouble :
		ProjectItemBoundObjectTrouble
	{

		public TagBinderTrouble(
			string name, string description, IProjectItemBoundObject tag)
			: base(name, description, tag)
		{
		}

		public override bool IsHasFix
		{
			get{return true;}
		}

		public override void Fix()
		{
			// The owner must be a TagDescriptor, otherwise this cast throws.
			TagDescriptor td =
				(TagDescriptor) TroubleOwner;
			using (
				TagBinderEditorForm form = new TagBinderEditorForm(td))
			{
				// Cancelling leaves both the binder and IsFixed unchanged.
				if(form.ShowDialog() == DialogResult.OK)
				{
					td.TagBinder = form.TagBinder;
					IsFixed = true;
				}
			}
		}
	}
}
