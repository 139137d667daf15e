/*
 * Hosts a multi-page wizard in a dialog, looking pages up by string ID in the dictionary given to
 * the constructor. Only one page instance lives at a time: it is created when entered and disposed
 * when left. Load shows the first page. Each of the four buttons carries a WizardAction in its
 * Tag, set per page from the page info's ButtonsState, and a click dispatches on that Tag, not on
 * which button was pressed. Next and Skip push the current ID onto a history list that Back pops,
 * once the page verifies and applies its changes. A page raising its dirty event makes a Cancel
 * close ask for confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIManager;

namespace Ralvatix.Tools.UIBlocks.Wizard
{
    public partial class WizardBaseForm : Form
    {
        /// <summary>
        /// Page descriptions keyed by page ID; SetCurrentPage indexes this directly, so every ID
        /// from GetNextPage, the history list or the first page must be a key here.
        /// </summary>
        private readonly Dictionary<string, WizardBase.PageInfo> _pages;
        private readonly string _firstPage;
        private WizardBase.PageInfo _currentPageInfo;
        private IWizardPage _currentPage;
        private bool _dirty;

        /// <summary>
        /// Each action is boxed once into these fields, which SetButtonState stores in button Tags;
        /// GetButton and RunButtonClick compare Tags against them with Equals, which compares the
        /// boxed enum values.
        /// </summary>
        private readonly object ObjectActionBack = WizardAction.Back;
        private readonly object ObjectActionNext = WizardAction.Next;
        private readonly object ObjectActionOk = WizardAction.Ok;
        private readonly object ObjectActionCancel = WizardAction.Cancel;
        private readonly object ObjectActionSkip = WizardAction.Skip;

        /// <summary>
        /// IDs of pages left by Next or Skip, most recent last; Back removes from the end, and
        /// closing the form empties it.
        /// </summary>
        private readonly List<string> _stack = new List<string>();

        private ToolStripUIManager m_TSManager = null;
        /// <summary>
        /// Left edge used to place the help button; the constructor replaces the 12 with the tool
        /// strip's designer X position.
        /// </summary>
        private readonly int mLocationX_ToolStrip = 12;

        /// <summary>
        /// When false, Cancel closes without asking even if a page has marked data dirty.
        /// </summary>
        private bool m_showConfirmationWindow = true;

        public WizardBaseForm(Dictionary<string, WizardBase.PageInfo> pages,
                              string firstPage)
        {
            InitializeComponent();

            // With both cleared, Enter and Escape press no button on the form, so actions come
            // only from clicks and ShowNextPage.
            AcceptButton = null;
            CancelButton = null;

            _pages = pages;
            _firstPage = firstPage;
            mLocationX_ToolStrip = _toolStrip.Location.X;
            InitToolStrip();
        }
        private void InitToolStrip()
        {
            _toolStrip.Renderer = new ToolStripSystemRenderer();
            _toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            _toolStrip.ShowItemToolTips = true;
            _toolStrip.TabStop = true;

            m_TSManager = new ToolStripUIManager(_toolStrip)
            {
                Enabled = true,
                Visible = false,
            };
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs before FinalToolStrip because removing the page's toolbar items is handed
                // m_TSManager, which FinalToolStrip disposes and sets to null.
                ClearCurrentPage();
                FinalToolStrip();
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void FinalToolStrip()
        {
            if (m_TSManager == null) return;
            m_TSManager.Dispose();
            m_TSManager = null;
        }
        public Button NextButton
        {
            get { return GetButton(ObjectActionNext); }
        }
        public bool ShowConfirmationWindow
        {
            set { m_showConfirmationWindow = value; }
        }
        /// <summary>
        /// Finds a button by the action in its Tag, not by its name: after SetButtonState, _btnNext
        /// may carry Skip or Ok, so NextButton returns whichever button is currently tagged Next,
        /// or null.
        /// </summary>
        private Button GetButton(object objectActionOnButton)
        {
            if (object.Equals(_btnBack.Tag, objectActionOnButton))
                return _btnBack;
            else if (object.Equals(_btnNext.Tag, objectActionOnButton))
                return _btnNext;
            else if (object.Equals(_btnOK.Tag, objectActionOnButton))
                return _btnOK;
            else if (object.Equals(_btnCancel.Tag, objectActionOnButton))
                return _btnCancel;
            else
                return null;
        }
        #region Interaction with the page

        /// <summary>
        /// The old page is torn down before the new one is created, and button states are then read
        /// from the new page; focus moves to the Ok-tagged button only when it is enabled.
        /// </summary>
        private void ChangePage(string pageID)
        {
            ClearCurrentPage();
            SetCurrentPage(pageID);
            SetButtonsState();

            Button b = GetButton(ObjectActionOk);
            if (b != null && b.Enabled) b.Select();
        }
        private void SetButtonsState()
        {
            // The toolbar Update runs on every button refresh, including each SetDirty and
            // ResetDirty, so toolbar items follow the same changes as the buttons.
            WizardBase.ButtonsState bs = _currentPageInfo.GetButtonsState(_currentPage);
            if (_currentPageInfo.IsShowToolBar)
                _currentPageInfo.DoToolBarAction(_currentPage, m_TSManager, ToolStripWizardAction.Update);

            SetButtonState(_btnBack, bs.BackButton);
            SetButtonState(_btnNext, bs.NextButton);
            SetButtonState(_btnOK, bs.OkButton);
            SetButtonState(_btnCancel, bs.CancelButton);
        }
        private void SetButtonState(Control button,
                                    KeyValuePair<WizardBase.ButtonStateEnum, WizardAction> state)
        {
            // Enablement and visibility come from Key, caption and Tag from Value; an unknown Key
            // leaves Enabled and Visible unchanged, and an unknown Value clears the Tag so clicks
            // on that button do nothing.
            switch (state.Key)
            {
                case WizardBase.ButtonStateEnum.Enable:
                    button.Enabled = true;
                    button.Visible = true;
                    break;
                case WizardBase.ButtonStateEnum.Disable:
                    button.Enabled = false;
                    button.Visible = true;
                    break;
                case WizardBase.ButtonStateEnum.Unvisible:
                    button.Enabled = false;
                    button.Visible = false;
                    break;
            }
            switch (state.Value)
            {
                case WizardAction.Back:
                    button.Text = Strings.WizardButtonBack;
                    button.Tag = ObjectActionBack;
                    break;
                case WizardAction.Next:
                    button.Text = Strings.WizardButtonNext;
                    button.Tag = ObjectActionNext;
                    break;
                case WizardAction.Ok:
                    button.Text = Strings.WizardButtonOk;
                    button.Tag = ObjectActionOk;
                    break;
                case WizardAction.Cancel:
                    button.Text = Strings.WizardButtonCancel;
                    button.Tag = ObjectActionCancel;
                    break;
                case WizardAction.Skip:
                    button.Text = Strings.WizardButtonSkip;
                    button.Tag = ObjectActionSkip;
                    break;
                default:
                    button.Tag = null;
                    break;
            }
        }
        private void ClearCurrentPage()
        {
            // The panel is cleared even when no page is current, as on the first ChangePage from
            // Load.
            _panel.Controls.Clear();
            if (_currentPage == null)
                return;

            if (_currentPageInfo.IsShowToolBar)
                _currentPageInfo.DoToolBarAction(_currentPage, m_TSManager, ToolStripWizardAction.Remove);

            // A page may itself be its own control; disposing the control then disposes the page,
            // so the second Dispose is made only when the two differ.
            _currentPage.Control.Dispose();
            if (_currentPage.Control != _currentPage)
                _currentPage.Dispose();

            _currentPage = null;
            _currentPageInfo = null;
        }
        private void SetCurrentPage(string id)
        {
            // An ID missing from the dictionary throws KeyNotFoundException here.
            _currentPageInfo = _pages[id];
            _currentPage = _currentPageInfo.Create();
            _currentPage.SetDirtyEvent += new SetDirtyDelegate(SetDirty);
            Control page = _currentPage.Control;

            if (_currentPageInfo.IsShowToolBar)
                _currentPageInfo.DoToolBarAction(_currentPage, m_TSManager, ToolStripWizardAction.Create);
            _toolStrip.Visible = _currentPageInfo.IsShowToolBar;
            // With the toolbar shown, help sits 25 pixels past the strip's right end, otherwise at
            // the strip's left edge; a strip at X 12 that is 200 wide puts help at X 237.
            _btnHelp.Location = new Point(_currentPageInfo.IsShowToolBar ?
                mLocationX_ToolStrip + _toolStrip.Width + 25 : mLocationX_ToolStrip, _btnHelp.Location.Y);
            _btnHelp.Visible = _currentPageInfo.IsShowHelp;
            _panel.Controls.Add(page);
            page.Dock = DockStyle.Fill;
        }
        /// <summary>
        /// Raised by the current page through SetDirtyEvent; button states are re-read so the
        /// page's ButtonsState can reflect the change.
        /// </summary>
        private void SetDirty()
        {
            _dirty = true;
            SetButtonsState();
        }
        /// <summary>
        /// Clears the flag so a later Cancel closes without confirmation, and refreshes the
        /// buttons.
        /// </summary>
        internal void ResetDirty()
        {
            _dirty = false;
            SetButtonsState();
        }
        private bool Dirty
        {
            get { return _dirty; }
        }
        #endregion

        #region ButtonAction
        private void RunButtonClick(object sender)
        {
            // Clicks from anything other than a Button, or on a button whose Tag is null, are
            // ignored.
            if (sender is Button && (sender as Button).Tag != null)
            {
                Button btn = sender as Button;
                if (btn.Tag.Equals(ObjectActionBack))
                    RunActionBack();
                else if (btn.Tag.Equals(ObjectActionNext))
                    RunActionNext();
                else if (btn.Tag.Equals(ObjectActionOk))
                    RunActionOk();
                else if (btn.Tag.Equals(ObjectActionCancel))
                    RunActionCancel();
                else if (btn.Tag.Equals(ObjectActionSkip))
                    RunActionSkip();
            }
        }
        private void RunActionBack()
        {
            // A page that fails verification keeps the wizard where it is; changes are applied
            // before leaving, even when going back.
            if (!_currentPage.Verify(WizardAction.Back))
                return;
            _currentPageInfo.ApplyChanges(_currentPage, WizardAction.Back);
            // Takes the most recently pushed ID, so Back retraces the path actually taken rather
            // than a fixed predecessor.
            int lastItemIndex = _stack.Count - 1;
            string pageID = _stack[lastItemIndex];
            _stack.RemoveAt(lastItemIndex);
            ChangePage(pageID);
        }
        /// <summary>
        /// Next without the button (the wizard's ShowNextPage, e.g. a double-click on a page's list).
        /// </summary>
        internal void ShowNextPage()
        {
            if (_currentPage != null)
                RunActionNext();
        }
        private void RunActionNext()
        {
            if (!_currentPage.Verify(WizardAction.Next))
                return;
            _currentPageInfo.ApplyChanges(_currentPage, WizardAction.Next);
            // The current ID is pushed before the next page is chosen, so Back from the next page
            // returns here.
            _stack.Add(_currentPageInfo.ID);
            string nextPageID = _currentPageInfo.GetNextPage(_currentPage);
            ChangePage(nextPageID);
        }
        private void RunActionOk()
        {
            if (!_currentPage.Verify(WizardAction.Ok))
                return;
            _currentPageInfo.ApplyChanges(_currentPage, WizardAction.Ok);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void RunActionCancel()
        {
            // No verification or apply step here; FormClosing may still ask for confirmation and
            // stop the close.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void RunActionSkip()
        {
            // Same path as Next, except that Verify and ApplyChanges are told the action was Skip.
            if (!_currentPage.Verify(WizardAction.Skip))
                return;
            _currentPageInfo.ApplyChanges(_currentPage, WizardAction.Skip);
            _stack.Add(_currentPageInfo.ID);
            string nextPageID = _currentPageInfo.GetNextPage(_currentPage);
            ChangePage(nextPageID);
         }
        #endregion

        #region Event handler
        private void _btn_Click(object sender, EventArgs e)
        {
            RunButtonClick(sender);
        }
        private void WizardBaseForm_Load(object sender, EventArgs e)
        {
            // The first page is created on Load, not in the constructor.
            ChangePage(_firstPage);
        }
        private void WizardBaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Confirmation is asked only when DialogResult is Cancel, the window is enabled and a
            // page set the dirty flag.
            if (this.DialogResult == DialogResult.Cancel && m_showConfirmationWindow && Dirty)
            { 
                var result = MessageBox.Show(WizardBaseStrings.ConfirmationClose,
                                             WizardBaseStrings.Attention, 
                                         MessageBoxButtons.YesNo, 
                                         MessageBoxIcon.Asterisk);
                // Answering No stops the close and keeps the page and history; otherwise the page
                // is disposed and the history emptied.
                if (result == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            ClearCurrentPage();
            _stack.Clear();
        }
        private void _btnHelp_Click(object sender, EventArgs e)
        {
            _currentPageInfo.ShowHep(_currentPage);
        }
        #endregion
    }
}
