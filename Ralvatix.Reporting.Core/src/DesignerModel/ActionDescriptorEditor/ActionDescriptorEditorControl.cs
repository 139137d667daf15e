/*
 * Lets a designer pick a report item's click action: none, a bookmark link from the template's
 * bookmarks, or a hyperlink typed or built in the expression editor dialog. The constructor builds
 * the controls, then LoadAction pushes the given descriptor into them. From then on, the event
 * handlers share the single field m_Action and assign it a fresh ActionDescriptor, which Action
 * returns. Whichever handler fires last decides the result, so the order of the Checked and Text
 * assignments in LoadAction matters.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor.Design;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;

namespace Ralvatix.Reporting.Core.DesignerModel.ActionDescriptorEditor
{
    /// <summary>
    /// Edits the click action of a report item. Action is null until something replaces it, and
    /// every change to the radio buttons, combo box or text box replaces it with a new descriptor.
    /// </summary>
    public class ActionDescriptorEditorControl : UserControl
    {
        /// <summary>
        /// Handlers assign new instances to this field and never modify the descriptor it already
        /// holds.
        /// </summary>
        ActionDescriptor m_Action = null;
        /// <summary>
        /// Supplies the bookmark list and is passed to every expression dialog. LoadAction
        /// dereferences it, so a null template throws from the constructor.
        /// </summary>
        ReportTemplate m_repTemplate = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton HyperlinkActionRadioBtn;
        private System.Windows.Forms.RadioButton BookmarkActionRadioBtn;
        private System.Windows.Forms.RadioButton NoneActionRadioBtn;
        private System.Windows.Forms.Button BookmarkExpressionBtn;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button HyperlinkExpressionBtn;
        private System.Windows.Forms.ComboBox BookmarkComboBox;
        private System.Windows.Forms.TextBox HyperlinkTextBox;

        /// <summary>
        /// Returns whatever descriptor the last handler stored, or the one passed in if no handler
        /// replaced it.
        /// </summary>
        public ActionDescriptor Action
        {
            get { return m_Action; }
        }

        /// <summary>
        /// If both links are set, the hyperlink wins. Setting Checked and Text fires the change
        /// handlers, which rebuild m_Action from the control text.
        /// </summary>
        private void LoadAction()
        {
            if (m_Action != null)
            {
                if (m_Action.Hyperlink != null)
                {
                    // With a hyperlink "x", the CheckedChanged call finds an empty box but a
                    // non-null Hyperlink, so it changes nothing. The Text assignment below then
                    // fires TextChanged, storing a new hyperlink descriptor to "x".
                    this.HyperlinkActionRadioBtn.Checked = true;
                    this.HyperlinkTextBox.Text = this.m_Action.Hyperlink;
                }
                else if (m_Action.BookmarkLink != null)
                {
                    // The text box for the bookmark is still empty here, so CheckedChanged keeps
                    // the descriptor passed in rather than replacing it.
                    this.BookmarkActionRadioBtn.Checked = true;
                    this.BookmarkComboBox.Text = this.m_Action.BookmarkLink;
                }
                else
                {
                    // If this button was not already checked, CheckedChanged replaces m_Action
                    // with an empty descriptor.
                    this.NoneActionRadioBtn.Checked = true;
                }
            }
            //fill in bookmarks
            this.BookmarkComboBox.Items.AddRange(this.m_repTemplate.GetAllReportBookmarks());
        }

        /// <summary>
        /// A null desc leaves m_Action null and no radio button checked.
        /// </summary>
        public ActionDescriptorEditorControl(ActionDescriptor desc, ReportTemplate template)
        {
            // Must come first, because LoadAction sets controls that only exist, with handlers
            // attached, after this call.
            InitializeComponent();
            if (desc != null)
            {
                m_Action = desc;
            }
            m_repTemplate = template;
            LoadAction();
        }

        private void BookmarkExpressionBtn_Click(object sender, EventArgs e)
        {
            // The current combo text seeds the dialog, so an existing bookmark expression can be
            // edited rather than retyped.
            string expr = this.BookmarkComboBox.Text;

            using (ExpressionEditorExpandedForm dlg = new ExpressionEditorExpandedForm(m_repTemplate, expr))
            {
                dlg.StartPosition = FormStartPosition.CenterScreen;
                List<ExtendExpressionPart> tmpConstList = new List<ExtendExpressionPart>();
                List<object> tmpBookmarkList = new List<object>();
                // Each bookmark is cast to string, so a non-string entry throws
                // InvalidCastException.
                tmpBookmarkList.AddRange(m_repTemplate.GetAllReportBookmarks());
                foreach (object obj in tmpBookmarkList)
                {
                    // The same bookmark name is passed for all three text arguments of each part.
                    tmpConstList.Add(new ExtendExpressionPart((string)obj, (string)obj, (string)obj, false));
                }
                // The constant list is loaded only when the template has at least one bookmark.
                if (tmpConstList.Count > 0)
                {
                    dlg.LoadConstList(tmpConstList.ToArray());
                }
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.BookmarkComboBox.Text = dlg.Expression;
                }
                // Runs even when the dialog is cancelled, so the action becomes a bookmark link to
                // whatever the combo box holds.
                this.m_Action = new ActionDescriptor(ActionType.BookmarkLink, this.BookmarkComboBox.Text);
            }
        }

        private void HyperlinkExpressionBtn_Click(object sender, EventArgs e)
        {
            string expr = this.HyperlinkTextBox.Text;

            using (ExpressionEditorExpandedForm dlg = new ExpressionEditorExpandedForm(m_repTemplate, expr))
            {
                dlg.StartPosition = FormStartPosition.CenterScreen;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.HyperlinkTextBox.Text = dlg.Expression;
                }
                // Runs even on cancel, so the action becomes a hyperlink to the current text.
                this.m_Action = new ActionDescriptor(ActionType.Hyperlink, this.HyperlinkTextBox.Text);
            }
        }

        /// <summary>
        /// Both the button losing the check and the one gaining it raise this event, so it reads
        /// the current state rather than the sender. Choosing Bookmark with an empty combo box
        /// keeps m_Action until its text or selection changes.
        /// </summary>
        private void ActionRadioBtns_CheckedChanged(object sender, EventArgs e)
        {
            if (this.NoneActionRadioBtn.Checked)
            {
                this.BookmarkComboBox.Enabled = false;
                this.BookmarkExpressionBtn.Enabled = false;
                this.HyperlinkTextBox.Enabled = false;
                this.HyperlinkExpressionBtn.Enabled = false;
                this.m_Action = new ActionDescriptor();
            }
            else if (this.BookmarkActionRadioBtn.Checked)
            {
                this.BookmarkComboBox.Enabled = true;
                this.BookmarkExpressionBtn.Enabled = true;
                this.HyperlinkTextBox.Enabled = false;
                this.HyperlinkExpressionBtn.Enabled = false;
                if (!string.IsNullOrEmpty(this.BookmarkComboBox.Text))
                {
                    this.m_Action = new ActionDescriptor(ActionType.BookmarkLink, this.BookmarkComboBox.Text);
                }
            }
            else if (this.HyperlinkActionRadioBtn.Checked)
            {
                this.BookmarkComboBox.Enabled = false;
                this.BookmarkExpressionBtn.Enabled = false;
                this.HyperlinkTextBox.Enabled = true;
                this.HyperlinkExpressionBtn.Enabled = true;
                if (string.IsNullOrEmpty(this.HyperlinkTextBox.Text) && (m_Action == null || m_Action.Hyperlink == null))
                {
                    this.HyperlinkTextBox.Text = "http://";
                }
                else if (!string.IsNullOrEmpty(this.HyperlinkTextBox.Text))
                {
                    this.m_Action = new ActionDescriptor(ActionType.Hyperlink, this.HyperlinkTextBox.Text);
                }
            }
        }

        private void BookmarkComboBox_TextUpdate(object sender, EventArgs e)
        {
            // Runs on each edit, so m_Action follows the typed text even when it matches no listed
            // bookmark.
            m_Action = new ActionDescriptor(ActionType.BookmarkLink, BookmarkComboBox.Text);
        }

        private void BookmarkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a listed bookmark stores it at once, without waiting for the Bookmark radio
            // button's handler.
            m_Action = new ActionDescriptor(ActionType.BookmarkLink, BookmarkComboBox.Text);
        }

        /// <summary>
        /// Also fires when code sets Text, during load, the prefill or the dialog.
        /// </summary>
        private void HyperlinkTextBox_TextChanged(object sender, EventArgs e)
        {
            // Runs even when the text is set to an empty string, which stores a hyperlink
            // descriptor with empty text.
            m_Action = new ActionDescriptor(ActionType.Hyperlink, HyperlinkTextBox.Text);
        }

        protected override void Dispose(bool disposing)
        {
            // The image list was created with this container, so disposing the container releases
            // it as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and captions come from the resource file. All three radio buttons share one
        /// CheckedChanged handler, and both expression buttons share imageList1.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActionDescriptorEditorControl));
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.HyperlinkTextBox = new System.Windows.Forms.TextBox();
            this.BookmarkComboBox = new System.Windows.Forms.ComboBox();
            this.HyperlinkExpressionBtn = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.BookmarkExpressionBtn = new System.Windows.Forms.Button();
            this.HyperlinkActionRadioBtn = new System.Windows.Forms.RadioButton();
            this.BookmarkActionRadioBtn = new System.Windows.Forms.RadioButton();
            this.NoneActionRadioBtn = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.HyperlinkTextBox);
            this.groupBox1.Controls.Add(this.BookmarkComboBox);
            this.groupBox1.Controls.Add(this.HyperlinkExpressionBtn);
            this.groupBox1.Controls.Add(this.BookmarkExpressionBtn);
            this.groupBox1.Controls.Add(this.HyperlinkActionRadioBtn);
            this.groupBox1.Controls.Add(this.BookmarkActionRadioBtn);
            this.groupBox1.Controls.Add(this.NoneActionRadioBtn);
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // HyperlinkTextBox
            // 
            this.HyperlinkTextBox.AccessibleDescription = null;
            this.HyperlinkTextBox.AccessibleName = null;
            resources.ApplyResources(this.HyperlinkTextBox, "HyperlinkTextBox");
            this.HyperlinkTextBox.BackgroundImage = null;
            this.HyperlinkTextBox.Font = null;
            this.HyperlinkTextBox.Name = "HyperlinkTextBox";
            this.HyperlinkTextBox.TextChanged += new System.EventHandler(this.HyperlinkTextBox_TextChanged);
            // 
            // BookmarkComboBox
            // 
            this.BookmarkComboBox.AccessibleDescription = null;
            this.BookmarkComboBox.AccessibleName = null;
            resources.ApplyResources(this.BookmarkComboBox, "BookmarkComboBox");
            this.BookmarkComboBox.BackgroundImage = null;
            this.BookmarkComboBox.Font = null;
            this.BookmarkComboBox.FormattingEnabled = true;
            this.BookmarkComboBox.Name = "BookmarkComboBox";
            this.BookmarkComboBox.SelectedIndexChanged += new System.EventHandler(this.BookmarkComboBox_SelectedIndexChanged);
            this.BookmarkComboBox.TextUpdate += new System.EventHandler(this.BookmarkComboBox_TextUpdate);
            // 
            // HyperlinkExpressionBtn
            // 
            this.HyperlinkExpressionBtn.AccessibleDescription = null;
            this.HyperlinkExpressionBtn.AccessibleName = null;
            resources.ApplyResources(this.HyperlinkExpressionBtn, "HyperlinkExpressionBtn");
            this.HyperlinkExpressionBtn.BackgroundImage = null;
            this.HyperlinkExpressionBtn.Font = null;
            this.HyperlinkExpressionBtn.ImageList = this.imageList1;
            this.HyperlinkExpressionBtn.Name = "HyperlinkExpressionBtn";
            this.HyperlinkExpressionBtn.UseVisualStyleBackColor = true;
            this.HyperlinkExpressionBtn.Click += new System.EventHandler(this.HyperlinkExpressionBtn_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Expression.ico");
            // 
            // BookmarkExpressionBtn
            // 
            this.BookmarkExpressionBtn.AccessibleDescription = null;
            this.BookmarkExpressionBtn.AccessibleName = null;
            resources.ApplyResources(this.BookmarkExpressionBtn, "BookmarkExpressionBtn");
            this.BookmarkExpressionBtn.BackgroundImage = null;
            this.BookmarkExpressionBtn.Font = null;
            this.BookmarkExpressionBtn.ImageList = this.imageList1;
            this.BookmarkExpressionBtn.Name = "BookmarkExpressionBtn";
            this.BookmarkExpressionBtn.UseVisualStyleBackColor = true;
            this.BookmarkExpressionBtn.Click += new System.EventHandler(this.BookmarkExpressionBtn_Click);
            // 
            // HyperlinkActionRadioBtn
            // 
            this.HyperlinkActionRadioBtn.AccessibleDescription = null;
            this.HyperlinkActionRadioBtn.AccessibleName = null;
            resources.ApplyResources(this.HyperlinkActionRadioBtn, "HyperlinkActionRadioBtn");
            this.HyperlinkActionRadioBtn.BackgroundImage = null;
            this.HyperlinkActionRadioBtn.Font = null;
            this.HyperlinkActionRadioBtn.Name = "HyperlinkActionRadioBtn";
            this.HyperlinkActionRadioBtn.TabStop = true;
            this.HyperlinkActionRadioBtn.UseVisualStyleBackColor = true;
            this.HyperlinkActionRadioBtn.CheckedChanged += new System.EventHandler(this.ActionRadioBtns_CheckedChanged);
            // 
            // BookmarkActionRadioBtn
            // 
            this.BookmarkActionRadioBtn.AccessibleDescription = null;
            this.BookmarkActionRadioBtn.AccessibleName = null;
            resources.ApplyResources(this.BookmarkActionRadioBtn, "BookmarkActionRadioBtn");
            this.BookmarkActionRadioBtn.BackgroundImage = null;
            this.BookmarkActionRadioBtn.Font = null;
            this.BookmarkActionRadioBtn.Name = "BookmarkActionRadioBtn";
            this.BookmarkActionRadioBtn.TabStop = true;
            this.BookmarkActionRadioBtn.UseVisualStyleBackColor = true;
            this.BookmarkActionRadioBtn.CheckedChanged += new System.EventHandler(this.ActionRadioBtns_CheckedChanged);
            // 
            // NoneActionRadioBtn
            // 
            this.NoneActionRadioBtn.AccessibleDescription = null;
            this.NoneActionRadioBtn.AccessibleName = null;
            resources.ApplyResources(this.NoneActionRadioBtn, "NoneActionRadioBtn");
            this.NoneActionRadioBtn.BackgroundImage = null;
            this.NoneActionRadioBtn.Font = null;
            this.NoneActionRadioBtn.Name = "NoneActionRadioBtn";
            this.NoneActionRadioBtn.TabStop = true;
            this.NoneActionRadioBtn.UseVisualStyleBackColor = true;
            this.NoneActionRadioBtn.CheckedChanged += new System.EventHandler(this.ActionRadioBtns_CheckedChanged);
            // 
            // ActionDescriptorEditorControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Font = null;
            this.Name = "ActionDescriptorEditorControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
