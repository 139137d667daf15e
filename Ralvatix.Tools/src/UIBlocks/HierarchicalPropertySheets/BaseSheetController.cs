using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets
{
    /// <summary>
    /// A controller of hierarchical properties.
    /// </summary>
    public abstract class BaseSheetController : ISheetController, INotifySheetChanged, IDisposable, IWizardPage
    {
        /// <summary>
        /// A separator of sheet nodes.
        /// </summary>
        public const string SheetSeparator = "\\";

        private ISheet m_CurrentSheet;

        private bool m_IsReadOnly;

        /// <summary>
        /// A description of the sheet object.
        /// </summary>
        protected string m_Description = Strings.SheetObjectDescription;

        /// <summary>
        /// The read-only flag is fixed at construction; the class offers no way to change it
        /// afterwards.
        /// </summary>
        protected BaseSheetController(bool isReadOnly)
        {
            m_IsReadOnly = isReadOnly;
        }
        /// <summary>
        /// An object to verification.
        /// </summary>
        public abstract ISheetObject SheetObject { get; }

        /// <summary>
        /// A connected control of the editor.
        /// </summary>
        protected abstract Control SheetObjectControl { get; }
        /// <summary>
        /// An event of creation set of hierarchical properties.
        /// </summary>
        /// <returns>Root of hierarchical properties.</returns>
        public abstract ISheet CreateParentSheet();

        #region INotifySheetChanged implementation

        /// <summary>
        /// Notificator of changes.
        /// </summary>
        public event EventHandler SheetChanged;

        /// <summary>
        /// A method of notifies of changes of property sheets.
        /// </summary>
        protected virtual void NotifySheetChanged()
        {
            // The handler is copied to a local first, so a handler removed during the call cannot
            // null it between the check and the invoke.
            EventHandler handler = SheetChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);

            // Every sheet change also marks the hosting wizard page dirty.
            NotifyWizardDirty();
        }
        #endregion

        #region ISheetController Members

        /// <summary>
        /// An indicator of read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_IsReadOnly; }
        }

        /// <summary>
        /// A current root of hierarchical properties.
        /// </summary>
        public ISheet CurrentSheet
        {
            // The root sheet is created lazily on first access and reused after that. Dispose
            // clears it, and the next access builds a new one.
            get { return m_CurrentSheet ?? (m_CurrentSheet = CreateParentSheet()); }
        }

        /// <summary>
        /// A default description for <see cref="DesignerVerb"/>.
        /// </summary>
        public virtual string Description
        {
            get
            {
                return m_Description;
            }

            set
            {
                // Null restores the default description, so the getter never returns null through
                // this setter.
                m_Description = value ?? Strings.SheetObjectDescription;
            }
        }

        /// <summary>
        /// An icon for <see cref="DesignerVerb"/>.
        /// </summary>
        public virtual Icon Icon
        {
            get
            {
                return LR.GetIcon("Empty.ico");
            }
        }

        /// <summary>
        /// A journal of logging.
        /// </summary>
        public virtual TraceSource TraceSource
        {
            get
            {
                return m_TraceSource;
            }
            set
            {
                // Null falls back to the system log, so tracing always has a target.
                m_TraceSource = value ?? Log.System;
            }
        }

        /// <summary>
        /// A policy of recording actions for the undo/redo.
        /// </summary>
        public virtual UndoPolicy UndoPolicy
        {
            get
            {
                return m_UndoPolicy;
            }
            set
            {
                // Null means undo recording is disabled.
                m_UndoPolicy = value ?? UndoPolicy.Disabled;
            }
        }

        private TraceSource m_TraceSource = Log.System;
        private UndoPolicy m_UndoPolicy = UndoPolicy.Disabled;
        /// <summary>
        /// A method of definition a correctness of data.
        /// </summary>
        /// <remarks>Not recommended to user is interface of the user.</remarks>
        public virtual bool Validate(ISheet sheet, bool isShowErrors)
        {
            List<String> errorList = new List<string>();
            bool result = true;

            // Every nested sheet is validated, even after one has failed, so that all errors can
            // be reported together.
            foreach (ISheet curSheet in GetNestedSheets(new List<ISheet> { sheet }))
            {
                string error;
                // The &= operator does not short-circuit, so each sheet is still called once a
                // failure is seen.
                result &= curSheet.Validate(out error);

                if (!String.IsNullOrEmpty(error))
                    errorList.Add(error);
            }

            // Validation failure depends only on the result flag. A sheet can report an error text
            // and still return true, and that text is then never shown.
            if (result == false)
            {
                if (isShowErrors)
                    ShowMessage(errorList, Strings.CheckDataCorrectness);

                return false;
            }

            return true;
        }

        /// <summary>
        /// A method of committed changes of property sheets.
        /// </summary>
        public virtual bool ApplyChanges(ISheet sheet, bool isShowErrors)
        {
            // Failures from every sheet are collected into one compound exception and logged
            // together.
            CompoundException ex = new CompoundException(Strings.ErrorsApplyChanges);
            bool result = true;
            try
            {
                foreach (ISheet curSheet in GetNestedSheets(new List<ISheet> { sheet }))
                    result &= curSheet.ApplyChanges(ex);
            }
            catch (Exception exc)
            {
                ex.Add(exc);
                result = false;
            }

            if (ex.Count > 0)
                Log.TraceError(TraceSource, ex, SheetObjectControl, isShowErrors);

            return result;
        }

        /// <summary>
        /// Method to show help a page of <see cref="ISheet"/> object.
        /// </summary>
        /// <param name="sheet"><see cref="ISheet"/> object, help for which it is necessary to show.</param>
        public virtual void ShowHelp(ISheet sheet)
        {
            // Without a help file of its own, the sheet's topic is looked up in the default help.
            if (String.IsNullOrEmpty(sheet.HelpFile))
                HelpUtilities.ShowTopic(sheet.SheetControl, sheet.HelpTopic);
            else
                HelpUtilities.ShowTopic(sheet.SheetControl, sheet.HelpFile, sheet.HelpTopic);
        }
        #endregion

        #region IDesigner Members

        /// <summary>
        /// Call back of verification for <see cref="SheetObject"/>.
        /// </summary>
        public virtual bool DoValidateVerb()
        {
            // With no sheet object there is nothing to check, which counts as success.
            if (SheetObject == null)
                return true;

            List<String> errorList = new List<string>();
            string error;
            bool result = SheetObject.Validate(out error);
            if (!String.IsNullOrEmpty(error))
                errorList.Add(error);

            if (result)
                return true;

            ShowMessage(errorList, Strings.CheckObjectCorrectness);

            return false;
        }

        /// <summary>
        /// The event of applying the changes for <see cref="SheetObject"/>.
        /// </summary>
        public virtual bool DoApplyVerb()
        {
            if (SheetObject == null)
                return true;

            CompoundException ex = new CompoundException(Strings.ErrorsApplyChanges);
            bool result = true;
            try
            {
                // A clean object is not applied, and that still counts as success.
                if (SheetObject.IsDirty)
                    result = SheetObject.ApplyChanges(ex);
            }
            catch (Exception exc)
            {
                ex.Add(exc);
                result = false;
            }

            if (ex.Count > 0)
                Log.TraceError(TraceSource, ex, SheetObjectControl, true);

            return result;
        }

        /// <summary>
        /// The event to cancelling the change for <see cref="SheetObject"/>.
        /// </summary>
        public virtual bool DoCancelVerb()
        {
            return true;
        }
        #endregion
        #region ISheetObject

        /// <summary>
        /// Invokes when the parent control enter into onedit mode.
        /// </summary>
        public virtual void BeginEdit()
        {
        }

        /// <summary>
        /// Invokes when the parent control completes edit mode.
        /// </summary>
        /// <remarks>Depending from property <attr>isCommit</attr> calls commit or rollback changes of changed value. </remarks>
        public virtual void EndEdit(bool isCommit)
        {
            if (SheetObject == null)
                return;

            // This decides between keeping and discarding the object's pending changes.
            if (isCommit)
                SheetObject.CommitChanges();
            else
                SheetObject.RollbackChanges();
        }
        #endregion
        #region IDisposable implementation

        /// <summary>
        /// Releasing of resources.
        /// </summary>
        public virtual void Dispose()
        {
            // close editors.
            m_CurrentSheet = null;
        }

        #endregion

        #region ISheetController implementation
        /// <summary>
        /// A wizard page indicator.
        /// </summary>
        [Browsable(false)]
        public event SetDirtyDelegate SetDirtyEvent;

        /// <summary>
        /// The initialazation control for the wizard.
        /// </summary>
        /// <value>Loaded with data editor control.</value>
        public virtual Control Control
        {
            get
            {
                if (m_CurrentSheet == null)
                    m_CurrentSheet = CreateParentSheet();
                return m_CurrentSheet.SheetControl;
            }
        }

        /// <summary>
        /// An event of check when wizard page changed.
        /// </summary>
        public virtual bool Verify(WizardAction action)
        {
            // Leaving the page backwards, skipping it or cancelling never requires valid data.
            if (action == WizardAction.Skip || action == WizardAction.Back || action == WizardAction.Cancel)
                return true;
            // This validates the cached root without creating it. If Control was never read, the
            // root here may be null.
            bool returnVal = Validate(m_CurrentSheet, true);
            if (returnVal == false)
                return false;
            // Any action other than Next or Ok fails even when the data is valid.
            if (action != WizardAction.Next && action != WizardAction.Ok)
                return false;
            return true;
        }

        #endregion
        /// <summary>
        /// Notifies the wizard that data on page was changed.
        /// </summary>
        protected virtual void NotifyWizardDirty()
        {
            SetDirtyDelegate tmpHandler = SetDirtyEvent;
            if (tmpHandler != null)
                tmpHandler();
        }

        /// <summary>
        /// A method to invoke the data correctness and recording of parameters.
        /// </summary>
        /// <param name="sheet">Root for test.</param>
        /// <param name="isShowErrors"><see langword="true"/> When CheckSheet shows a list of errors.</param>
        /// <returns>Returns <see langword="true"/> if data are correct and records was good or <see langword="false"/> in other case.></returns>
        protected virtual bool CheckSheet(ISheet sheet, bool isShowErrors)
        {
            // Changes are applied only after validation succeeds; && skips applying on failure.
            return Validate(sheet, isShowErrors) && ApplyChanges(sheet, isShowErrors);
        }

        /// <summary>
        /// Checks and commited changes from control to an editing object.
        /// </summary>
        /// <param name="control">Parent control to test.</param>
        /// <returns><see langword="true"/> if validation and changes have been performed successfully, <see langword="false"/> in other case.</returns>
        protected virtual bool CheckSheet(Control control)
        {
            ISheet sheet = control as ISheet;
            // A control that is not a sheet has nothing to check and passes.
            return sheet == null ? true : Validate(sheet, true) && ApplyChanges(sheet, true);
        }

        /// <summary>
        /// A method to traversal of a tree of root of property.
        /// </summary>
        /// <param name="sheets">Parent chield to iteration.</param>
        protected virtual IEnumerable<ISheet> GetNestedSheets(IList<ISheet> sheets)
        {
            // A null list is treated as empty, so the traversal yields nothing.
            CompositeNextIterator<ISheet> _iterator = new CompositeNextIterator<ISheet>(sheets ?? new List<ISheet>());
            while (_iterator.HasNext())
            {
                yield return _iterator.NextOrDefault();
            }
        }

        /// <summary>
        /// A method to show errors and warnings.
        /// </summary>
        /// <param name="messages">Collection error and warning messages.</param>
        /// <param name="caption">Return value is description.</param>
        protected virtual void ShowMessage(List<string> messages, string caption)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(caption);
            // The tab sits only before the first message. Later messages start without an indent.
            sb.Append("\t");
            foreach (var message in messages)
            {
                sb.AppendLine(message);
            }
            // The message box is owned by the editor control, so it stays above it.
            MessageBox.Show(SheetObjectControl, sb.ToString(), HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
        }
    }
}
