/*
 * Hosts a single property sheet control in a modal form with OK, Cancel and Help buttons.
 * SetControl installs the sheet, which must implement IPropertySheet. OK closes the form only once
 * the sheet validates, and FormClosing then applies pending changes inside one undo transaction
 * sequence. Undo is disabled on Load and re-enabled when the form closes, unless the save prompt
 * cancels the close. Verbose defaults to false here, so changes are applied without a prompt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public class PropertySheetSimpleDialog : Form
	{
		public UndoPolicy m_undoPolicy;
		private Control m_propertySheet;
		private IContainer components;
		private Button m_btnHelp;
		private Button m_btnCancel;
		private Button m_btnOk;
		private Label label1;
		private Panel m_panel;
        public string     m_undoMessage = String.Empty;
        public PropertySheetSimpleDialog(bool isReadOnly)
		{
			InitializeComponent();
			
			m_btnOk.Enabled = !isReadOnly;
            Verbose = false;
		}
  
		/// <summary>
		/// Must be called before the form is used, because every handler reads the sheet through
		/// Sheet; the help button is shown or hidden once, here.
		/// </summary>
		public void SetControl( Control propertySheet )
		{
			if ( !(propertySheet is IPropertySheet) )
			{
				throw new ArgumentException( "propertySheet" );
			}

			m_propertySheet = propertySheet;
			m_propertySheet.Dock = DockStyle.Fill;

			m_panel.Controls.Add( propertySheet );

			// Enable help availability
			m_btnHelp.Visible = Sheet.IsHelpAvailable;
		}

		public UndoPolicy UndoPolicy
		{
			get
			{
				return m_undoPolicy;
			}
			set
			{
				m_undoPolicy = value;
			}
		}

		public string UndoMessage
		{
			get
			{
                return m_undoMessage;
			}
			set
			{
				// Null is refused; the value names the undo transaction sequence begun on an OK
				// close.
				Constraints.CheckNotNull(value, "UndoMessage");
                m_undoMessage = value;
			}
		}

		/// <summary>
		/// The cast cannot fail for a control that SetControl accepted; the value is null until
		/// SetControl runs.
		/// </summary>
		protected IPropertySheet Sheet
		{
			get
			{
				return (IPropertySheet)m_propertySheet;
			}
		}

		private void OnButtonHelp_Click(object sender, EventArgs e )
		{
			if ( Sheet.IsHelpAvailable )
			{
				Sheet.ShowHelp();
			}
		}
      
		private void OnButtonOk_Click(object sender, EventArgs e )
		{
			string msg;
			// On failure, one box shows the heading and the sheet's message indented by a tab, and
			// the form stays open.
			if (!Sheet.Validate(out msg))
			{
                StringBuilder messages = new StringBuilder();
                messages.AppendLine( Strings.CheckDataCorrectness );
                messages.Append("\t");
                messages.AppendLine( msg );

                MessageBox.Show( messages.ToString(), HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                                 UIUtilities.CreateMessageBoxOptions(sender) );
			}
			else
			{
				// The form closes, and its closing applies the sheet, only once the sheet is valid:
				// the button sets no DialogResult itself, as Mono raises FormClosing as soon as it is
				// set, before this check.
				DialogResult = DialogResult.OK;
			}
		}

		private void OnPropertySheetSimpleDialog_Load(object sender, EventArgs e )
		{
            // Using a sheet logs inverse for undo the modifications but 
            // they must not be available as collective undos
            if (m_undoPolicy != null)
            {
                m_undoPolicy.DisableUndo();
            }
		}

		private void OnPropertySheetSimpleDialog_FormClosing(object sender, FormClosingEventArgs e )
		{
			// Only an OK close with pending changes applies them. Every other close re-enables
			// undo.
			if( Sheet.IsDirty && DialogResult == DialogResult.OK )
			{
                // With Verbose off the prompt is skipped and the changes are applied as if Yes had
                // been chosen.
                DialogResult result = Verbose ?
                    MessageBox.Show(Strings.SaveConfiguration, Strings.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                                    UIUtilities.CreateMessageBoxOptions(this)) :
                    DialogResult.Yes;


				try
				{
                    if (result == DialogResult.Yes)
                    {
                        object undoTransaction = null;
                        if (m_undoPolicy != null)
                        {
                            // Undo is re-enabled before the transaction begins so that the changes
                            // made by ApplyChanges are recorded; when CanUndo is false no
                            // transaction begins, and null is passed to commit or rollback.
                            m_undoPolicy.EnableUndo();
                        }

                        // Begin a undo transaction sequence if needed
                        if (UndoPolicy != null)
                        {
                            if (UndoPolicy.CanUndo())
                            {
                                undoTransaction = UndoPolicy.BeginTransactionSequence(m_undoMessage);
                            }
                        }

                        // Try to apply changes
                        try
                        {
                            Sheet.ApplyChanges();
                        }
                        catch (Exception ex)
                        {
                            // Rolls back whatever the sheet recorded before it failed, logs the
                            // error and resets DialogResult to None.
                            if (UndoPolicy != null)
                            {
                                UndoPolicy.RollbackTransactionSequence(undoTransaction);
                            }

                            Log.TraceWarning(Log.System, ex, this);
                            DialogResult = DialogResult.None;
                            return;

                        }

                        // Commit undo session
                        if (UndoPolicy != null)
                        {
                            UndoPolicy.CommitTransactionSequence(undoTransaction);
                        }
                    }
                    else if (result == DialogResult.No)
                    {
                        if (m_undoPolicy != null)
                        {
                            m_undoPolicy.EnableUndo();
                        }
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        // Keeps the form open with undo still disabled, as it was on Load.
                        e.Cancel = true;
                    }
				}
				catch ( Exception exception )
				{
                    Log.TraceWarning(Log.System, exception, (IWin32Window)null);
				}
			}
			else
			{
				if (m_undoPolicy != null)
				{
					m_undoPolicy.EnableUndo();
				}
			}
		}

		private void OnButtonCancel_Click(object sender, EventArgs e )
		{
			// Clears the sheet's dirty state; the Cancel close then reaches the branch that only
			// re-enables undo.
			Sheet.IsDirty = false;
		}

		public Boolean Verbose
		{
            get; set;
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( PropertySheetSimpleDialog ) );
			m_btnHelp = new Button();
			m_btnCancel = new Button();
			m_btnOk = new Button();
			label1 = new Label();
			m_panel = new Panel();
			SuspendLayout();

			// m_btnHelp
			resources.ApplyResources( m_btnHelp, "m_btnHelp" );
			m_btnHelp.CausesValidation = false;
			m_btnHelp.Name = "m_btnHelp";
			m_btnHelp.UseVisualStyleBackColor = true;
			m_btnHelp.Click += OnButtonHelp_Click;

			// m_btnCancel
			resources.ApplyResources( m_btnCancel, "m_btnCancel" );
			m_btnCancel.CausesValidation = false;
			m_btnCancel.DialogResult = DialogResult.Cancel;
			m_btnCancel.Name = "m_btnCancel";
			m_btnCancel.UseVisualStyleBackColor = true;
			m_btnCancel.Click += OnButtonCancel_Click;

			// m_btnOk
			resources.ApplyResources( m_btnOk, "m_btnOk" );
			m_btnOk.Name = "m_btnOk";
			m_btnOk.UseVisualStyleBackColor = true;
			m_btnOk.Click += OnButtonOk_Click;

			// label1
			resources.ApplyResources( label1, "label1" );
			label1.BorderStyle = BorderStyle.Fixed3D;
			label1.Name = "label1";

			// m_panel
			resources.ApplyResources( m_panel, "m_panel" );
			m_panel.Name = "m_panel";

			// PropertySheetSimpleDialog
			AcceptButton = m_btnOk;
			resources.ApplyResources( this, "$this" );
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = m_btnCancel;
			Controls.Add( m_panel );
			Controls.Add( m_btnHelp );
			Controls.Add( m_btnCancel );
			Controls.Add( m_btnOk );
			Controls.Add( label1 );
			MinimizeBox = false;
			Name = "PropertySheetSimpleDialog";
			Load += OnPropertySheetSimpleDialog_Load;
			FormClosing += OnPropertySheetSimpleDialog_FormClosing;
			ResumeLayout( false );
		}
	}
}
