/*
 * Hosts another sheet control in the top pane of a split container, with a toolbar below it, and
 * shows proxy code read-only in the bottom pane. SetControl places the hosted control at index 0
 * of the top pane. InnerSheet reads it back from there, and the help properties and
 * CreateNextIterator pass through to it. SetMetadata fills or clears the proxy text. UpdateUI then
 * disables the toggle button when that text is empty, and the toggle handler collapses or shows
 * the bottom pane. Validation and applying changes always succeed.
 */
#region Using directives
using Ralvatix.Clients.WebServiceClient.Metadata.Import;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Tools.Utilities;
#endregion

namespace Ralvatix.Clients.WebServiceClient.Design
{
    public partial class WebMetadataBuilderControl : UserControl, ISheet, IValidated, IHelpSupport, ISupportNextIterator<ISheet>
    {

        public WebMetadataBuilderControl(IMetadataBuilderController controller)
        {
            Constraints.CheckNotNull(controller, "controller");

            m_Controller = controller;
            // InitializeComponent creates the child controls, so it must run before
            // InitializeControls, which configures them.
            InitializeComponent();
            InitializeControls();
        }

        #region Некоторые манипуляции с видом элементов

        private void InitializeControls()
        {
            ctrl_RichTextBox.Clear();

            InitSplitPanels();
            InitToolStrip();

            HelpUtilities.InitHelpProvider(ref cmpt_HelpProvider, this, _helpTopicId);
            // This loop reaches only direct children. Controls nested inside the split container
            // panels are not visited here.
            foreach (Control control in Controls)
            {
                HelpUtilities.InitHelpProvider(ref cmpt_HelpProvider, control, _helpTopicId);
            }
        }

        private void InitSplitPanels()
        {
            ctrl_SplitContainer.BorderStyle = BorderStyle.None;
            ctrl_SplitContainer.FixedPanel = FixedPanel.None;

            ctrl_SplitContainer.Panel1MinSize = 250;
            ctrl_SplitContainer.Panel2MinSize = 50;

            // Only the height changes: 250 + 50 + 50 gives a minimum height of 350, and the width
            // stays as it was.
            ctrl_SplitContainer.MinimumSize = new Size(
                                                ctrl_SplitContainer.MinimumSize.Width,
                                                ctrl_SplitContainer.Panel1MinSize + 
                                                ctrl_SplitContainer.Panel2MinSize +
                                                50);
        }

        private void InitToolStrip()
        {
            ctrl_ToolStripBottom.Renderer = new ToolStripSystemRenderer();
            ctrl_ToolStripButtonScript.ToolTipText = string.Empty;
        }

        #endregion

        #region Перекрытие базового функционала

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The designer starts the button checked, but the text is cleared during
            // initialization. Here UpdateUI unchecks the button, which fires the handler that
            // collapses the script pane, and disables the button until SetMetadata supplies text.
            UpdateUI();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Чистим внутренние элементы.
                if (ctrl_SplitContainer.Panel1.Controls.Count > 0)
                {

                    // After SetControl, index 0 is the hosted control and the toolbar follows it,
                    // so both are disposed together with the form.
                    ctrl_SplitContainer.Panel1.Controls[0].Dispose();
                    ctrl_SplitContainer.Panel1.Controls.Clear();
                    ctrl_ToolStripBottom.Dispose();

                }

