/*
 * Edits a tag's TagBinder property. DoAction acts only when it gets a TagDescriptor and the
 * property name TagBinder; it then opens the binder editor dialog and writes the edited binder
 * back to the tag only if the user confirms with OK.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	public class TagBindingEditAction : EditPropertyAction
	{
		public override string PropertyName
		{
			get { return "TagBinder"; }
		}

		public override void DoAction(object obj, string name)
		{
			var descriptor = obj as TagDescriptor;
			if (descriptor == null)
				return;

			if (name == PropertyName)
				EditTagBinding(descriptor);
		}

		private void EditTagBinding(TagDescriptor tagDescriptor)
		{
			using (var form = new TagBinderEditorForm(tagDescriptor))
			{
				DialogResult dr = form.ShowDialog();
				// Any other dialog result leaves the tag's binder as it was.
				if (dr == DialogResult.OK)
				{
					tagDescriptor.TagBinder = form.TagBinder;
				}
			}
		}
	}
}
