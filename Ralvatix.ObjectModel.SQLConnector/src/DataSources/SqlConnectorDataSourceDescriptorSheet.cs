/*
 * Property sheet for SQL connector descriptors that hosts a SqlConnectorDataSourceEditor as its
 * special editor and passes read-only state on to it. Before it reports dirtiness or validates, it
 * ends the editor's pending edit, so that values still held in the editor reach the descriptor.
 */
using System;
using System.Text;

using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	sealed class SqlConnectorDataSourceDescriptorSheet : DataSourceDescriptorSheet
	{
		#region implemented abstract members of DataSourceDescriptorSheet

		protected override void ReadOnlyStateChanged()
		{
			base.ReadOnlyStateChanged();
			if (SpecialEditor != null)
				((DataSources.Design.SqlConnectorDataSourceEditor)SpecialEditor).IsReadOnly = IsReadOnly;
		}

		public override bool IsDirty {
			get {
				// Ending the edit first lets changes still pending in the editor count toward the
				// base dirty flag.
				if (SpecialEditor != null)
					((DataSources.Design.SqlConnectorDataSourceEditor)SpecialEditor).EndEdit();
				return base.IsDirty;
			}
		}

		protected override string HelpTopicId {
			get { return "ReportDSSqlConnector"; }
		}

		public override bool Validate(out String message)
		{
			bool baseValidate = base.Validate(out message);
			if (!baseValidate)
				return false;
			SqlConnectorDataSourceDescriptor descriptor = (SqlConnectorDataSourceDescriptor)DataSourceDescriptor;
			// The checks run in order: base rules, then connector locator, then select text; the
			// first one that fails sets message and returns false.
			if (descriptor.ConnectorLocator == null) {
				message = Resources.Strings.SqlConnectorLocatorEmpty;
				return false;
			}
			if (SpecialEditor != null)
				((DataSources.Design.SqlConnectorDataSourceEditor)SpecialEditor).EndEdit();
			// Both the editor and the descriptor must finish their edits before SelectCommandText
			// is read, or text that is typed but not committed would look empty.
			descriptor.EndEdit();
			if (String.IsNullOrEmpty(descriptor.SelectCommandText)) {
				message = Resources.Strings.SqlConnectorSelectCommandTextEmpty;
				return false;
			}
			StringBuilder sb = new StringBuilder();
			System.Collections.Generic.IList<string> parameters = new System.Collections.Generic.List<string>();
			foreach (var item in parameters)
				sb.AppendLine(item);

			message = sb.ToString();
			return message.Length == 0;
		}

		#endregion

		protected override UserControl CreateSpecialEditor()
		{
			return new Ralvatix.ObjectModel.SQLConnector.DataSources.Design.SqlConnectorDataSourceEditor(this);
		}
	}
}
