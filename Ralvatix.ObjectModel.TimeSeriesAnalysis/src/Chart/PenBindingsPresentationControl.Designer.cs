namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
    partial class PenBindingsPresentationControl
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PenBindingsPresentationControl));
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._toolStripButton_addGroup = new System.Windows.Forms.ToolStripButton();
            this._toolStripButton_removeGroup = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripButton_addBind = new System.Windows.Forms.ToolStripButton();
            this._toolStripButton_removeBind = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripButton_moveUp = new System.Windows.Forms.ToolStripButton();
            this._toolStripButton_moveDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._toolStripTextBox_filterPattern = new System.Windows.Forms.ToolStripTextBox();
            this._toolStripButton_applyFilter = new System.Windows.Forms.ToolStripButton();
            this._toolStripButton_refresh = new System.Windows.Forms.ToolStripButton();
            this._toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this._penBindingsTreeView = new Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design.PenBindingsTreeView();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toolStrip
            // 
            this._toolStrip.AccessibleDescription = null;
            this._toolStrip.AccessibleName = null;
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.BackgroundImage = null;
            this._toolStrip.Font = null;
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButton_addGroup,
            this._toolStripButton_removeGroup,
            this.toolStripSeparator1,
            this._toolStripButton_addBind,
            this._toolStripButton_removeBind,
            this.toolStripSeparator2,
            this._toolStripButton_moveUp,
            this._toolStripButton_moveDown,
            this.toolStripSeparator3,
            this._toolStripTextBox_filterPattern,
            this._toolStripButton_applyFilter,
            this._toolStripButton_refresh,
            this._toolStripProgressBar});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _toolStripButton_addGroup
            // 
            this._toolStripButton_addGroup.AccessibleDescription = null;
            this._toolStripButton_addGroup.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_addGroup, "_toolStripButton_addGroup");
            this._toolStripButton_addGroup.BackgroundImage = null;
            this._toolStripButton_addGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_addGroup.Name = "_toolStripButton_addGroup";
            this._toolStripButton_addGroup.Click += new System.EventHandler(this.OnToolStripButton_addGroup_ButtonClick);
            // 
            // _toolStripButton_removeGroup
            // 
            this._toolStripButton_removeGroup.AccessibleDescription = null;
            this._toolStripButton_removeGroup.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_removeGroup, "_toolStripButton_removeGroup");
            this._toolStripButton_removeGroup.BackgroundImage = null;
            this._toolStripButton_removeGroup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_removeGroup.Name = "_toolStripButton_removeGroup";
            this._toolStripButton_removeGroup.Click += new System.EventHandler(this.OnToolStripButton_removeGroup_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // _toolStripButton_addBind
            // 
            this._toolStripButton_addBind.AccessibleDescription = null;
            this._toolStripButton_addBind.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_addBind, "_toolStripButton_addBind");
            this._toolStripButton_addBind.BackgroundImage = null;
            this._toolStripButton_addBind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_addBind.Name = "_toolStripButton_addBind";
            this._toolStripButton_addBind.Click += new System.EventHandler(this.OnToolStripButton_addBind_ButtonClick);
            // 
            // _toolStripButton_removeBind
            // 
            this._toolStripButton_removeBind.AccessibleDescription = null;
            this._toolStripButton_removeBind.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_removeBind, "_toolStripButton_removeBind");
            this._toolStripButton_removeBind.BackgroundImage = null;
            this._toolStripButton_removeBind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_removeBind.Name = "_toolStripButton_removeBind";
            this._toolStripButton_removeBind.Click += new System.EventHandler(this.OnToolStripButton_removeBind_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // _toolStripButton_moveUp
            // 
            this._toolStripButton_moveUp.AccessibleDescription = null;
            this._toolStripButton_moveUp.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_moveUp, "_toolStripButton_moveUp");
            this._toolStripButton_moveUp.BackgroundImage = null;
            this._toolStripButton_moveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_moveUp.Name = "_toolStripButton_moveUp";
            this._toolStripButton_moveUp.Click += new System.EventHandler(this.OnToolStripButton_moveUp_Click);
            // 
            // _toolStripButton_moveDown
            // 
            this._toolStripButton_moveDown.AccessibleDescription = null;
            this._toolStripButton_moveDown.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_moveDown, "_toolStripButton_moveDown");
            this._toolStripButton_moveDown.BackgroundImage = null;
            this._toolStripButton_moveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_moveDown.Name = "_toolStripButton_moveDown";
            this._toolStripButton_moveDown.Click += new System.EventHandler(this.OnToolStripButton_moveDown_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.AccessibleDescription = null;
            this.toolStripSeparator3.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // _toolStripTextBox_filterPattern
            // 
            this._toolStripTextBox_filterPattern.AccessibleDescription = null;
            this._toolStripTextBox_filterPattern.AccessibleName = null;
            resources.ApplyResources(this._toolStripTextBox_filterPattern, "_toolStripTextBox_filterPattern");
            this._toolStripTextBox_filterPattern.Name = "_toolStripTextBox_filterPattern";
            // 
            // _toolStripButton_applyFilter
            // 
            this._toolStripButton_applyFilter.AccessibleDescription = null;
            this._toolStripButton_applyFilter.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_applyFilter, "_toolStripButton_applyFilter");
            this._toolStripButton_applyFilter.BackgroundImage = null;
            this._toolStripButton_applyFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_applyFilter.Name = "_toolStripButton_applyFilter";
            this._toolStripButton_applyFilter.Click += new System.EventHandler(this.OnToolStripButton_applyFilter_Click);
            // 
            // _toolStripButton_refresh
            // 
            this._toolStripButton_refresh.AccessibleDescription = null;
            this._toolStripButton_refresh.AccessibleName = null;
            resources.ApplyResources(this._toolStripButton_refresh, "_toolStripButton_refresh");
            this._toolStripButton_refresh.BackgroundImage = null;
            this._toolStripButton_refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._toolStripButton_refresh.Name = "_toolStripButton_refresh";
            this._toolStripButton_refresh.Click += new System.EventHandler(this.OnToolStripButton_refresh_Click);
            // 
            // _toolStripProgressBar
            // 
            this._toolStripProgressBar.AccessibleDescription = null;
            this._toolStripProgressBar.AccessibleName = null;
            this._toolStripProgressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this._toolStripProgressBar, "_toolStripProgressBar");
            this._toolStripProgressBar.Name = "_toolStripProgressBar";
            // 
            // _penBindingsTreeView
            // 
            this._penBindingsTreeView.AccessibleDescription = null;
            this._penBindingsTreeView.AccessibleName = null;
            this._penBindingsTreeView.AllowDrop = true;
            resources.ApplyResources(this._penBindingsTreeView, "_penBindingsTreeView");
            this._penBindingsTreeView.BackgroundImage = null;
            this._penBindingsTreeView.Font = null;
            this._penBindingsTreeView.FullRowSelect = true;
            this._penBindingsTreeView.HideSelection = false;
            this._penBindingsTreeView.LabelEdit = true;
            this._penBindingsTreeView.Name = "_penBindingsTreeView";
            this._penBindingsTreeView.RefreshProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.OnPenBindingsTreeView_RefreshProgressChanged);
            this._penBindingsTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnPenBindingsTreeView_AfterLabelEdit);
            this._penBindingsTreeView.DoubleClick += new System.EventHandler(this.OnPenBindingsTreeView_DoubleClick);
            this._penBindingsTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnPenBindingsTreeView_DragDrop);
            this._penBindingsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnPenBindingsTreeView_AfterSelect);
            this._penBindingsTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnPenBindingsTreeView_DragEnter);
            this._penBindingsTreeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnPenBindingsTreeView_BeforeLabelEdit);
            this._penBindingsTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnPenBindingsTreeView_BeforeSelect);
            this._penBindingsTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this.OnPenBindingsTreeView_DragOver);
            // 
            // PenBindingsPresentationControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._penBindingsTreeView);
            this.Controls.Add(this._toolStrip);
            this.Font = null;
            this.Name = "PenBindingsPresentationControl";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Design.PenBindingsTreeView _penBindingsTreeView;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _toolStripButton_removeGroup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton _toolStripButton_removeBind;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton _toolStripButton_moveUp;
        private System.Windows.Forms.ToolStripButton _toolStripButton_moveDown;
        private System.Windows.Forms.ToolStripButton _toolStripButton_addGroup;
        private System.Windows.Forms.ToolStripButton _toolStripButton_addBind;
        private System.Windows.Forms.ToolStripProgressBar _toolStripProgressBar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripTextBox _toolStripTextBox_filterPattern;
        private System.Windows.Forms.ToolStripButton _toolStripButton_applyFilter;
        private System.Windows.Forms.ToolStripButton _toolStripButton_refresh;
    }
}
