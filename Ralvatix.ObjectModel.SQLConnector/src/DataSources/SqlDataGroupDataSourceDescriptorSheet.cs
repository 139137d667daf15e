/*
 * Property sheet for data group data sources that hosts a SqlDataGroupDataSourceEditor and passes
 * read-only state on to it. After the base checks, validation requires a data group locator.
 */
using System;

using Ralvatix.Tools.DataSources.Design;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	sealed class SqlDataGroupDataSourceDescriptorSheet : DataSourceDescriptorSheet
	{
		protected override string HelpTopicId {
			get { return "SqlDataGroupDataSource"; }
		}

		#region implemented abstract members of DataSourceDescriptorSheet

		protected override void ReadOnlyStateChanged()
		{
			base.ReadOnlyStateChanged();
			if (SpecialEditor != null)
				((DataSources.Design.SqlDataGroupDataSourceEditor)SpecialEditor).IsReadOnly = IsReadOnly;
		}

		public override bool Validate(out String message)
		{
			bool baseValidate = base.Validate(out message);
			if (!baseValidate)
				return false;
			if (((SqlDataGroupDataSourceDescriptor)DataSourceDescriptor).DataGroupLocator == null) {
				message = Resources.Strings.DataGroupNotSet;
				return false;
			}
			// message is cleared here, so a passing result never carries text from the base check.
			message = String.Empty;
			return true;
		}

		#endregion

		protected override System.Windows.Forms.UserControl CreateSpecialEditor()
		{
			return new DataSources.Design.SqlDataGroupDataSourceEditor(this);
		}
	}
}
