namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  partial class ScriptsBrowserControl
  {
    /// <summary> 
    /// Требуется переменная конструктора.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором компонентов

    /// <summary> 
    /// Обязательный метод для поддержки конструктора - не изменяйте 
    /// содержимое данного метода при помощи редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptsBrowserControl));
      this.m_scriptsTree = new System.Windows.Forms.TreeView();
      this.toolStrip1 = new System.Windows.Forms.ToolStrip();
      this.RefreshBtn = new System.Windows.Forms.ToolStripButton();
      this.ExpandBtn = new System.Windows.Forms.ToolStripButton();
      this.CollapsedBtn = new System.Windows.Forms.ToolStripButton();
      this.ShowLibraryScriptsBtn = new System.Windows.Forms.ToolStripButton();
      this.toolStrip1.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_scriptsTree
      // 
      resources.ApplyResources(this.m_scriptsTree, "m_scriptsTree");
      this.m_scriptsTree.HideSelection = false;
      this.m_scriptsTree.ItemHeight = 16;
      this.m_scriptsTree.Name = "m_scriptsTree";
      this.m_scriptsTree.DoubleClick += new System.EventHandler(this.m_scriptsTree_DoubleClick);
      // 
      // toolStrip1
      // 
      this.toolStrip1.AccessibleDescription = null;
      this.toolStrip1.AccessibleName = null;
      resources.ApplyResources(this.toolStrip1, "toolStrip1");
      this.toolStrip1.BackgroundImage = null;
      this.toolStrip1.Font = null;
      this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.RefreshBtn,
            this.ExpandBtn,
            this.CollapsedBtn,
            this.ShowLibraryScriptsBtn});
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      // 
      // RefreshBtn
      // 
      resources.ApplyResources(this.RefreshBtn, "RefreshBtn");
      this.RefreshBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.RefreshBtn.Name = "RefreshBtn";
      this.RefreshBtn.Click += new System.EventHandler(this.ReloadBtn_Activate);
      // 
      // ExpandBtn
      // 
      resources.ApplyResources(this.ExpandBtn, "ExpandBtn");
      this.ExpandBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.ExpandBtn.Name = "ExpandBtn";
      this.ExpandBtn.Click += new System.EventHandler(this.m_expandNodeBtn_Activate);
      // 
      // CollapsedBtn
      // 
      resources.ApplyResources(this.CollapsedBtn, "CollapsedBtn");
      this.CollapsedBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.CollapsedBtn.Name = "CollapsedBtn";
      this.CollapsedBtn.Click += new System.EventHandler(this.m_collapsedNodeBtn_Activate);
      // 
      // ShowLibraryScriptsBtn
      // 
      resources.ApplyResources(this.ShowLibraryScriptsBtn, "ShowLibraryScriptsBtn");
      this.ShowLibraryScriptsBtn.CheckOnClick = true;
      this.ShowLibraryScriptsBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.ShowLibraryScriptsBtn.Name = "ShowLibraryScriptsBtn";
      // 
      // ScriptsBrowserControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.toolStrip1);
      this.Controls.Add(this.m_scriptsTree);
      this.Name = "ScriptsBrowserControl";
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TreeView m_scriptsTree;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton RefreshBtn;
    private System.Windows.Forms.ToolStripButton ExpandBtn;
    private System.Windows.Forms.ToolStripButton CollapsedBtn;
    private System.Windows.Forms.ToolStripButton ShowLibraryScriptsBtn;

  }
}