                if (components != null)
                {
                    components.Dispose();
                }

            }
            base.Dispose(disposing);
        }

        #endregion

        #region Собственные члены

        private ISheet InnerSheet
        {
            get
            {
                // Before SetControl the top pane holds only the toolbar, which is not an ISheet,
                // so this property returns null.
                if (ctrl_SplitContainer.Panel1.Controls.Count > 0)
                {
                    return ctrl_SplitContainer.Panel1.Controls[0] as ISheet;
                }
                else
                {
                    return null;
                }
            }
        }

        private void UpdateUI()
        {
            bool emptyScriptPanel = StringUtilities.IsEmpty(ctrl_RichTextBox.Text);
            if (emptyScriptPanel)
            {
                ctrl_ToolStripButtonScript.Checked = false;
            }
            ctrl_ToolStripButtonScript.Enabled = !emptyScriptPanel;
        }

        public void SetControl(Control control)
        {
            // Clear removes any earlier hosted control and the toolbar without disposing them. The
            // new control is added first so that it sits at index 0, where InnerSheet and Dispose
            // look for it.
            ctrl_SplitContainer.Panel1.Controls.Clear();

            control.Dock = DockStyle.Fill;
            ctrl_SplitContainer.Panel1.Controls.Add(control);

            ctrl_ToolStripBottom.Dock = DockStyle.Bottom;
            ctrl_SplitContainer.Panel1.Controls.Add(ctrl_ToolStripBottom);
        }

        #endregion

        #region Интерфейс ISheet

        public void BeforeGenerate()
        {

        }

        public void AfterGenerate(bool result)
        {

        }

        /// <summary>
        /// When isEnabled is false, data is never read and the pane is cleared. Only the enabled
        /// path needs a non-null data.
        /// </summary>
        public void SetMetadata(ICommonMetadata data, bool isEnabled)
        {

            // Установим текст прокси в дополнительных настройках.
            if (isEnabled)
            {
                ctrl_RichTextBox.Text = data.Proxy;
            }
            else
            {
                ctrl_RichTextBox.Clear();
            }

            UpdateUI();
        }

        #endregion

        #region IStepPanel Members

        [Browsable(false)]
        public Control SheetControl
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// No checks are made: the message is always empty and the result always true.
        /// </summary>
        public bool Validate(out string message)
        {
            message = string.Empty;
            return true;
        }

        public bool ApplyChanges(CompoundException ex)
        {
            return true;
        }
        #endregion

        #region IHelpSupport Members

        /// <summary>
        /// Помощь доступна всегда.
        /// </summary>
        [Browsable(false)]
        public bool IsHelpAvailable
        {
            get
            {
                return true;
            }
        }

        [Browsable(false)]
        public string HelpFile
        {
            get
            {
                string result = String.Empty;
                // The hosted sheet must also implement IHelpSupport, or this cast throws. The
                // result is empty when there is no hosted sheet or it reports no help.
                if (InnerSheet != null && ((IHelpSupport)InnerSheet).IsHelpAvailable)
                {
                    result = ((IHelpSupport)InnerSheet).HelpFile;
                }
                return result;
            }
        }

        [Browsable(false)]
        public string HelpTopic
        {
            get
            {
                string result = String.Empty;
                // Falls back to the control's own topic ID when the hosted sheet is absent or
                // offers no help.
                if (InnerSheet != null && ((IHelpSupport)InnerSheet).IsHelpAvailable)
                {
                    result = ((IHelpSupport)InnerSheet).HelpTopic;
                }
                else
                {
                    result = _helpTopicId;
                }
                return result;
            }
            // The field is static, so setting it changes the fallback topic for every instance and
            // the ID used when help providers are set up later.
            set { _helpTopicId = value; }
        }
        #endregion

        #region ISupportNextIterator<ISheet> Members

        /// <summary>
        /// Yields the hosted sheet as the single next sheet, or nothing when none is set.
        /// </summary>
        public INextIterator<ISheet> CreateNextIterator()
        {
            if (InnerSheet != null)
            {
                return new BaseNextIterator<ISheet>(new List<ISheet> { InnerSheet });
            }
            return new EmptyNextIterator<ISheet>();
        }

        #endregion

        #region Handlers

        private void ctrl_ToolStripButtonScript_CheckedChanged(object sender, EventArgs e)
        {
            // An unchecked button collapses the proxy pane, and the button text switches between
            // the close and show captions to match.
            ctrl_SplitContainer.Panel2Collapsed = !ctrl_ToolStripButtonScript.Checked;
            ctrl_ToolStripButtonScript.Text = ctrl_ToolStripButtonScript.Checked
                ? Resources.Strings.CloseProxyCodeWindow
                : Resources.Strings.ShowProxyCodeWindow;
        }

        #endregion
    }
}
