/*
 * Provides a combo box whose drop-down is a type-selection tree. When the tree reports a selection
 * change, the combo box takes the reported type names as its text, repaints, and raises its own
 * change event. It draws the text on a single line, ends it with an ellipsis if it is too long,
 * and shows the full text in a tooltip. GetFindTypes reads the tree's type entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.ObjectModel.Trees.Design
{
    public struct FindTypeInfo
    {
        public FindTypeInfo(Type type, string name)
            : this()
        {
            this.Type = type;
            this.Name = name;
        }

        public Type Type { get; set; }
        public string Name { get; set; }
    }

    public class SelectTypeEventArgs : EventArgs
    {
        public string TypeNames { get; set; }
    }

    internal class ObjectModelTypeAttr
    {
        public ObjectModelTypeAttr()
        {
            validParentAttr = new List<object>();
            validChildAttr = new List<object>();
        }

        public List<object> validParentAttr { get; set; }
        public List<object> validChildAttr { get; set; }
    }

    public class SelectFindTypeComboBox : CustomDropDownComboBox
    {
        ToolTip m_infoTooltip;

        /// <summary>
        /// Created once by CreateEditor in the constructor and used as the drop-down for the life
        /// of the control.
        /// </summary>
        SelectTypeTreeControl typeTree;
        public SelectFindTypeComboBox()
        {
            this.CreateEditor();
            this.Text = string.Empty;
            m_infoTooltip = new ToolTip();
        }

        public event EventHandler SelectTypeChanged;


        void CreateEditor()
        {
            typeTree = new SelectTypeTreeControl();
            DropDownControl = typeTree;
            typeTree.SelectTypeChanged += typeTree_SelectTypeChanged;
        }

        public List<FindTypeInfo> GetFindTypes()
        {
            // Returns null, not an empty list, when the tree has no entries, so callers must check
            // for null; otherwise it hands back the tree's own list object.
            if (typeTree.TypeInfos != null && typeTree.TypeInfos.Count > 0)
            {
                return typeTree.TypeInfos;
            }
            return null;
        }


        public void SetFindTypes(List<FindTypeInfo> FindTypes)
        {
            MessageBox.Show("UnderConstruction");
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                typeTree.Dispose();
                m_infoTooltip.Dispose();
                typeTree.SelectTypeChanged -= typeTree_SelectTypeChanged;
            }
            base.Dispose(disposing);
        }

        private void typeTree_SelectTypeChanged(object sender, SelectTypeEventArgs e)
        {
            // The tree's reported names replace the whole text, and Invalidate makes OnPaintValue
            // draw the new value.
            this.Text = e.TypeNames;
            this.Invalidate();
            // Copying the delegate to a local before the null check means a handler removed
            // between the check and the call cannot cause a null invocation.
            EventHandler handler = SelectTypeChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void OnPaintValue(Graphics g, Rectangle boundingBox)
        {
            g.FillRectangle(Brushes.Transparent, boundingBox);
            TextRenderer.DrawText(g, Text, SystemFonts.DialogFont, boundingBox, Color.Black, TextFormatFlags.WordEllipsis | TextFormatFlags.SingleLine);
            // The tooltip is set again on each paint so it matches the current text, which the
            // drawn value may cut short with an ellipsis.
            m_infoTooltip.SetToolTip(this, Text);
        }
    }
}
