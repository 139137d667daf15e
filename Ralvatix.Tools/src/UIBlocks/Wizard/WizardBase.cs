using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.UIManager;

namespace Ralvatix.Tools.UIBlocks.Wizard
{
    /// <summary>
    /// Мастер: набор страниц, описанных <see cref="PageInfo"/>, которые показывает
    /// <see cref="WizardBaseForm"/>, начиная со страницы, которую возвращает <see cref="Init"/>.
    /// </summary>
    public abstract class WizardBase : IDisposable
    {
        #region Delegates

        public delegate IWizardPage CreatePageDelegate();

        public delegate string NextPageDelegate(IWizardPage page);

        public delegate ButtonsState ButtonsStateDelegate(IWizardPage page);

        public delegate void ApplyChangesDelegate(IWizardPage page, WizardAction action);

        public delegate void ShowHelpDelegate(IWizardPage page);

        #endregion Delegates

        #region Nested types

        /// <summary>
        /// State of a wizard button; the second names are the same states under the names some
        /// pages use.
        /// </summary>
        public enum ButtonStateEnum
        {
            Enable,
            Disable,
            Unvisible,
            Unchanged,
            Enabled = Enable,
            Disabled = Disable,
            Invisible = Unvisible,
            Hide = Unvisible,
        }

        /// <summary>
        /// State and action of the Back, Next, OK and Cancel buttons.
        /// </summary>
        public class ButtonsState
        {
            public ButtonsState(ButtonStateEnum backButton, ButtonStateEnum nextButton, ButtonStateEnum okButton, ButtonStateEnum cancelButton)
            {
                BackButton = new KeyValuePair<ButtonStateEnum, WizardAction>(backButton, WizardAction.Back);
                NextButton = new KeyValuePair<ButtonStateEnum, WizardAction>(nextButton, WizardAction.Next);
                OkButton = new KeyValuePair<ButtonStateEnum, WizardAction>(okButton, WizardAction.Ok);
                CancelButton = new KeyValuePair<ButtonStateEnum, WizardAction>(cancelButton, WizardAction.Cancel);
            }

            /// <summary>
            /// The buttons from left to right: Back, Next, OK, Cancel; missing ones are hidden. A later entry
            /// for the same action sets that action's button (pages list a default first): the earlier one is hidden.
            /// </summary>
            public ButtonsState(IList<KeyValuePair<ButtonStateEnum, WizardAction>> buttons)
            {
                var hidden = new KeyValuePair<ButtonStateEnum, WizardAction>(ButtonStateEnum.Unvisible, WizardAction.Cancel);
                Func<int, KeyValuePair<ButtonStateEnum, WizardAction>> slot = index =>
                    index < buttons.Count && !buttons.Skip(index + 1).Any(button => button.Value == buttons[index].Value) ? buttons[index] : hidden;
                BackButton = slot(0);
                NextButton = slot(1);
                OkButton = slot(2);
                CancelButton = slot(3);
            }

            public KeyValuePair<ButtonStateEnum, WizardAction> BackButton { get; private set; }

            public KeyValuePair<ButtonStateEnum, WizardAction> NextButton { get; private set; }

            public KeyValuePair<ButtonStateEnum, WizardAction> OkButton { get; private set; }

            public KeyValuePair<ButtonStateEnum, WizardAction> CancelButton { get; private set; }
        }

        /// <summary>
        /// Описание страницы мастера: как ее создать, куда перейти, какие кнопки доступны.
        /// </summary>
        public class PageInfo
        {
            private readonly CreatePageDelegate m_create;
            private readonly NextPageDelegate m_nextPage;
            private readonly ButtonsStateDelegate m_buttonsState;
            private readonly ApplyChangesDelegate m_applyChanges;
            private readonly ShowHelpDelegate m_showHelp;
            private readonly ToolStripPageDelegate m_toolBar;

            public PageInfo(string id, CreatePageDelegate create, NextPageDelegate nextPage, ButtonsStateDelegate buttonsState, ApplyChangesDelegate applyChanges)
                : this(id, create, nextPage, buttonsState, applyChanges, null, null)
            {
            }

            public PageInfo(string id, CreatePageDelegate create, NextPageDelegate nextPage, ButtonsStateDelegate buttonsState, ApplyChangesDelegate applyChanges,
                ShowHelpDelegate showHelp)
                : this(id, create, nextPage, buttonsState, applyChanges, showHelp, null)
            {
            }

            public PageInfo(string id, CreatePageDelegate create, NextPageDelegate nextPage, ButtonsStateDelegate buttonsState, ApplyChangesDelegate applyChanges,
                ShowHelpDelegate showHelp, ToolStripPageDelegate toolBar)
            {
                ID = id;
                m_create = create;
                m_nextPage = nextPage;
                m_buttonsState = buttonsState;
                m_applyChanges = applyChanges;
                m_showHelp = showHelp;
                m_toolBar = toolBar;
            }

            public string ID { get; private set; }

            public bool IsShowHelp
            {
                get { return m_showHelp != null; }
            }

            public bool IsShowToolBar
            {
                get { return m_toolBar != null; }
            }

            public IWizardPage Create()
            {
                return m_create();
            }

            public string GetNextPage(IWizardPage page)
            {
                return m_nextPage(page);
            }

