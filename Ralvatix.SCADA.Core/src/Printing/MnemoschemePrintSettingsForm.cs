/*
 * Fills the print settings dialog for a mnemoscheme and routes its buttons to one shared
 * MnemoschemePrintDocument. Initialize runs after the designer layout: it builds a dotted caption
 * from the project, project item and owner names, shows the default printer and creates the
 * document. Preview and Print copy both check boxes onto the document before use. The printer and
 * page setup buttons pass that same document to PrintHelper dialogs, so choices made there carry
 * into later previews and prints.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Printing;
using Ralvatix.Tools.Utilities;
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Ralvatix.SCADA.Core.Printing
{
	public partial class MnemoschemePrintSettingsForm : Form
	{
		private void Initialize(GraphicEngine.Mnemoscheme mnemoscheme)
		{
			this.Icon = LR.GetIcon("printer.ico");
			HelpUtilities.InitHelpProvider(ref this.m_helpProvider, this, "MnemoschemePrintSettings");
			IProjectItemBoundObject projectItemBoundObject = mnemoscheme.OwnerObject as IProjectItemBoundObject;
			// When the owner is not project-bound, no print document is created, and the print,
			// preview, setup and dispose paths skip m_printDocument when it is null.
			if (projectItemBoundObject != null)
			{
				// Each present part adds a dot and a name, so project "P", item "I" and owner full
				// name "A.B" give "P.I.A.B"; with no project instance the caption starts with a
				// dot, as in ".I.A.B".
				string text = string.Empty;
				Project instance = Project.Instance;
				if (instance != null)
				{
					text += instance.Name;
				}
				if (projectItemBoundObject.ProjectItem != null)
				{
					text = text + "." + projectItemBoundObject.ProjectItem.Name;
				}
				INamed named = mnemoscheme.OwnerObject as INamed;
				if (named != null)
				{
					text = text + "." + named.FullName;
				}
				this.m_viewTextBox.Text = text;
				// A fresh PrinterSettings reports the system default printer; the text box is
				// read-only.
				this.m_printerTextBox.Text = new PrinterSettings().PrinterName;
				this.m_printDocument = new MnemoschemePrintDocument(mnemoscheme, text);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			// The print document is disposed whether or not components is set.
			if (disposing && this.m_printDocument != null)
			{
				this.m_printDocument.Dispose();
			}
			base.Dispose(disposing);
		}
		private void PreviewButton_Click(object sender, EventArgs e)
		{
			if (this.m_printDocument == null)
			{
				return;
			}
			// The check boxes are read at click time rather than stored, so the preview reflects
			// their current state.
			this.m_printDocument.IsBackGroundDraw = this.m_useBackGroundCheckBox.Checked;
			this.m_printDocument.IsPrintFooter = this.m_printFooterCheckBox.Checked;
			PrintHelper.ShowPrintPreviewDialog(this.m_printDocument);
		}
		private void PrintButton_Click(object sender, EventArgs e)
		{
			if (this.m_printDocument == null)
			{
				return;
			}
			// Printing errors are logged as warnings instead of escaping the click handler.
			try
			{
				this.m_printDocument.IsBackGroundDraw = this.m_useBackGroundCheckBox.Checked;
				this.m_printDocument.IsPrintFooter = this.m_printFooterCheckBox.Checked;
				this.m_printDocument.Print();
			}
			catch (Exception exception)
			{
				Log.TraceWarning(Log.System, exception, this, true);
			}
		}
		private void SetPrinterButton_Click(object sender, EventArgs e)
		{
			if (this.m_printDocument == null)
			{
				return;
			}
			// Printer choices are made on the shared document, so the next Print or Preview uses
			// them.
			PrintHelper.ShowPrinterSettingsDialog(this.m_printDocument);
		}
		private void SetPageButton_Click(object sender, EventArgs e)
		{
			if (this.m_printDocument == null)
			{
				return;
			}
			PrintHelper.ShowPageSetupDialog(this.m_printDocument);
		}
		private void HelpButton_Click(object sender, EventArgs e)
		{
			HelpUtilities.ShowTopic(this, "MnemoschemePrintSettings");
		}
	}
}
