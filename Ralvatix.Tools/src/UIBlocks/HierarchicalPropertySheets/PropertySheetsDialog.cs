/*
 * Hosts a PropertySheetContainerControl in a modal form, so several sheets are edited together and
 * applied with one OK. OK validates every sheet and keeps the form open on failure. FormClosing
 * then applies the dirty sheets inside one undo transaction sequence, after an optional save
 * prompt. Undo is disabled on Load and re-enabled when the form closes unless that prompt cancels
 * the close, and the help button follows the sheet selected in the container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
	public class PropertySheetsDialog : Form
    {
        public UndoPolicy               m_undoPolicy;
        public string                   m_undoMessage = String.Empty;
        private IContainer                      components;
        private PropertySheetContainerControl   m_propertySheetContainerControl;
        private Label                           m_bottomLineLabel;
        private Button                          m_cancelButton;
        private Button                          m_OKButton;
        private Button                          m_helpButton;

        public PropertySheetsDialog() : this(false)
		{
		}

		public PropertySheetsDialog(bool isReadOnly)
        {
            InitializeComponent();

            // Unlike the single-sheet dialog, this one asks before applying changes by default.
            Verbose = true;

            // Subscribed after InitializeComponent, which creates the container.
            PropertySheetContainerControl.SelectedSheetChanged += new EventHandler(OnSelectedSheetChanged);

            m_OKButton.Enabled = !isReadOnly;
        }

        public PropertySheetContainerControl PropertySheetContainerControl
        {
            get
            {
                return m_propertySheetContainerControl;
            }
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
				Constraints.CheckNotNull(value, "UndoMessage");
                m_undoMessage = value;
			}
		}

        /// <summary>
        /// Clicking the OK button sets DialogResult.OK; resetting it to None when validation fails
        /// keeps the form open, so FormClosing sees OK only once all sheets are valid.
        /// </summary>
        private void OnOKButton(object sender, EventArgs e)
        {
            List<String> messages = new List<String>();

            if ( !PropertySheetContainerControl.Validate(messages) )
            {
                StringBuilder messagesBuilder = new StringBuilder();
                messagesBuilder.AppendLine(Strings.CheckDataCorrectness);
                // Only the first message follows the tab: with messages "A : x" and "B : y", the
                // box shows the heading, then a tab and "A : x", then "B : y" on its own line.
                messagesBuilder.Append("\t");
                foreach( string message in messages)
                {
                    messagesBuilder.AppendLine(message);
                }

                MessageBox.Show(messagesBuilder.ToString(), HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(sender));

                DialogResult = DialogResult.None;
            }
       }

        private void OnCancelButton(object sender, EventArgs e)
        {
            // Because child GUIs doesn't apply their changes independently and neither the CANCEL button applies the changes,
			// we must restore children GUIs values (those that are valid)
			GlobalConfiguration.ResetChanges();
			// Clears the dirty state of every sheet, so the Cancel close takes the branch that
			// only re-enables undo.
			PropertySheetContainerControl.IsDirty = false;
		}
        private void OnHelpButton(object sender, EventArgs e)
        {
            PropertySheetContainerControl.ShowHelp();
        }

        private void OnSelectedSheetChanged(object sender, EventArgs e)
        {
            // Checked again on each selection change, since only the active sheet decides whether
            // help exists.
            m_helpButton.Visible = PropertySheetContainerControl.IsHelpAvailable();
        }

        private void PropertySheetsDialog_Load(object sender, EventArgs e)
        {
            // Using a sheet logs inverse for undo the modifications but 
            // they must not be available as collective undos
            if ( m_undoPolicy != null )
            {
                m_undoPolicy.DisableUndo();
            }
        }

        private void PropertySheetsDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if ( PropertySheetContainerControl.IsDirty && DialogResult == DialogResult.OK )
            {
                DialogResult result = Verbose ?
                     MessageBox.Show( Strings.SaveConfiguration, Strings.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                                      UIUtilities.CreateMessageBoxOptions( this ) ) :
                    DialogResult.Yes;

                try
                {
                    // With Verbose off the prompt is skipped and Yes is assumed. Undo is
                    // re-enabled before the transaction begins so that the changes ApplyChanges
                    // makes are recorded; if CanUndo is false no transaction begins and null is
                    // passed to commit or rollback.
                    if (result == DialogResult.Yes)
                    {
                        object undoTransaction = null;

                        // Begin a undo transaction sequence if needed
                        if (m_undoPolicy != null)
                        {
                            m_undoPolicy.EnableUndo();
                        }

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
                            PropertySheetContainerControl.ApplyChanges();
                        }
                        catch (Exception ex)
                        {
                            // An exception from any sheet rolls back what the earlier sheets
                            // recorded; it is then logged and DialogResult is reset to None.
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
                    else if (result == DialogResult.Cancel)
                    {
                        // Cancel keeps the form open with undo still disabled; No falls through to
                        // the next branch, which only re-enables undo.
                        e.Cancel = true;
                    }
                    else if (m_undoPolicy != null)
                    {
                        m_undoPolicy.EnableUndo();
                    }
                }
                catch (Exception exception)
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

        public Boolean Verbose
        {
            get; set;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting IsDirty to false on the container here reaches no sheet, because none has been
        /// added yet.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PropertySheetsDialog));
            m_bottomLineLabel = new Label();
            m_cancelButton = new Button();
            m_OKButton = new Button();
            m_helpButton = new Button();
            m_propertySheetContainerControl = new PropertySheetContainerControl();
            SuspendLayout();

            // m_bottomLineLabel
            resources.ApplyResources(m_bottomLineLabel, "m_bottomLineLabel");
            m_bottomLineLabel.BorderStyle = BorderStyle.Fixed3D;
            m_bottomLineLabel.Name = "m_bottomLineLabel";

            // m_cancelButton
            resources.ApplyResources(m_cancelButton, "m_cancelButton");
            m_cancelButton.CausesValidation = false;
            m_cancelButton.DialogResult = DialogResult.Cancel;
            m_cancelButton.Name = "m_cancelButton";
            m_cancelButton.UseVisualStyleBackColor = true;
            m_cancelButton.Click += OnCancelButton;

            // m_OKButton
            resources.ApplyResources(m_OKButton, "m_OKButton");
            m_OKButton.DialogResult = DialogResult.OK;
            m_OKButton.Name = "m_OKButton";
            m_OKButton.UseVisualStyleBackColor = true;
            m_OKButton.Click += OnOKButton;

            // m_helpButton
            resources.ApplyResources(m_helpButton, "m_helpButton");
            m_helpButton.CausesValidation = false;
            m_helpButton.Name = "m_helpButton";
            m_helpButton.UseVisualStyleBackColor = true;
            m_helpButton.Click += OnHelpButton;

            // m_propertySheetContainerControl
            resources.ApplyResources(m_propertySheetContainerControl, "m_propertySheetContainerControl");
            m_propertySheetContainerControl.IsDirty = false;
            m_propertySheetContainerControl.Name = "m_propertySheetContainerControl";

            // PropertySheetsDialog
            AcceptButton = m_OKButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_cancelButton;
            Controls.Add(m_helpButton);
            Controls.Add(m_OKButton);
            Controls.Add(m_cancelButton);
            Controls.Add(m_bottomLineLabel);
            Controls.Add(m_propertySheetContainerControl);
            DoubleBuffered = true;
            MinimizeBox = false;
            Name = "PropertySheetsDialog";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            FormClosing += PropertySheetsDialog_FormClosing;
            Load += PropertySheetsDialog_Load;
            ResumeLayout(false);
        }
    }
}
