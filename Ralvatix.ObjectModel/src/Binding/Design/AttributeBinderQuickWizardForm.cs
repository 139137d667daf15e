/*
 * Shows a dialog where the user picks attributes of one or more tag descriptors, then turns each
 * pick into an attribute binding. Each constructor reduces its input to the m_tags array, stores
 * the context, builds the controls and passes the tags to the tab control, with the apply-to-all
 * flag taken from the check box. Clicking OK runs OnOKButton, which builds one AttributeBinder and
 * one matching ObjectBinderExtendedProperties for each selected attribute. Callers read both
 * arrays through GetBinders and GetBinderExtendedProperties after the dialog closes; until OK is
 * clicked, both return null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using PathType = Ralvatix.Tools.Binding.PathType;

namespace Ralvatix.ObjectModel.Binding.Design
{
    public class AttributeBinderQuickWizardForm : Form
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private Button m_OKButton;
        private Button m_cancelButton;
        private AttributeSelectorTabControl m_attributeSelectorTabControl;
        private readonly TagDescriptor[] m_tags;
        private readonly object m_context;
        /// <summary>
        /// Filled in the same loop as m_binders2, so the entry at index i in one array pairs with
        /// the entry at index i in the other.
        /// </summary>
        private AttributeBinder[] m_binders;
        private CheckBox m_applyToAllTagsCheckBox;
        private HelpProvider helpProvider1;
    	private ObjectBinderExtendedProperties[] m_binders2;

        public AttributeBinderQuickWizardForm(
            ViewControllerTag[] viewControllerTags,
            object context)
        {
            Constraints.CheckNotNull(viewControllerTags, "viewControllerTags");
            Constraints.CheckNotNull(context, "context");

            // A non-null but empty array is rejected here.
            if (viewControllerTags.Length < 1)
                throw new ArgumentException(Strings.ArgumentEmpty, "viewControllerTags");

            m_tags = new TagDescriptor[viewControllerTags.Length];
            int i = 0;
            foreach (ViewControllerTag tag in viewControllerTags)
            {
                // Any null item, or any item whose Item is not a TagDescriptor, fails the whole
                // constructor, so every slot of m_tags is filled.
                if (tag != null && tag.Item is TagDescriptor)
                {
                    m_tags[i] = tag.Item as TagDescriptor;
                    ++i;
                }
                else
                {
                    throw new ArgumentException(Strings.ArgumentInvalidType, "viewControllerTags");
                }
            }

            m_context = context;

            //
            // Требуется для поддержки конструктора форм Windows
            //
            InitializeComponent();

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            // This must run after InitializeComponent, which creates both controls. The designer
            // starts the check box as checked, so apply-to-all is on at first.
            m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = m_applyToAllTagsCheckBox.Checked;
            m_attributeSelectorTabControl.SelectTagDescriptors(m_tags);
        }

        public AttributeBinderQuickWizardForm(
            TagDescriptor[] tags,
            object context)
        {
            // validate parameters
            if (tags == null || tags.Length < 1)
                throw new ArgumentNullException("tags", Strings.ArgumentNull);
            if (context == null)
                throw new ArgumentNullException("context", Strings.ArgumentNull);

            // The caller's array itself is kept, so later changes to it show through.
            m_tags = tags;

            m_context = context;

            //
            // Требуется для поддержки конструктора форм Windows
            //
            InitializeComponent();

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = m_applyToAllTagsCheckBox.Checked;
            m_attributeSelectorTabControl.SelectTagDescriptors(m_tags);
        }

        public AttributeBinderQuickWizardForm(
            System.Collections.ICollection tags,
            object context)
        {
            Constraints.CheckNotNull(tags, "tags");
            Constraints.CheckNotNull(context, "context");

            if (tags.Count < 1)
                throw new ArgumentNullException("tags", Strings.ArgumentNull);

            m_tags = new TagDescriptor[tags.Count];
            // Every element must fit a TagDescriptor array for this copy to succeed.
            tags.CopyTo(m_tags, 0);

            m_context = context;

            //
            // Требуется для поддержки конструктора форм Windows
            //
            InitializeComponent();

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = m_applyToAllTagsCheckBox.Checked;
            m_attributeSelectorTabControl.SelectTagDescriptors(m_tags);
        }

        public AttributeBinder[] GetBinders()
        {
            return m_binders;
        }

		public ObjectBinderExtendedProperties[] GetBinderExtendedProperties()
		{
			return m_binders2;
		}

        private void OnOKButton(object sender, EventArgs e)
        {
            // The tags are read back from the tab control rather than from m_tags.
            TagDescriptor[] tagDescriptors = m_attributeSelectorTabControl.GetTagDescriptors();

            System.Collections.Generic.List<AttributeBinder> binders = new System.Collections.Generic.List<AttributeBinder>();
			System.Collections.Generic.List<ObjectBinderExtendedProperties> binders2 = new System.Collections.Generic.List<ObjectBinderExtendedProperties>();
            foreach (TagDescriptor tagDescriptor in tagDescriptors)
            {
                string[] attributesNames = m_attributeSelectorTabControl.GetSelectedAttributes(tagDescriptor);

                // Оставляем только связи аттрибут, даже если выбрали вес тэг
                ObjectTreeNode locatorContext = (ObjectTreeNode)Locator.AdjustContext(TagDescriptorLocator.ValidContextTypeForThisType, m_context);
                // The path type is chosen from the locator context relative to the node two owners
                // above the tag descriptor.
                PathType pathType = locatorContext.GetPreferredPathType((ObjectTreeNode)tagDescriptor.Owner.Owner);
                // A tag with no selected attributes adds nothing. If nothing is selected at all,
                // both arrays end up empty but not null.
                foreach (string attributeName in attributesNames)
                {
                    AttributeBinder binder = new AttributeBinder(AttributeDescriptorLocator.Load(tagDescriptor, attributeName, locatorContext, pathType), new ExchangeStrategy());
                    AttributeDescriptor ad = tagDescriptor.AttributeDescriptors[attributeName];
                    // For a tag "Pump" and an attribute with Name "Speed" and UserName "Motor
                    // speed", the two strings are "Pump_Speed" and "Pump.Motor speed".
                    ObjectBinderExtendedProperties properties2 = new ObjectBinderExtendedProperties(binder, ad.ValueType, ad.DefaultValue, tagDescriptor.Name + "_" + ad.Name, tagDescriptor.Name + "." + ad.UserName);
					binders2.Add(properties2);
					binders.Add(binder);
                }
            }
            // Each OK click replaces both arrays with new ones.
            m_binders = binders.ToArray();
			m_binders2 = binders2.ToArray();
        }

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void OnApplyToAllTagsCheckBox(object sender, EventArgs e)
        {
            // The tab control changes mode as soon as the user toggles the check box.
            m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = m_applyToAllTagsCheckBox.Checked;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeBinderQuickWizardForm));
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_attributeSelectorTabControl = new Ralvatix.ObjectModel.Binding.Design.AttributeSelectorTabControl();
			this.m_applyToAllTagsCheckBox = new System.Windows.Forms.CheckBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.SuspendLayout();
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			// 
			// m_attributeSelectorTabControl
			// 
			resources.ApplyResources(this.m_attributeSelectorTabControl, "m_attributeSelectorTabControl");
			this.m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = false;
			this.m_attributeSelectorTabControl.IsSingleSelection = false;
			this.m_attributeSelectorTabControl.Name = "m_attributeSelectorTabControl";
			this.m_attributeSelectorTabControl.SelectedIndex = 0;
			// 
			// m_applyToAllTagsCheckBox
			// 
			resources.ApplyResources(this.m_applyToAllTagsCheckBox, "m_applyToAllTagsCheckBox");
			this.m_applyToAllTagsCheckBox.Checked = true;
			this.m_applyToAllTagsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_applyToAllTagsCheckBox.Name = "m_applyToAllTagsCheckBox";
			this.m_applyToAllTagsCheckBox.UseVisualStyleBackColor = true;
			this.m_applyToAllTagsCheckBox.CheckedChanged += new System.EventHandler(this.OnApplyToAllTagsCheckBox);
			// 
			// AttributeBinderQuickWizardForm
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.SystemColors.Control;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_applyToAllTagsCheckBox);
			this.Controls.Add(this.m_attributeSelectorTabControl);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OKButton);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MinimizeBox = false;
			this.Name = "AttributeBinderQuickWizardForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// This is the help topic passed to HelpUtilities.InitHelpProvider by every constructor.
        /// </summary>
        private const string HelpTopicId = "selectLinkDlg";
    }
}
