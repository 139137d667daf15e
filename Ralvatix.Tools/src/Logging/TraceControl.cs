using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

using TD.SandBar;

using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Logging
{
	/// <summary>
	/// <c>TraceControl</c> is a user-control that displays trace messages.  It includes the
	/// ability to lock the display and search the messages as well
	/// </summary>
	public class TraceControl : UserControl
	{
		#region Fields
		private System.ComponentModel.IContainer components;
		private TD.SandBar.ToolBar		m_toolBar;
		private ButtonItem	m_findButton;
		private ButtonItem	m_clearButton;
		private ButtonItem	m_wordWrapButton;
		private RichTextBox		m_textBox;
		private ButtonItem	m_lockButton;
		private ButtonItem	m_copyButton;
		private readonly FindDialog	m_findDialog	=new FindDialog();
		private readonly LineTextWriter m_writer		=new LineTextWriter();
		private readonly TextWriterTraceListener m_listener;
		#endregion Fields
		#region Construction/Destruction
		/// <summary>
		/// Contructor initializes child controls and establishes the
		/// <c>TextWriterTraceListener</c>
		/// </summary>
		public TraceControl()
		{
			InitializeComponent();
			m_writer.NewLineAdded+=OnNewLineAdded;
			m_listener=new TextWriterTraceListener(m_writer);
			// The listener is registered globally, so Dispose must remove it or Trace keeps
			// writing to this control after it is gone.
			Trace.Listeners.Add(m_listener);
			// AutoFlush pushes every write through at once, so lines reach the display as soon as
			// a newline is written.
			Trace.AutoFlush=true;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (m_findDialog!=null)
				{
					m_findDialog.Dispose();
				}
				if (m_listener!=null)
				{
					Trace.Listeners.Remove(m_listener);
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Construction/Destruction

		#region StringWriter
		/// <summary>
		/// Handler called when a complete line has been written
		/// </summary>
		/// <param name="newLine">The new line</param>
		internal delegate void NewLineHandler(string newLine);

		/// <summary>
		/// The custom <c>StringWriter</c> is used for feeding lines to the listener
		/// </summary>
		internal class LineTextWriter : TextWriter
		{
			private StringBuilder m_currentLine=new StringBuilder();
			/// <summary>
			/// The NewLineAdded delegates are called when a new line is built
			/// </summary>
			public event NewLineHandler NewLineAdded;
			/// <summary>
			/// The Encoding is stored for formatting
			/// </summary>
			public override System.Text.Encoding Encoding
			{
				get
				{
					return System.Text.Encoding.Unicode;
				}
			}
			/// <summary>
			/// Method Write builds a new line and fires the delegate to notify targets
			/// </summary>
			/// <param name="value">Line value</param>
			public override void Write(char value)
			{
				// Carriage returns are dropped so that both "\r\n" and "\n" end a line exactly
				// once.
				if (value=='\r')
				{
					// *** Early out to ignore carriage returns
					return;
				}
				else if (value=='\n')
				{
					// Need to publish the current line
					NewLineHandler lineHandler=NewLineAdded;
					if (lineHandler!=null)
					{
						lineHandler(m_currentLine.ToString());
					}
					// A fresh builder starts each line; text without a trailing newline stays
					// buffered and is never published.
					m_currentLine=new StringBuilder();
				}
				else
				{
					m_currentLine.Append(value);
				}
			}
		}
		#endregion StringWriter

		#region Event Handlers
		/// <summary>
		/// OnFindButton shows the <c>FindDialog</c> and attempts to find any specified text
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnFindButton(object sender,EventArgs e)
		{
			if (m_findDialog.ShowDialog()==DialogResult.OK &&
				m_findDialog.FindText.Length!=0)
			{
				RichTextBoxFinds	flags=RichTextBoxFinds.None;
				if (m_findDialog.IsMatchCase)
				{
					flags|=RichTextBoxFinds.MatchCase;
				}
				if (m_findDialog.IsWholeWord)
				{
					flags|=RichTextBoxFinds.WholeWord;
				}

				// "Find" (Start) starts at position 0, which scans forward from the beginning; the
				// other mode searches from the current selection.
				int	pos=(m_findDialog.Mode==FindDialog.FindMode.Start)
					? m_textBox.Find(m_findDialog.FindText,0,flags)
					: m_textBox.Find(m_findDialog.FindText,flags);
				if (pos==-1)
				{
					MessageBox.Show(StringUtilities.Format(Strings.TextNotFound,m_findDialog.FindText),
						HostConfiguration.Instance.Name,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				}
			}
		}
		/// <summary>
		/// OnLockButton toggles the lock status
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnLockButton(object sender,EventArgs e)
		{
			m_lockButton.Checked=!m_lockButton.Checked;
		}
		/// <summary>
		/// OnCopyButton copies the <c>RichTextBox</c> content to the clipboard
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCopyButton(object sender,EventArgs e)
		{
			m_textBox.Copy();
		}
		/// <summary>
		/// OnClearButton clears the <c>RichTextBox</c> content
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnClearButton(object sender,EventArgs e)
		{
			m_textBox.Clear();
		}
		/// <summary>
		/// OnWordWrapButton toggles <c>RichTextBox</c> WordWrap
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnWordWrapButton(object sender,EventArgs e)
		{
			m_textBox.WordWrap=!m_textBox.WordWrap;
			m_wordWrapButton.Checked=m_textBox.WordWrap;
		}

		/// <summary>
		/// A new line has arrived so handle the thread context to protect the caller
		/// </summary>
		/// <param name="newLine">The new line</param>
		private void OnNewLineAdded(string newLine)
		{
			// Lines that arrive before the window handle exists are discarded, because BeginInvoke
			// needs a handle.
			if (!IsHandleCreated)
			{
				return;		// *** HACK
			}
			// Make sure to call on UI thread
			if (InvokeRequired)
			{
				// BeginInvoke does not wait, so a tracing thread is never blocked waiting on the
				// UI thread.
				BeginInvoke(new SimpleAction(()=> AddLine(newLine)));
			}
			else
			{
				AddLine(newLine);
			}
		}

		/// <summary>
		/// A new line has arrived so append it and, if necessary, ensure it is visible
		/// </summary>
		/// <param name="line">The new line</param>
		private void AddLine(string line)
		{
			// While locked, incoming lines are dropped rather than queued, so they never appear
			// after unlocking.
			if (m_lockButton.Checked)
			{
				return;
			}
			// If selection isn't at end, remember it
			int	selStart=-1;
			// A caret at the end means the user is following the output; otherwise its position is
			// remembered so appending does not pull the view away from where the user is reading.
			if (m_textBox.SelectionStart!=m_textBox.TextLength)
			{
				selStart=m_textBox.SelectionStart;
			}
			m_textBox.AppendText(line+Environment.NewLine);
			if (selStart!=-1)
			{
				// Move selection back to remembered spot (selection changed below)
				m_textBox.SelectionStart=selStart;
				m_textBox.ScrollToCaret();
			}
		}
		#endregion Event Handlers

		#region Control Designer
		/// <summary>
		/// Layout control components
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources=new System.ComponentModel.ComponentResourceManager(typeof(TraceControl));
			this.m_toolBar=new TD.SandBar.ToolBar();
			this.m_lockButton=new TD.SandBar.ButtonItem();
			this.m_findButton=new TD.SandBar.ButtonItem();
			this.m_copyButton=new TD.SandBar.ButtonItem();
			this.m_clearButton=new TD.SandBar.ButtonItem();
			this.m_wordWrapButton=new TD.SandBar.ButtonItem();
			this.m_textBox=new RichTextBox();
			this.SuspendLayout();
			// 
			// m_toolBar
			// 
			this.m_toolBar.AccessibleDescription=null;
			this.m_toolBar.AccessibleName=null;
			resources.ApplyResources(this.m_toolBar,"m_toolBar");
			this.m_toolBar.BackgroundImage=null;
			this.m_toolBar.Font=null;
			this.m_toolBar.Guid=new System.Guid("6d385817-f353-4295-895a-97130af1d021");
			this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
			                                                               	this.m_lockButton,
			                                                               	this.m_findButton,
			                                                               	this.m_copyButton,
			                                                               	this.m_clearButton,
			                                                               	this.m_wordWrapButton});
			this.m_toolBar.Name="m_toolBar";
			this.m_toolBar.Renderer=new TD.SandBar.WhidbeyRenderer();
			// 
			// m_lockButton
			// 
			this.m_lockButton.BeginGroup=true;
			this.m_lockButton.Icon=((System.Drawing.Icon)(resources.GetObject("m_lockButton.Icon")));
			resources.ApplyResources(this.m_lockButton,"m_lockButton");
			this.m_lockButton.Activate+=OnLockButton;
			// 
			// m_findButton
			// 
			this.m_findButton.BeginGroup=true;
			this.m_findButton.Icon=((System.Drawing.Icon)(resources.GetObject("m_findButton.Icon")));
			resources.ApplyResources(this.m_findButton,"m_findButton");
			this.m_findButton.Activate+=OnFindButton;
			// 
			// m_copyButton
			// 
			this.m_copyButton.Icon=((System.Drawing.Icon)(resources.GetObject("m_copyButton.Icon")));
			resources.ApplyResources(this.m_copyButton,"m_copyButton");
			this.m_copyButton.Activate+=OnCopyButton;
			// 
			// m_clearButton
			// 
			this.m_clearButton.BeginGroup=true;
			this.m_clearButton.Icon=((System.Drawing.Icon)(resources.GetObject("m_clearButton.Icon")));
			resources.ApplyResources(this.m_clearButton,"m_clearButton");
			this.m_clearButton.Activate+=OnClearButton;
			// 
			// m_wordWrapButton
			// 
			this.m_wordWrapButton.BeginGroup=true;
			this.m_wordWrapButton.Icon=((System.Drawing.Icon)(resources.GetObject("m_wordWrapButton.Icon")));
			resources.ApplyResources(this.m_wordWrapButton,"m_wordWrapButton");
			this.m_wordWrapButton.Activate+=OnWordWrapButton;
			// 
			// m_textBox
			// 
			this.m_textBox.AccessibleDescription=null;
			this.m_textBox.AccessibleName=null;
			resources.ApplyResources(this.m_textBox,"m_textBox");
			this.m_textBox.BackColor=System.Drawing.SystemColors.Window;
			this.m_textBox.BackgroundImage=null;
			this.m_textBox.BorderStyle=System.Windows.Forms.BorderStyle.None;
			this.m_textBox.Font=null;
			this.m_textBox.HideSelection=false;
			this.m_textBox.Name="m_textBox";
			this.m_textBox.ReadOnly=true;
			// 
			// TraceControl
			// 
			this.AccessibleDescription=null;
			this.AccessibleName=null;
			resources.ApplyResources(this,"$this");
			this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage=null;
			this.Controls.Add(this.m_textBox);
			this.Controls.Add(this.m_toolBar);
			this.Font=null;
			this.Name="TraceControl";
			this.ResumeLayout(false);
		}
		#endregion Control Designer
	}
}
