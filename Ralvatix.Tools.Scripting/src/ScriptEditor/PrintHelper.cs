/*
 * Prints an array of text lines through the WinForms print dialog, one page of lines at a time,
 * and opens page setup and print preview dialogs. Print stores the lines, hooks Document_PrintPage
 * to a lazily created PrintDocument that PageSetup also uses, resets the line counter and starts
 * the job. Each PrintPage event then draws the next block of lines and advances the counter,
 * asking for another page while lines remain. Settings chosen in PageSetup carry into later
 * prints, and printer or dialog errors are logged rather than thrown.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Logging;
using System.Windows.Forms;



namespace Ralvatix.Tools.Scripting.ScriptEditor
{
	internal class PrintHelper
	{
		#region Class-Scope: Fields

		private string[] m_printText;
		private int m_printingLinesCount;
		private PrintDocument m_docToPrint;

		#endregion //Fields


		#region Class-Scope: Public Methods

		public void Print(string[] text)
		{
			m_printText = text;
			if (m_docToPrint == null) {
				m_docToPrint = new PrintDocument();
			}
			// Removing before adding keeps exactly one handler attached when Print runs again on
			// the same document, so each page is drawn once.
			m_docToPrint.PrintPage -= new PrintPageEventHandler(Document_PrintPage);
			m_docToPrint.PrintPage += new PrintPageEventHandler(Document_PrintPage);

			using (PrintDialog printDialog = new PrintDialog())
			{
				printDialog.AllowSomePages = true;
				printDialog.ShowHelp = false;
				printDialog.Document = m_docToPrint;

				if (printDialog.ShowDialog() == DialogResult.OK)
				{
					// The counter carries across the PrintPage events of one job, so it must
					// restart at zero for every job; zero also tells the handler to apply a page
					// range start.
					m_printingLinesCount = 0;
					try
					{
						m_docToPrint.Print();
					}
					catch (InvalidPrinterException ex)
					{
						Log.TraceError(ScriptingLog.Trace, new ScriptingException(Strings.CannotPrintDocument, ex), null);
					}
				}
			}
		}

		public void PageSetup()
        {
			using (PageSetupDialog pageSetupDialog = new PageSetupDialog()) {

				// Created here too, so page settings chosen before the first print stay on the
				// document Print later uses.
				if (m_docToPrint == null)
				{
					m_docToPrint = new PrintDocument();
				}

				pageSetupDialog.Document = m_docToPrint;
				pageSetupDialog.EnableMetric = RegionInfo.CurrentRegion.IsMetric;
				try
				{
					pageSetupDialog.ShowDialog();
				}
				catch(Exception ex)
				{
					Log.TraceWarning(ScriptingLog.Trace, ex, null, true);
				}
			}
        }
		#endregion //Methods

		#region Class-Scope: Private Methods

		private void Document_PrintPage(object sender, PrintPageEventArgs ev)
		{
			Font printFont = FontHelper.CreateFont("Arial", 10);
			StringFormat format = new StringFormat();
			float leftMargin = ev.MarginBounds.Left;
			float topMargin = ev.MarginBounds.Top;
			// Whole lines that fit inside the margins; for example, a 500-unit margin height with
			// a 10-unit font height gives 50 lines.
			int linesPerPage = (int)(ev.MarginBounds.Height / printFont.GetHeight(ev.Graphics));
			int linesToPrint;
			int lastLine = m_printText.Length;
			// A page range chosen in the dialog starts at the first line of its first page and
			// ends with its last page.
			PrinterSettings settings = ((PrintDocument)sender).PrinterSettings;
			if (settings.PrintRange == PrintRange.SomePages) {
				if (m_printingLinesCount == 0)
					m_printingLinesCount = Math.Min(lastLine, Math.Max(settings.FromPage - 1, 0) * linesPerPage);
				lastLine = Math.Min(lastLine, settings.ToPage * linesPerPage);
			}

			// Another page follows only when strictly more lines remain than fit; exactly a full
			// page of remaining lines ends the job here.
			if ((lastLine - m_printingLinesCount) > linesPerPage) {
				linesToPrint = linesPerPage;
				ev.HasMorePages = true;
			}
			else {
				linesToPrint = lastLine - m_printingLinesCount;
				ev.HasMorePages = false;
			}

			for(int i = 0; i < linesToPrint; i++)
			{
				float height = topMargin + i * printFont.GetHeight(ev.Graphics);
				// Tabs become four spaces, and the change is written back into the array passed to
				// Print.
				m_printText[m_printingLinesCount + i] = m_printText[m_printingLinesCount + i].Replace("\t", "    ");
				ev.Graphics.DrawString(m_printText[m_printingLinesCount + i], printFont, Brushes.Black, leftMargin, height, format);
			}
			// This advance makes the next PrintPage event start at the following block of lines.
			m_printingLinesCount += linesToPrint;
			format.Dispose();
			printFont.Dispose();

		}

		#endregion //Methods
		#region public static methods

		/// <summary>
		///     Creates and displays a custom PrintPreviewDialog.
		/// </summary>
		/// <param name="document">PrintDocument to preview.</param>
		public static void ShowPrintPreviewDialog(PrintDocument document) {
			using(PrintPreviewDialog dialog = new PrintPreviewDialog()) {
				dialog.WindowState = FormWindowState.Maximized;
				dialog.Icon = LR.GetIcon("PrintPreview.ico");
				// The document name is put in front of the dialog's default caption.
				if(!string.IsNullOrEmpty(document.DocumentName)) {
					dialog.Text = document.DocumentName + " - " + dialog.Text;
				}

				try {
					dialog.Document = document;
					dialog.ShowDialog();
				}
				catch(Exception ex) {
					ShowException(ex);
				}
			}
		}

		/// <summary>
		///     Creates and displays a custom PrintPreviewDialog.
		/// </summary>
		/// <param name="document">PrintDocument to preview.</param>
		public static void ShowPrintPreviewDialog(PrintDocument document, Font font) {
			using(PrintPreviewDialog dialog = new PrintPreviewDialog()) {
				dialog.WindowState = FormWindowState.Maximized;
				dialog.Icon = LR.GetIcon("PrintPreview.ico");
				if(!string.IsNullOrEmpty(document.DocumentName)) {
					dialog.Text = document.DocumentName + " - " + dialog.Text;
				}

				try {
					dialog.Document = document;
					dialog.ShowDialog();
				}
				catch(Exception ex) {
					ShowException(ex);
				}
			}
		}

        /// <summary>
        /// Preview failures are logged as warnings in the system log instead of reaching the
        /// caller.
        /// </summary>
        private static void ShowException(Exception e)
        {
			Log.TraceWarning(Ralvatix.Tools.Logging.Log.System, e, null, true);
        }

		#endregion
	}
}