            public ButtonsState GetButtonsState(IWizardPage page)
            {
                return m_buttonsState(page);
            }

            public void ApplyChanges(IWizardPage page, WizardAction action)
            {
                if (m_applyChanges != null)
                    m_applyChanges(page, action);
            }

            public void ShowHep(IWizardPage page)
            {
                if (m_showHelp != null)
                    m_showHelp(page);
            }

            public void DoToolBarAction(IWizardPage page, IToolStripUIManager manager, ToolStripWizardAction action)
            {
                if (m_toolBar != null)
                    m_toolBar(page, manager, action);
            }
        }

        #endregion Nested types

        private readonly string m_caption;
        private readonly Dictionary<string, PageInfo> m_pages = new Dictionary<string, PageInfo>();
        private WizardBaseForm m_form;

        protected WizardBase(string caption)
        {
            m_caption = caption;
            ShowConfirmationWindow = true;
        }

        #region Properties

        public string Caption
        {
            get { return m_caption; }
        }

        /// <summary>
        /// Ask before a cancel drops the entered data.
        /// </summary>
        public bool ShowConfirmationWindow { get; set; }

        public IWin32Window FormOwner { get; set; }

        public Icon WizardIcon { get; set; }

        public DialogResult Result { get; private set; }

        protected virtual bool ShowMaximizeButton
        {
            get { return false; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Регистрирует страницы; возвращает идентификатор первой страницы.
        /// </summary>
        protected abstract string Init();

        /// <summary>
        /// Called before the form opens; false cancels the wizard.
        /// </summary>
        protected virtual bool OnBeforeShow()
        {
            return true;
        }

        public void AddPages(Dictionary<string, PageInfo> pages)
        {
            foreach (var page in pages)
                m_pages[page.Key] = page.Value;
        }

        /// <summary>
        /// Registers one page (from <see cref="Init"/>), as <see cref="AddPages"/> does.
        /// </summary>
        protected void AddPage(string id, CreatePageDelegate create, NextPageDelegate nextPage, ButtonsStateDelegate buttonsState, ApplyChangesDelegate applyChanges)
        {
            m_pages[id] = new PageInfo(id, create, nextPage, buttonsState, applyChanges);
        }

        /// <summary>
        /// Registers one page with help (the form shows its Help button).
        /// </summary>
        protected void AddPage(string id, CreatePageDelegate create, NextPageDelegate nextPage, ButtonsStateDelegate buttonsState, ApplyChangesDelegate applyChanges,
            ShowHelpDelegate showHelp)
        {
            m_pages[id] = new PageInfo(id, create, nextPage, buttonsState, applyChanges, showHelp);
        }

        /// <summary>
        /// First page: no Back, Next on, OK off, Cancel on.
        /// </summary>
        protected ButtonsState DefaultButtonsStateForFirstPage()
        {
            return new ButtonsState(ButtonStateEnum.Disable, ButtonStateEnum.Enable, ButtonStateEnum.Disable, ButtonStateEnum.Enable);
        }

        /// <summary>
        /// Middle page: Back and Next on, OK off, Cancel on.
        /// </summary>
        protected ButtonsState DefaultButtonsStateForMiddlePage()
        {
            return new ButtonsState(ButtonStateEnum.Enable, ButtonStateEnum.Enable, ButtonStateEnum.Disable, ButtonStateEnum.Enable);
        }

        /// <summary>
        /// Last page: Back on, no Next, OK and Cancel on.
        /// </summary>
        protected ButtonsState DefaultButtonsStateForLastPage()
        {
            return new ButtonsState(ButtonStateEnum.Enable, ButtonStateEnum.Disable, ButtonStateEnum.Enable, ButtonStateEnum.Enable);
        }

        /// <summary>
        /// Shows the wizard as a dialog; Cancel when it does not start.
        /// </summary>
        public DialogResult Show()
        {
            m_pages.Clear();
            string firstPage = Init();
            if (!OnBeforeShow())
                return DialogResult.Cancel;

            using (m_form = new WizardBaseForm(m_pages, firstPage))
            {
                m_form.Text = m_caption;
                m_form.ShowConfirmationWindow = ShowConfirmationWindow;
                m_form.MaximizeBox = ShowMaximizeButton;
                if (WizardIcon != null)
                    m_form.Icon = WizardIcon;
                DialogResult result = FormOwner != null ? m_form.ShowDialog(FormOwner) : m_form.ShowDialog();
                m_form = null;
                return result;
            }
        }

        /// <summary>
        /// Shows the wizard and keeps its outcome in <see cref="Result"/>.
        /// </summary>
        public void Activate()
        {
            Result = Show();
        }

        /// <summary>
        /// Goes on as the Next button does: the current page is verified and applied, then the page its
        /// NextPage names is shown. Does nothing while the wizard is not shown.
        /// </summary>
        public void ShowNextPage()
        {
            if (m_form != null)
                m_form.ShowNextPage();
        }

        /// <summary>
        /// Marks the entered data as saved, so that a cancel asks nothing.
        /// </summary>
        protected void ResetDirty()
        {
            if (m_form != null)
                m_form.ResetDirty();
        }

        public virtual void Dispose()
        {
        }

        #endregion Methods
    }
}
