using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// Peeks one tag in the project.
	/// </summary>
	internal class SelectTagForm : PeekProjectElementForm
	{
		public SelectTagForm()
		{
			TypeToSelect = typeof(TagDescriptor);
		}

		/// <summary>
		/// The chosen tag, or null.
		/// </summary>
		public TagDescriptor SelectedTagDescriptor
		{
			get { return SelectedItem as TagDescriptor; }
		}

		/// <summary>
		/// Full name of the object that holds the chosen tag.
		/// </summary>
		public string FullPath
		{
			get
			{
				TagDescriptor tag = SelectedTagDescriptor;
				ObjectTreeNode node = tag == null || tag.Owner == null ? null : tag.Owner.Owner as ObjectTreeNode;
				return node == null ? string.Empty : node.FullName;
			}
		}
	}
}
