namespace Ralvatix.Clients.OPCAEClient.Design
{
    #region Class Device

    partial class SubscriptionStateEditor
    {
        #region Private Fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label activeLB;
        private System.Windows.Forms.CheckBox activeCB;
        private System.Windows.Forms.Label bufferTimeLB;
        private System.Windows.Forms.NumericUpDown bufferTimeCTRL;
        private System.Windows.Forms.Label nameLB;
        private System.Windows.Forms.Label keepAliveLB;
        private System.Windows.Forms.Label maxSizeLB;
        private System.Windows.Forms.TextBox nameTB;
        private System.Windows.Forms.NumericUpDown keepAliveCTRL;
        private System.Windows.Forms.NumericUpDown maxSizeCTRL;
        private System.Windows.Forms.ToolTip toolTip1;
        #endregion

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubscriptionStateEditor));
            this.nameLB = new System.Windows.Forms.Label();
            this.activeLB = new System.Windows.Forms.Label();
            this.bufferTimeLB = new System.Windows.Forms.Label();
            this.keepAliveLB = new System.Windows.Forms.Label();
            this.maxSizeLB = new System.Windows.Forms.Label();
            this.nameTB = new System.Windows.Forms.TextBox();
            this.activeCB = new System.Windows.Forms.CheckBox();
            this.bufferTimeCTRL = new System.Windows.Forms.NumericUpDown();
            this.keepAliveCTRL = new System.Windows.Forms.NumericUpDown();
            this.maxSizeCTRL = new System.Windows.Forms.NumericUpDown();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bufferTimeCTRL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.keepAliveCTRL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxSizeCTRL)).BeginInit();
            this.SuspendLayout();
            // 
            // nameLB
            // 
            this.nameLB.AccessibleDescription = null;
            this.nameLB.AccessibleName = null;
            resources.ApplyResources(this.nameLB, "nameLB");
            this.nameLB.Font = null;
            this.nameLB.Name = "nameLB";
            this.toolTip1.SetToolTip(this.nameLB, resources.GetString("nameLB.ToolTip"));
            // 
            // activeLB
            // 
            this.activeLB.AccessibleDescription = null;
            this.activeLB.AccessibleName = null;
            resources.ApplyResources(this.activeLB, "activeLB");
            this.activeLB.Font = null;
            this.activeLB.Name = "activeLB";
            this.toolTip1.SetToolTip(this.activeLB, resources.GetString("activeLB.ToolTip"));
            // 
            // bufferTimeLB
            // 
            this.bufferTimeLB.AccessibleDescription = null;
            this.bufferTimeLB.AccessibleName = null;
            resources.ApplyResources(this.bufferTimeLB, "bufferTimeLB");
            this.bufferTimeLB.Font = null;
            this.bufferTimeLB.Name = "bufferTimeLB";
            this.toolTip1.SetToolTip(this.bufferTimeLB, resources.GetString("bufferTimeLB.ToolTip"));
            // 
            // keepAliveLB
            // 
            this.keepAliveLB.AccessibleDescription = null;
            this.keepAliveLB.AccessibleName = null;
            resources.ApplyResources(this.keepAliveLB, "keepAliveLB");
            this.keepAliveLB.Font = null;
            this.keepAliveLB.Name = "keepAliveLB";
            this.toolTip1.SetToolTip(this.keepAliveLB, resources.GetString("keepAliveLB.ToolTip"));
            // 
            // maxSizeLB
            // 
            this.maxSizeLB.AccessibleDescription = null;
            this.maxSizeLB.AccessibleName = null;
            resources.ApplyResources(this.maxSizeLB, "maxSizeLB");
            this.maxSizeLB.Font = null;
            this.maxSizeLB.Name = "maxSizeLB";
            this.toolTip1.SetToolTip(this.maxSizeLB, resources.GetString("maxSizeLB.ToolTip"));
            // 
            // nameTB
            // 
            this.nameTB.AccessibleDescription = null;
            this.nameTB.AccessibleName = null;
            resources.ApplyResources(this.nameTB, "nameTB");
            this.nameTB.BackgroundImage = null;
            this.nameTB.Font = null;
            this.nameTB.Name = "nameTB";
            this.toolTip1.SetToolTip(this.nameTB, resources.GetString("nameTB.ToolTip"));
            this.nameTB.TextChanged += new System.EventHandler(this.nameTB_TextChanged);
            // 
            // activeCB
            // 
            this.activeCB.AccessibleDescription = null;
            this.activeCB.AccessibleName = null;
            resources.ApplyResources(this.activeCB, "activeCB");
            this.activeCB.BackgroundImage = null;
            this.activeCB.Font = null;
            this.activeCB.Name = "activeCB";
            this.toolTip1.SetToolTip(this.activeCB, resources.GetString("activeCB.ToolTip"));
            this.activeCB.CheckedChanged += new System.EventHandler(this.activeCB_CheckedChanged);
            // 
            // bufferTimeCTRL
            // 
            this.bufferTimeCTRL.AccessibleDescription = null;
            this.bufferTimeCTRL.AccessibleName = null;
            resources.ApplyResources(this.bufferTimeCTRL, "bufferTimeCTRL");
            this.bufferTimeCTRL.Font = null;
            this.bufferTimeCTRL.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.bufferTimeCTRL.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.bufferTimeCTRL.Name = "bufferTimeCTRL";
            this.toolTip1.SetToolTip(this.bufferTimeCTRL, resources.GetString("bufferTimeCTRL.ToolTip"));
            this.bufferTimeCTRL.ValueChanged += new System.EventHandler(this.bufferTimeCTRL_ValueChanged);
            // 
            // keepAliveCTRL
            // 
            this.keepAliveCTRL.AccessibleDescription = null;
            this.keepAliveCTRL.AccessibleName = null;
            resources.ApplyResources(this.keepAliveCTRL, "keepAliveCTRL");
            this.keepAliveCTRL.Font = null;
            this.keepAliveCTRL.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.keepAliveCTRL.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.keepAliveCTRL.Name = "keepAliveCTRL";
            this.toolTip1.SetToolTip(this.keepAliveCTRL, resources.GetString("keepAliveCTRL.ToolTip"));
            this.keepAliveCTRL.ValueChanged += new System.EventHandler(this.keepAliveCTRL_ValueChanged);
            // 
            // maxSizeCTRL
            // 
            this.maxSizeCTRL.AccessibleDescription = null;
            this.maxSizeCTRL.AccessibleName = null;
            resources.ApplyResources(this.maxSizeCTRL, "maxSizeCTRL");
            this.maxSizeCTRL.Font = null;
            this.maxSizeCTRL.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.maxSizeCTRL.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.maxSizeCTRL.Name = "maxSizeCTRL";
            this.toolTip1.SetToolTip(this.maxSizeCTRL, resources.GetString("maxSizeCTRL.ToolTip"));
            this.maxSizeCTRL.ValueChanged += new System.EventHandler(this.maxSizeCTRL_ValueChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // SubscriptionStateEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.maxSizeCTRL);
            this.Controls.Add(this.keepAliveCTRL);
            this.Controls.Add(this.bufferTimeCTRL);
            this.Controls.Add(this.activeCB);
            this.Controls.Add(this.nameTB);
            this.Controls.Add(this.keepAliveLB);
            this.Controls.Add(this.activeLB);
            this.Controls.Add(this.nameLB);
            this.Controls.Add(this.bufferTimeLB);
            this.Controls.Add(this.maxSizeLB);
            this.Font = null;
            this.Name = "SubscriptionStateEditor";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)(this.bufferTimeCTRL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.keepAliveCTRL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maxSizeCTRL)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }

    #endregion
}
