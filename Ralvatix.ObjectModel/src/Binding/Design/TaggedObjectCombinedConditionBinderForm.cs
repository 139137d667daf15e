/*
 * A dialog where the user selects object tree nodes and condition properties on a tab control;
 * when OK is clicked, each selection becomes a binder wrapped with extended properties. For each
 * node, a selected entry with an empty value list yields one Boolean combined-condition binder,
 * and an entry with values yields one property binder per string. The result is stored only when
 * OK is clicked, so GetBinderExtendedProperties returns null after Cancel. The two-argument
 * constructor requires non-null nodes and context, while the parameterless one leaves m_context
 * null.
 */
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Binding.Design
{
    internal sealed class TaggedObjectCombinedConditionBinderForm : Form
    {
        public TaggedObjectCombinedConditionBinderForm()
        {
            InitializeComponent();
        }

        public TaggedObjectCombinedConditionBinderForm(IEnumerable<ObjectTreeNode> treeNodes, object context)
        {
            InitializeComponent();
            Initialize(treeNodes, context);
        }

        public ObjectBinderExtendedProperties[] GetBinderExtendedProperties()
        {
            return m_binders;
        }

        private void Initialize(IEnumerable<ObjectTreeNode> treeNodes, object context)
        {
            Constraints.CheckNotNull(treeNodes, "treeNodes");
            Constraints.CheckNotNull(context, "context");
            m_context = context;
            // The sequence is enumerated once and copied into an array before the tab control
            // receives it.
            m_conditionsTabControl.SelectObjectTreeNodes(new List<ObjectTreeNode>(treeNodes).ToArray());
        }

        private List<ObjectBinderExtendedProperties> GetConditionBinders()
        {
            var nodes = m_conditionsTabControl.GetObjectTreeNodes();
            var result = new List<ObjectBinderExtendedProperties>();
            foreach (var node in nodes)
            {
                // The context node is derived from m_context and is the same on every iteration.
                // The cast throws if AdjustContext returns something that is not an
                // ObjectTreeNode.
                var validContextNode = (ObjectTreeNode) Locator.AdjustContext(ObjectTreeNodeLocator.ValidContextTypeForThisType, m_context);
                var nodePathType = validContextNode.GetPreferredPathType(node);
                var props = m_conditionsTabControl.GetSelectedProperties(node);
                foreach (var prop in props)
                {
                    // For example, a node with one empty entry and one entry holding "A" and "B"
                    // adds three items: one combined binder and two property binders.
                    if (prop.Value.Count == 0)
                    {
                        result.Add(CreateCombinedConditionBinder(node, nodePathType));
                    }
                    else
                    {
                        foreach (var val in prop.Value)
                        {
                            result.Add(CreateCombinedConditionPropertyBinder(node, nodePathType, val));
                        }
                    }
                }
            }
            return result;
        }

        private ObjectBinderExtendedProperties CreateCombinedConditionPropertyBinder(ObjectTreeNode node, PathType pathType, string property)
        {
            // The cast throws InvalidCastException for a node that is not an
            // ITaggedObjectTreeNode. The locator is built on the runtime type of the stored
            // object.
            var taggedConditionLocator = CombinedConditionLocator.Create(((ITaggedObjectTreeNode)node).StoredObject.GetType(), ObjectTreeNodeLocator.Create(node, m_context, pathType), pathType);
            var condLocator = CombinedConditionPropertyLocator.Load(taggedConditionLocator, property, pathType);
            var condBinder = new CombinedConditionPropertyBinder(condLocator,
                new ExchangeStrategy(), property);
            // The value type comes from the property string, and that string serves as both the
            // name and the hint.
            return new ObjectBinderExtendedProperties(condBinder,
                AttributeValueUtils.GetPropertyType(property), new AttributeValue(),
                property, property);
        }

        private ObjectBinderExtendedProperties CreateCombinedConditionBinder(ObjectTreeNode node, PathType pathType)
        {
            var taggedConditionLocator = CombinedConditionLocator.Create(((ITaggedObjectTreeNode)node).StoredObject.GetType(), ObjectTreeNodeLocator.Create(node, m_context, pathType), pathType);
            var condBinder = new CombinedConditionBinder(taggedConditionLocator,
                new ExchangeStrategy());
            // The binder yields a Boolean, uses the resource script name, and takes its hint from
            // the locator's saved hint path.
            return new ObjectBinderExtendedProperties(condBinder,
                AttributeValue.TypeCode.Boolean, new AttributeValue(),
                Strings.CombinedConditionNameForScript, taggedConditionLocator.SavedHintPath);
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            var cblist = GetConditionBinders();
            // The OK button carries DialogResult.OK, and the binders are built here before the
            // dialog returns. Cancel never sets m_binders.
            m_binders = cblist.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaggedObjectCombinedConditionBinderForm));
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_conditionsTabControl = new Ralvatix.ObjectModel.Binding.Design.ConditionPropertiesSelectorTabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.m_conditionsTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Name = "label1";
            // 
            // m_conditionsTabControl
            // 
            resources.ApplyResources(this.m_conditionsTabControl, "m_conditionsTabControl");
            this.m_conditionsTabControl.Controls.Add(this.tabPage1);
            this.m_conditionsTabControl.Controls.Add(this.tabPage2);
            this.m_conditionsTabControl.IsSingleSelection = false;
            this.m_conditionsTabControl.Name = "m_conditionsTabControl";
            this.m_conditionsTabControl.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // TaggedObjectCombinedConditionBinderForm
            // 
            this.AcceptButton = this.m_btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_conditionsTabControl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.MinimizeBox = false;
            this.Name = "TaggedObjectCombinedConditionBinderForm";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.m_conditionsTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private object m_context;
        private ObjectBinderExtendedProperties[] m_binders;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Label label1;
        private ConditionPropertiesSelectorTabControl m_conditionsTabControl;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
    }
}
