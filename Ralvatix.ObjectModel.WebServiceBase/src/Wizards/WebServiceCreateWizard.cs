/*
 * Wizard dialog whose pages, title and permission to open all come from an
 * IWebServiceCreateWizardController. Before the wizard is shown, the controller is asked whether
 * work is allowed; if not, its message is displayed and the wizard is not opened. Activate shows
 * the wizard and stores the dialog outcome for Result.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Resources;

namespace Ralvatix.ObjectModel.WebServiceBase.Wizards
{
    public class WebServiceCreateWizard : WizardBase
    {
        #region поля

        private IWebServiceCreateWizardController m_Controller;
        /// <summary>
        /// Stays Cancel until Activate has returned, so Result reads Cancel if the wizard was never
        /// shown.
        /// </summary>
        private DialogResult m_WizardResult = DialogResult.Cancel;

        #endregion

        #region конструктор

        public WebServiceCreateWizard(IWebServiceCreateWizardController controller, string description)
            : base(description)
        {
            Constraints.CheckNotNull(controller, "controller");
            m_Controller = controller;
        }

        #endregion

        #region свойства

        public DialogResult Result
        {
            get { return m_WizardResult; }
        }

        protected override bool ShowMaximizeButton
        {
            get { return true; }
        }
        #endregion


        #region методы работы с диалогом

        protected override bool OnBeforeShow()
        {
            string msg;
            // On refusal, the controller's message is shown in a message box owned by FormOwner,
            // and false is returned to the base class.
            if (m_Controller.IsAllowWork(out msg))
            {
                return true;
            }
            else
            {
                MessageBox.Show(this.FormOwner, msg, Strings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this.FormOwner));
                return false;
            }
        }

        protected override string Init()
        {
            string dlgTitle;
            // The controller supplies both the pages, keyed by string, and the dialog title that
            // Init returns.
            Dictionary<string, PageInfo> pages = m_Controller.GetWizardPageDescriptors(out dlgTitle);
            AddPages(pages);
            return dlgTitle;
        }

        #endregion

        #region публичные методы
        public void Activate()
        {
            m_WizardResult = Show();
        }

        #endregion

        /// <summary>
        /// Exposes the protected ResetDirty to this assembly as well as to derived classes.
        /// </summary>
        protected internal void ResetDirtyState()
        {
            ResetDirty();
        }

    }
}
