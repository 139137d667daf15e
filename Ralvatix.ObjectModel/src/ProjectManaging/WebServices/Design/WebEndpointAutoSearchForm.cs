/*
 * Lets the user enter a metadata address, search it through the shared builder, and collect the
 * endpoints, generated proxy code and imports that the caller reads after the dialog closes. A
 * search click clears earlier results, has the builder create endpoints through a factory, and
 * reports each one to a callback that fills both the list view and the result list; proxy code is
 * then requested from the same builder. UpdateUI enables Ok only when rows exist and Search only
 * when the address is not empty. It runs on load, on text or check changes, and after each search.
 */
namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Design
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Tools.Utilities;

    #endregion

    public partial class WebEndpointAutoSearchForm : Form
    {
        /// <summary>
        /// Filled in step with the list view rows during a search, so this list and the rows hold
        /// the same endpoints in the same order.
        /// </summary>
        private readonly IList<WebServiceEndpoint> m_WebEndpointsList = new List<WebServiceEndpoint>();
        private string m_WebProxyCode = string.Empty;
        private readonly List<string> m_WebProxyImports = new List<string>();

        /// <summary>
        /// Owner must be non-null, and the builder is created from its script module name after the
        /// designer controls exist.
        /// </summary>
        internal WebEndpointAutoSearchForm(WebService owner)
        {
            Constraints.ParameterNotNull(owner, "owner");
            this.WebOwner = owner;
            InitializeComponent();
            m_Builder = new EndpointCollectionAutoBuilder(this.WebOwner.ScriptModule.Name);
        }

        private WebService WebOwner { get; set; }

        /// <summary>
        /// Returns the live list, not a copy; it is cleared at the start of every search and after
        /// a failed one.
        /// </summary>
        public IList<WebServiceEndpoint> ResultList
        {
            get { return m_WebEndpointsList; }
        }

        public string ResultProxyCode
        {
            get { return m_WebProxyCode; }
        }

        public List<string> ResultProxyImports
        {
            get { return m_WebProxyImports; }
        }

        /// <summary>
        /// Only exactly empty text disables Search; whitespace passes. Passing an empty string to
        /// SetError removes the error icon.
        /// </summary>
        private void ValidateAddressMex()
        {
            bool isEnable = true;
            string error = string.Empty;

            if (this.ctrl_TextBoxMetaData.Text == string.Empty)
            {
                error = Strings.NeededMexAddress;
                isEnable = false;
            }

            this.cmpt_ErrorProvider.SetError(this.ctrl_TextBoxMetaData, error);
            this.ctrl_ButtonSearch.Enabled = isEnable;
        }

        private void UpdateUI()
        {
            this.ctrl_ButtonOk.Enabled = this.ctrl_ListViewEndPoints.Items.Count > 0;
            this.ValidateAddressMex();
        }

        private void ClearResultData()
        {
            m_WebEndpointsList.Clear();
            m_WebProxyImports.Clear();
            m_WebProxyCode = string.Empty;
        }

        /// <summary>
        /// Minimum heights are derived: 170 + 70 + 50 gives 290 for the split container, and 290 +
        /// 200 gives 490 for the form; both widths are kept.
        /// </summary>
        private void InitSplitPanels()
        {
            this.ctrl_SplitContainer.BorderStyle = BorderStyle.None;
            this.ctrl_SplitContainer.FixedPanel = FixedPanel.None;
            this.ctrl_SplitContainer.Panel1MinSize = 170;
            this.ctrl_SplitContainer.Panel2MinSize = 70;
            this.ctrl_SplitContainer.MinimumSize = new System.Drawing.Size(this.ctrl_SplitContainer.MinimumSize.Width, this.ctrl_SplitContainer.Panel1MinSize + this.ctrl_SplitContainer.Panel2MinSize + 50);
            this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.ctrl_SplitContainer.MinimumSize.Height + 200);
        }

        /// <summary>
        /// The designer checks this button before attaching CheckedChanged, so that first state
        /// raised no event; unchecking here does raise it, collapsing the script panel and setting
        /// the "show" text.
        /// </summary>
        private void InitToolStripScript()
        {
            this.ctrl_ToolStripButtonScript.ToolTipText = string.Empty;
            this.ctrl_ToolStripButtonScript.Checked = false;
        }

        #region Handlers

        private void ctrl_ButtonOk_Click(object sender, EventArgs e)
        {
        }

        private void ctrl_TextBoxMetaData_TextChanged(object sender, EventArgs e)
        {
            this.UpdateUI();
        }

        private void ctrl_ButtonSearch_Click(object sender, EventArgs e)
        {
            this.ClearResultData();
            this.ctrl_RichTextBox.Clear();
            // EndUpdate below runs after the catch, so the list view is released on both success
            // and failure.
            this.ctrl_ListViewEndPoints.BeginUpdate();
            this.ctrl_ListViewEndPoints.Items.Clear();
            using (var autoWaitCursor = new AutoWaitCursor())
            {
                try
                {
                    m_Builder.AbsoluteAddressMex = this.ctrl_TextBoxMetaData.Text;

                    // The factory computes a unique name from the endpoints added so far; because
                    // the callback appends each new endpoint first, every later name is checked
                    // against the earlier ones.
                    m_Builder.GenerateEndpoints(
                        () => new WebServiceEndpoint(WebOwner,
                            ArrayUtilities.CreateUniqueName(new List<WebServiceEndpoint>(m_WebEndpointsList).ConvertAll(item => item.Name),
                                Strings.EndpointBaseName)),
                        newWebEndpoint =>
                        {
                            var newItem = new ListViewItem(newWebEndpoint.AbsoluteAddress);
                            newItem.SubItems.Add(newWebEndpoint.BindingType);
                            newItem.SubItems.Add(newWebEndpoint.ContractName);
                            m_WebEndpointsList.Add(newWebEndpoint);
                            this.ctrl_ListViewEndPoints.Items.Add(newItem);
                        });

                    // Proxy code is requested only after all endpoints exist; the returned text
                    // goes to the read-only script box and the out values become the results.
                    string generatedProxyCode;
                    List<string> generatedImports;
                    string resultText = m_Builder.GenerateProxyCode(out generatedProxyCode, out generatedImports);
                    m_WebProxyCode = generatedProxyCode;
                    m_WebProxyImports.AddRange(generatedImports);
                    this.ctrl_RichTextBox.Text = resultText;
                }
                catch (Exception exc)
                {
                    // A failed search drops partial rows and results, so UpdateUI then leaves Ok
                    // disabled.
                    autoWaitCursor.Dispose();
                    this.ctrl_ListViewEndPoints.Items.Clear();
                    ClearResultData();
                    Log.TraceError(ObjectModelLog.Trace, exc, this);
                }

                this.ctrl_ListViewEndPoints.EndUpdate();
                this.UpdateUI();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            InitSplitPanels();
            InitToolStripScript();
            // A negative padding pulls the error icon 20 pixels back toward the text box.
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_TextBoxMetaData, -20);
            UpdateUI();
            base.OnLoad(e);
        }

        private void ctrl_ListViewEndPoints_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            UpdateUI();
        }

        private void ctrl_ButtonHelp_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        private void m_toolStripButtonScript_CheckedChanged(object sender, EventArgs e)
        {
            // Checked shows the script panel; unchecked collapses it and the label switches
            // accordingly.
            this.ctrl_SplitContainer.Panel2Collapsed = !this.ctrl_ToolStripButtonScript.Checked;
            if (this.ctrl_ToolStripButtonScript.Checked)
            {
                this.ctrl_ToolStripButtonScript.Text = Strings.CloseScriptWindow;
            }
            else
            {
                this.ctrl_ToolStripButtonScript.Text = Strings.ShowScriptWindow;
            }
        }

        #endregion
    }
}
