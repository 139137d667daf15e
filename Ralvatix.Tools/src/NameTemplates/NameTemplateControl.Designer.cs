namespace Ralvatix.Tools.NameTemplates
{
    partial class NameTemplateControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NameTemplateControl));
            this._lvReplacements = new System.Windows.Forms.ListView();
            this._colNumber = new System.Windows.Forms.ColumnHeader();
            this._colName = new System.Windows.Forms.ColumnHeader();
            this._btnNew = new System.Windows.Forms.Button();
            this._btnEdit = new System.Windows.Forms.Button();
            this._btnDelete = new System.Windows.Forms.Button();
            this._btnTest = new System.Windows.Forms.Button();
            this._btnSaveTempl = new System.Windows.Forms.Button();
            this._tbxTemplate = new System.Windows.Forms.TextBox();
            this._btnDelTempl = new System.Windows.Forms.Button();
            this._chbxVisibility = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._comboTemplates = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._btnNewTemplate = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lvReplacements
            // 
            resources.ApplyResources(this._lvReplacements, "_lvReplacements");
            this._lvReplacements.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._colNumber,
            this._colName});
            this._lvReplacements.FullRowSelect = true;
            this._lvReplacements.GridLines = true;
            this._lvReplacements.Name = "_lvReplacements";
            this._lvReplacements.UseCompatibleStateImageBehavior = false;
            this._lvReplacements.View = System.Windows.Forms.View.Details;
            this._lvReplacements.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // _colNumber
            // 
            resources.ApplyResources(this._colNumber, "_colNumber");
            // 
            // _colName
            // 
            resources.ApplyResources(this._colName, "_colName");
            // 
            // _btnNew
            // 
            resources.ApplyResources(this._btnNew, "_btnNew");
            this._btnNew.Name = "_btnNew";
            this._btnNew.UseVisualStyleBackColor = true;
            this._btnNew.Click += new System.EventHandler(this.CreateNewReplacement_Click);
            // 
            // _btnEdit
            // 
            resources.ApplyResources(this._btnEdit, "_btnEdit");
            this._btnEdit.Name = "_btnEdit";
            this._btnEdit.UseVisualStyleBackColor = true;
            this._btnEdit.Click += new System.EventHandler(this.EditReplacement_Click);
            // 
            // _btnDelete
            // 
            resources.ApplyResources(this._btnDelete, "_btnDelete");
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.UseVisualStyleBackColor = true;
            this._btnDelete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // _btnTest
            // 
            resources.ApplyResources(this._btnTest, "_btnTest");
            this._btnTest.Name = "_btnTest";
            this._btnTest.UseVisualStyleBackColor = true;
            this._btnTest.Click += new System.EventHandler(this.OnTest_Click);
            // 
            // _btnSaveTempl
            // 
            resources.ApplyResources(this._btnSaveTempl, "_btnSaveTempl");
            this._btnSaveTempl.Name = "_btnSaveTempl";
            this.toolTip1.SetToolTip(this._btnSaveTempl, resources.GetString("_btnSaveTempl.ToolTip"));
            this._btnSaveTempl.UseVisualStyleBackColor = true;
            this._btnSaveTempl.Click += new System.EventHandler(this.SaveTemplate_Click);
            // 
            // _tbxTemplate
            // 
            resources.ApplyResources(this._tbxTemplate, "_tbxTemplate");
            this._tbxTemplate.Name = "_tbxTemplate";
            // 
            // _btnDelTempl
            // 
            resources.ApplyResources(this._btnDelTempl, "_btnDelTempl");
            this._btnDelTempl.Name = "_btnDelTempl";
            this.toolTip1.SetToolTip(this._btnDelTempl, resources.GetString("_btnDelTempl.ToolTip"));
            this._btnDelTempl.UseVisualStyleBackColor = true;
            this._btnDelTempl.Click += new System.EventHandler(this.DeleteTemplate);
            // 
            // _chbxVisibility
            // 
            resources.ApplyResources(this._chbxVisibility, "_chbxVisibility");
            this._chbxVisibility.Name = "_chbxVisibility";
            this._chbxVisibility.UseVisualStyleBackColor = true;
            this._chbxVisibility.CheckStateChanged += new System.EventHandler(this.VisibilityChanged);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._tbxTemplate);
            this.groupBox1.Controls.Add(this._lvReplacements);
            this.groupBox1.Controls.Add(this._btnEdit);
            this.groupBox1.Controls.Add(this._btnNew);
            this.groupBox1.Controls.Add(this._btnDelete);
            this.groupBox1.Controls.Add(this._btnTest);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _comboTemplates
            // 
            resources.ApplyResources(this._comboTemplates, "_comboTemplates");
            this._comboTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboTemplates.FormattingEnabled = true;
            this._comboTemplates.Name = "_comboTemplates";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this._btnNewTemplate);
            this.groupBox2.Controls.Add(this._comboTemplates);
            this.groupBox2.Controls.Add(this._chbxVisibility);
            this.groupBox2.Controls.Add(this._btnDelTempl);
            this.groupBox2.Controls.Add(this._btnSaveTempl);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
            // 
            // _btnNewTemplate
            // 
            resources.ApplyResources(this._btnNewTemplate, "_btnNewTemplate");
            this._btnNewTemplate.Name = "_btnNewTemplate";
            this.toolTip1.SetToolTip(this._btnNewTemplate, resources.GetString("_btnNewTemplate.ToolTip"));
            this._btnNewTemplate.UseVisualStyleBackColor = true;
            this._btnNewTemplate.Click += new System.EventHandler(this.CreateNewTemplate);
            // 
            // NameTemplateControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "NameTemplateControl";
            this.Load += new System.EventHandler(this.OnLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView _lvReplacements;
        private System.Windows.Forms.Button _btnNew;
        private System.Windows.Forms.Button _btnEdit;
        private System.Windows.Forms.Button _btnDelete;
        private System.Windows.Forms.Button _btnTest;
        private System.Windows.Forms.Button _btnSaveTempl;
        private System.Windows.Forms.ColumnHeader _colName;
        private System.Windows.Forms.ColumnHeader _colNumber;
        private System.Windows.Forms.TextBox _tbxTemplate;
        private System.Windows.Forms.Button _btnDelTempl;
        private System.Windows.Forms.CheckBox _chbxVisibility;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox _comboTemplates;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button _btnNewTemplate;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
