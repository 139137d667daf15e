namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    partial class ScriptsTreeControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptsTreeControl));
            this.m_scriptsTree = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // m_scriptsTree
            // 
            resources.ApplyResources(this.m_scriptsTree, "m_scriptsTree");
            this.m_scriptsTree.Name = "m_scriptsTree";
            this.m_scriptsTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_scriptsTree_AfterSelect);
            this.m_scriptsTree.HideSelection = false;
            // 
            // ScriptsTreeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_scriptsTree);
            this.Name = "ScriptsTreeControl";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView m_scriptsTree;
    }
}
