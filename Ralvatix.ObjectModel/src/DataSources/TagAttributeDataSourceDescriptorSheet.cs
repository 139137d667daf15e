/*
 * Property sheet for a tag-attribute data source. It creates a TagAttributeDataSource2Editor as
 * its special editor, passes the sheet's read-only state on to that editor, and checks the
 * descriptor before accepting it.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataSources
{
	internal sealed class TagAttributeDataSourceDescriptorSheet : DataSourceDescriptorSheet
	{
		protected override string HelpTopicId
		{
			get
			{
				return "ReportDSAttrTag";
			}
		}

		protected override void ReadOnlyStateChanged()
		{
			base.ReadOnlyStateChanged();
			// SpecialEditor can be null here; when it is, there is no editor to update, so only
			// the base state changes.
			if (SpecialEditor != null)
			{
				((TagAttributeDataSource2Editor)SpecialEditor).IsReadOnly = IsReadOnly;
			}
		}

		/// <summary>
		/// Checks run in order and stop at the first failure: the base checks, then a tag locator
		/// that is set, then at least one attribute name. The message is emptied only when all of
		/// them pass.
		/// </summary>
		public override bool Validate(out string message)
		{
			bool basevalidate = base.Validate(out message);
			if (!basevalidate)
			{
				return false;
			}

			TagAttributeDataSource2Descriptor dsdesc = (TagAttributeDataSource2Descriptor) DataSourceDescriptor;

			if (dsdesc.TagLocator == null)
			{
				message = Strings.TagLocatorNotSet;

				return false;
			}

			if (dsdesc.AttributeNames.Length < 1)
			{
				message = Strings.AttributesNotSelected;

				return false;
			}

			message = string.Empty;

			return true;
		}

		protected override UserControl CreateSpecialEditor()
		{
			return new TagAttributeDataSource2Editor(this);
		}
	}
}
