using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Collections.Generic;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServiceBase.Editors;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.WebServices.Resources;

namespace Ralvatix.ObjectModel.WebServices.Editors
{
    /// <summary>
    /// Controller of the web behaviors editor.
    /// </summary>
    public class WebBehaviorsEditorController : WebBehaviorsSheetController, IEditorController, INotifyEditorChanged
    {
        #region Fields

        /// <summary>
        /// The dialog where the behaviors collection is edited.
        /// </summary>
        private ObjectSheetSimpleDialog m_Dialog = null;

        /// <summary>
        /// Set by any sheet change and cleared when changes are discarded or an edit starts; it drives the discard
        /// prompt in DoCancelVerb.
        /// </summary>
        private bool m_IsDirty = false;

        /// <summary>
        /// An empty message means Edit runs without an undo transaction sequence.
        /// </summary>
        private string m_UndoMessage = string.Empty;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor of the controller of the web behaviors editor.
        /// </summary>
        /// <param name="behaviors">The behaviors to edit.</param>
        /// <param name="isReadOnly">true to create a read-only editor</param>
        public WebBehaviorsEditorController(BehaviorDescriptorCollection behaviors, bool isReadOnly)
            : base(behaviors, isReadOnly)
        {
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The message used to describe the undo action.
        /// </summary>
        public string UndoMessage
        {
            get
            {
                return m_UndoMessage;
            }
            set
            {
                m_UndoMessage = value;
            }
        }

        #endregion // Properties

        #region Public Methods and Events

        #region IEditorController Members

        public object EditingObject
        {
            // The object being edited is the behaviors collection handed to the constructor.
            get { return m_Behaviors; }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public IList<ISheetController> ParentSheetControllers
        {
            get
            {
                // This controller is the only parent sheet controller; a new list is returned on
                // each read.
                List<ISheetController> parents =
                    new List<ISheetController>() { this };
                return parents;
            }
        }

        /// <summary>
        /// Returns false only when the user refuses to discard unsaved changes, which keeps the
        /// dialog open.
        /// </summary>
        public override bool DoCancelVerb()
        {
            //if dirty, need to prompt user to discard changes
            bool bRetval = true;
            if (this.m_IsDirty)
            {
                // The dialog is the message box owner, so the prompt stays modal over the editor.
                DialogResult dRes = MessageBox.Show(m_Dialog, Ralvatix.ObjectModel.WebServiceBase.Resources.Strings.ConfirmationClose,
                    Ralvatix.ObjectModel.WebServiceBase.Resources.Strings.Attention, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
                    UIUtilities.CreateMessageBoxOptions(m_Dialog));
                try
                {
                    if (dRes == DialogResult.No)
                        bRetval = false;
                    else
                    {
                        // Changes are reverted first and the flag is cleared only after that
                        // succeeds; if reverting throws, the warning is logged and the method
                        // still returns true.
                        base.DoCancelVerb();
                        this.m_IsDirty = false;
                    }
                }
                catch (Exception modelEx)
                {
                    Log.TraceWarning(TraceSource, modelEx, m_Dialog);
                }
            }
            return bRetval;
        }

        #endregion

        #region INotifySheetChanged Members

        public bool BeforeSelectSheet(bool isSelecting, ISheet sheet, ISheetController controller)
        {
            // Entering a sheet is always allowed; leaving one requires that sheet to validate.
            return isSelecting || controller.Validate(sheet, true);
        }

        public void AfterSelectSheet(bool isSelected, ISheet sheet, ISheetController controller)
        {
            // m_Dialog is set only while the dialog is shown, so selection events outside Edit are
            // ignored.
            if (m_Dialog != null)
            {
                m_Dialog.SetEnableHelpAction(sheet.IsHelpAvailable);
            }
        }

        protected override void NotifySheetChanged()
        {
            // Marked dirty before the base notification so the cancel prompt sees the change.
            this.m_IsDirty = true;
            base.NotifySheetChanged();
            if (m_Dialog != null)
            {
                //We enable apply button, not OK button, because OK will close the dialog with
                //semantic of take all changes and close the editor, and Apply will commit
                //changes but leave the editor open (and in edit state)
                m_Dialog.SetEnableApplyAction(!m_Behaviors.IsReadOnly);
            }
        }

        #endregion

        #region INotifyEditorChanged Members

        /// <summary>
        /// An event notified when editor is terminated
        /// </summary>
        public event EditorChangedEventHandler EditorChanged;

        /// <summary>
        /// Notifies the associated event
        /// </summary>
        /// <param name="bCommit">true if changes are committed</param>
        private void NotifyEditorChanged(bool bCommit)
        {
            // Copying the delegate first avoids a race if a handler unsubscribes between the null
            // check and the call.
            EditorChangedEventHandler editorHandler = EditorChanged;
            if (editorHandler != null)
            {
                EditorChangedEventArgs evArgs = new EditorChangedEventArgs(bCommit);
                editorHandler(this, evArgs);
            }
        }

        #endregion

        #region IObjectSheetsDialogController Members

        public bool Edit(IWin32Window owner)
        {
            DialogResult retval = DialogResult.Cancel;
            // Remembered so a cancelled edit can clear only the dirty state this edit introduced.
            bool previousIsDirty = m_Behaviors.IsDirty;
            object sequenceToken = null;
            if (!string.IsNullOrEmpty(UndoMessage))
            {
                // Start the transaction sequence
                sequenceToken = UndoPolicy.BeginTransactionSequence(UndoMessage);
            }

            // Prepare for edit
            m_IsDirty = false;
            BeginEdit();

            bool endwithcommit;
            try
            {
                // Edit the collection of behaviors
                using (ObjectSheetSimpleDialog propertySheetDlg = new ObjectSheetSimpleDialog(m_Behaviors, this))
                {
                    // No accept button, so pressing Enter in a sheet does not close the dialog
                    // with OK.
                    propertySheetDlg.AcceptButton = null;
                    propertySheetDlg.Initialize();
                    // Apply starts disabled and is enabled by the first sheet change.
                    propertySheetDlg.SetEnableApplyAction(false);
                    propertySheetDlg.SetEnableHelpAction(
                      propertySheetDlg.ActiveSheet != null &&
                      propertySheetDlg.ActiveSheet.IsHelpAvailable);
                    // The dialog reference is published for the sheet callbacks and cleared after
                    // it closes.
                    m_Dialog = propertySheetDlg;
                    // With no owner, the shell main frame owns the dialog.
                    retval = propertySheetDlg.ShowDialog(owner ?? Shell.Instance.MainFrame);
                    m_Dialog = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure counts as a cancel, so the edit is rolled back below rather than
                // committed.
                retval = DialogResult.Cancel;
                m_IsDirty = false;
                m_Dialog = null;
                Log.TraceError(TraceSource, ex, owner ?? Shell.Instance.MainFrame);
            }

            // Only an OK result commits; Cancel, close and errors all roll back.
            endwithcommit = retval == DialogResult.OK;

            // Finish the edit (commit if applicable)
            EndEdit(endwithcommit);
            if (endwithcommit)
            {
                if (sequenceToken != null)
                    // commit the transaction sequence token
                    UndoPolicy.CommitTransactionSequence(sequenceToken);
            }
            else
            {
                if (sequenceToken != null)
                    // rollback the transaction sequence token
                    UndoPolicy.RollbackTransactionSequence(sequenceToken);

                // A clean collection is set back to clean after rollback; one already dirty before
                // the edit stays dirty.
                if (!previousIsDirty && m_Behaviors.IsDirty)
                    // Clean up the dirty flag in the collection
                    m_Behaviors.IsDirty = false;
            }
            // Subscribers are told the result after the undo sequence has been committed or rolled
            // back.
            NotifyEditorChanged(endwithcommit);
            return endwithcommit;
        }

        #endregion

        #endregion
    }
}
