/*
 * Lets a property grid pick e-mailing options for a report presentation. The edited string is
 * split against the names of the report manager's e-mailing options, a drop-down selection control
 * is built from those names and the split result, and the control's GroupsSettings replaces the
 * value once the drop-down closes. Without a context, a provider or an editor service, the value
 * passes through unchanged.
 */
namespace Ralvatix.ObjectModel.Reports.Design {
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Windows.Forms.Design;
	using System.Collections.Generic;
	using Ralvatix.Reporting.Core;
	using Ralvatix.Reporting.Core.Publishing;
	using Ralvatix.Tools.PropertyGridCustomize;
	using IReportManager = Ralvatix.ObjectModel.Reports.IReportManager;
	using ReportManager = Ralvatix.ObjectModel.Reports.ReportManager;

	/// <summary>
	///     The user interface type editor for selecting e-mailing options names.
	/// </summary>	

	internal class EmailingOptionsNameDropDownEditor : System.Drawing.Design.UITypeEditor {
		
		/// <summary>
		/// Type of object editing
		/// </summary>
		/// <returns>Data type value</returns>
		public System.Type EditedType { get; set; }

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			if (context != null && provider != null) {
				IWindowsFormsEditorService wfes = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (wfes != null) {
					List<string> foListNames = new List<string>();
					// The presentation that owns the property leads to the report manager. Only
					// the concrete ReportManager exposes Manager, so any other IReportManager
					// leaves the name list empty.
					ReportPresentation presentation = context.GetPropertyOwner<ReportPresentation>();
					if (presentation != null) {
						IReportManager rm = ((IServiceProvider)presentation).GetService(typeof(IReportManager)) as IReportManager;
						if (rm != null) {
							ReportManager rptm = rm as ReportManager;
							if (rptm != null) {
								foreach (EmailingOptions foNames in rptm.Manager.EmailingOptions) {
									foListNames.Add(foNames.Name);
								}
							}
						}
					}
					List<string> groupNames = null,
						categoryNames = null;
					// With no names the parse is skipped, and the control gets null groups and
					// categories.
					if (foListNames.Count != 0) {
						ParseGroupsSettingsHelper.ParseSettingsGroups((string)value, foListNames, out groupNames, out categoryNames);
					}
					SelectRepManagerGroupSettingsControl ctrl = new SelectRepManagerGroupSettingsControl(foListNames,
						categoryNames,
						groupNames);
					ctrl.BackColor = System.Drawing.SystemColors.Control;
					// DropDownControl returns only when the drop-down closes, so GroupsSettings
					// holds the user's choice on the next line.
					wfes.DropDownControl(ctrl);
					value = ctrl.GroupsSettings;
					ctrl.Dispose();
				}
			}
			return base.EditValue(context, provider, value);
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			if (context != null) {
				return System.Drawing.Design.UITypeEditorEditStyle.DropDown;
			}
			return base.GetEditStyle(context);
		}
	}
}
