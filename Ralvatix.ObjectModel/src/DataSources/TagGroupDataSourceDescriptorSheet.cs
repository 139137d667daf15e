/*
 * Property sheet for tag-group data sources. It hosts a TagGroupDataSourceEditor, passes the
 * read-only state on to it when the editor exists, and rejects the descriptor until the base
 * checks pass and at least one tag is selected.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.ObjectModel.DataSources
{
	internal sealed class TagGroupDataSourceDescriptorSheet : DataSourceDescriptorSheet
	{
		protected override string HelpTopicId
		{
			get
			{
				return "ReportDSGroupTags";
			}
		}

		protected override void ReadOnlyStateChanged()
		{
			base.ReadOnlyStateChanged();
			if (SpecialEditor != null)
			{
				((TagGroupDataSourceEditor)SpecialEditor).IsReadOnly = IsReadOnly;
			}
		}

		public override bool Validate(out string message)
		{
			bool basevalidate = base.Validate(out message);
			if (!basevalidate)
			{
				return false;
			}

			var dsdesc = (TagGroupDataSource2Descriptor) DataSourceDescriptor;
			// An empty tag group fails with TagsNotSelected; when it succeeds, the message is
			// cleared.
			if (dsdesc.TagGroup.Count < 1)
			{
				message = Strings.TagsNotSelected;

				return false;
			}

			message = string.Empty;

			return true;
		}

		protected override UserControl CreateSpecialEditor()
		{
			return new TagGroupDataSourceEditor(this);
		}
	}
}
