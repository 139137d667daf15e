/*
 * Wraps a group box holding an editable path box, a read-only absolute-path box, a caption label
 * and a select button, and exposes both the controls themselves and their texts as properties.
 * Nothing here reacts to the button or links the two paths; callers attach handlers and fill both
 * fields.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	public partial class FileSelectControl : UserControl
	{
		public FileSelectControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public Button FileSelect
		{
			get
			{
				return m_fileSelect;
			}
		}

		public TextBox FileNameTextBox
		{
			get
			{
				return m_tbFilePath;
			}
		}

		public TextBox FileNameAbsoluteTextBox
		{
			get
			{
				return m_tbAbsolutePath;
			}
		}

		public string LabelAbsOrRelPathTo
		{
			get
			{
				return labelAbsOrRelPathTo.Text;
			}

			set
			{
				labelAbsOrRelPathTo.Text = value;
			}
		}

		public string FileName
		{
			get
			{
				return m_tbFilePath.Text;
			}

			set
			{
				m_tbFilePath.Text = value;
			}
		}

		/// <summary>
		/// The box is read-only to the user only; this setter still replaces its text.
		/// </summary>
		public string FileNameAbsolute
		{
			get
			{
				return m_tbAbsolutePath.Text;
			}

			set
			{
				m_tbAbsolutePath.Text = value;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion
	}
}
