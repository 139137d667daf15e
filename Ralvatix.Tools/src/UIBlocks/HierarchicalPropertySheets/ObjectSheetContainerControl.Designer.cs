using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets {
    partial class ObjectSheetContainerControl {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SplitContainer m_split;
        private TreeView m_SheetTree;

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent() {
            this.m_split = new SplitContainer();
            this.m_SheetTree = new TreeView();
            this.m_split.Panel1.SuspendLayout();
            this.m_split.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_split
            // 
            this.m_split.Dock = DockStyle.Fill;
            this.m_split.Location = new Point(0, 0);
            this.m_split.Name = "m_split";
            // 
            // m_split.Panel1
            // 
            this.m_split.Panel1.Controls.Add(this.m_SheetTree);
            // 
            // m_split.Panel2
            // 
            this.m_split.Panel2.AutoScroll = true;
            this.m_split.Size = new Size(692, 443);
            this.m_split.SplitterDistance = 172;
            this.m_split.TabIndex = 0;
            // 
            // m_SheetTree
            // 
            this.m_SheetTree.Dock = DockStyle.Fill;
            this.m_SheetTree.HideSelection = false;
            this.m_SheetTree.HotTracking = true;
            this.m_SheetTree.Location = new Point(0, 0);
            this.m_SheetTree.Name = "m_SheetTree";
            this.m_SheetTree.ShowRootLines = false;
            this.m_SheetTree.Size = new Size(172, 443);
            this.m_SheetTree.TabIndex = 0;
            // 
            // ObjectSheetContainerControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_split);
            this.Name = "ObjectSheetContainerControl";
            this.Size = new Size(692, 443);
            this.m_split.Panel1.ResumeLayout(false);
            this.m_split.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
