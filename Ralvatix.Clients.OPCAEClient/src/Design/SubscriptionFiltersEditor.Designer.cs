namespace Ralvatix.Clients.OPCAEClient.Design
{
    #region Class Device

    partial class SubscriptionFiltersEditor
    {
        #region Private Fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown LowSeverityCTRL;
        private System.Windows.Forms.NumericUpDown HighSeverityCTRL;
        private System.Windows.Forms.Label LowSeverityLB;
        private System.Windows.Forms.Label HighSeverityLB;
        private System.Windows.Forms.Label SimpleEventsLB;
        private System.Windows.Forms.CheckBox SimpleEventCHK;
        private System.Windows.Forms.CheckBox TrackingEventsCHK;
        private System.Windows.Forms.Label TrackingEventsLB;
        private System.Windows.Forms.CheckBox ConditionEventsCHK;
        private System.Windows.Forms.Label ConditionEventsLB;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubscriptionFiltersEditor));
            this.LowSeverityCTRL = new System.Windows.Forms.NumericUpDown();
            this.HighSeverityCTRL = new System.Windows.Forms.NumericUpDown();
            this.LowSeverityLB = new System.Windows.Forms.Label();
            this.HighSeverityLB = new System.Windows.Forms.Label();
            this.SimpleEventsLB = new System.Windows.Forms.Label();
            this.SimpleEventCHK = new System.Windows.Forms.CheckBox();
            this.TrackingEventsCHK = new System.Windows.Forms.CheckBox();
            this.TrackingEventsLB = new System.Windows.Forms.Label();
            this.ConditionEventsCHK = new System.Windows.Forms.CheckBox();
            this.ConditionEventsLB = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.LowSeverityCTRL)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighSeverityCTRL)).BeginInit();
            this.SuspendLayout();
            // 
            // LowSeverityCTRL
            // 
            this.LowSeverityCTRL.AccessibleDescription = null;
            this.LowSeverityCTRL.AccessibleName = null;
            resources.ApplyResources(this.LowSeverityCTRL, "LowSeverityCTRL");
            this.LowSeverityCTRL.Font = null;
            this.LowSeverityCTRL.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.LowSeverityCTRL.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.LowSeverityCTRL.Name = "LowSeverityCTRL";
            this.LowSeverityCTRL.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.LowSeverityCTRL.ValueChanged += new System.EventHandler(this.LowSeverityCTRL_ValueChanged);
            // 
            // HighSeverityCTRL
            // 
            this.HighSeverityCTRL.AccessibleDescription = null;
            this.HighSeverityCTRL.AccessibleName = null;
            resources.ApplyResources(this.HighSeverityCTRL, "HighSeverityCTRL");
            this.HighSeverityCTRL.Font = null;
            this.HighSeverityCTRL.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.HighSeverityCTRL.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.HighSeverityCTRL.Name = "HighSeverityCTRL";
            this.HighSeverityCTRL.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.HighSeverityCTRL.ValueChanged += new System.EventHandler(this.HighSeverityCTRL_ValueChanged);
            // 
            // LowSeverityLB
            // 
            this.LowSeverityLB.AccessibleDescription = null;
            this.LowSeverityLB.AccessibleName = null;
            resources.ApplyResources(this.LowSeverityLB, "LowSeverityLB");
            this.LowSeverityLB.Font = null;
            this.LowSeverityLB.Name = "LowSeverityLB";
            // 
            // HighSeverityLB
            // 
            this.HighSeverityLB.AccessibleDescription = null;
            this.HighSeverityLB.AccessibleName = null;
            resources.ApplyResources(this.HighSeverityLB, "HighSeverityLB");
            this.HighSeverityLB.Font = null;
            this.HighSeverityLB.Name = "HighSeverityLB";
            // 
            // SimpleEventsLB
            // 
            this.SimpleEventsLB.AccessibleDescription = null;
            this.SimpleEventsLB.AccessibleName = null;
            resources.ApplyResources(this.SimpleEventsLB, "SimpleEventsLB");
            this.SimpleEventsLB.Font = null;
            this.SimpleEventsLB.Name = "SimpleEventsLB";
            // 
            // SimpleEventCHK
            // 
            this.SimpleEventCHK.AccessibleDescription = null;
            this.SimpleEventCHK.AccessibleName = null;
            resources.ApplyResources(this.SimpleEventCHK, "SimpleEventCHK");
            this.SimpleEventCHK.BackgroundImage = null;
            this.SimpleEventCHK.Font = null;
            this.SimpleEventCHK.Name = "SimpleEventCHK";
            this.SimpleEventCHK.CheckedChanged += new System.EventHandler(this.SimpleEventCHK_CheckedChanged);
            // 
            // TrackingEventsCHK
            // 
            this.TrackingEventsCHK.AccessibleDescription = null;
            this.TrackingEventsCHK.AccessibleName = null;
            resources.ApplyResources(this.TrackingEventsCHK, "TrackingEventsCHK");
            this.TrackingEventsCHK.BackgroundImage = null;
            this.TrackingEventsCHK.Font = null;
            this.TrackingEventsCHK.Name = "TrackingEventsCHK";
            this.TrackingEventsCHK.CheckedChanged += new System.EventHandler(this.TrackingEventsCHK_CheckedChanged);
            // 
            // TrackingEventsLB
            // 
            this.TrackingEventsLB.AccessibleDescription = null;
            this.TrackingEventsLB.AccessibleName = null;
            resources.ApplyResources(this.TrackingEventsLB, "TrackingEventsLB");
            this.TrackingEventsLB.Font = null;
            this.TrackingEventsLB.Name = "TrackingEventsLB";
            // 
            // ConditionEventsCHK
            // 
            this.ConditionEventsCHK.AccessibleDescription = null;
            this.ConditionEventsCHK.AccessibleName = null;
            resources.ApplyResources(this.ConditionEventsCHK, "ConditionEventsCHK");
            this.ConditionEventsCHK.BackgroundImage = null;
            this.ConditionEventsCHK.Font = null;
            this.ConditionEventsCHK.Name = "ConditionEventsCHK";
            this.ConditionEventsCHK.CheckedChanged += new System.EventHandler(this.ConditionEventsCHK_CheckedChanged);
            // 
            // ConditionEventsLB
            // 
            this.ConditionEventsLB.AccessibleDescription = null;
            this.ConditionEventsLB.AccessibleName = null;
            resources.ApplyResources(this.ConditionEventsLB, "ConditionEventsLB");
            this.ConditionEventsLB.Font = null;
            this.ConditionEventsLB.Name = "ConditionEventsLB";
            // 
            // SubscriptionFiltersEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.ConditionEventsCHK);
            this.Controls.Add(this.ConditionEventsLB);
            this.Controls.Add(this.TrackingEventsCHK);
            this.Controls.Add(this.TrackingEventsLB);
            this.Controls.Add(this.SimpleEventCHK);
            this.Controls.Add(this.SimpleEventsLB);
            this.Controls.Add(this.LowSeverityCTRL);
            this.Controls.Add(this.HighSeverityCTRL);
            this.Controls.Add(this.LowSeverityLB);
            this.Controls.Add(this.HighSeverityLB);
            this.Font = null;
            this.Name = "SubscriptionFiltersEditor";
            ((System.ComponentModel.ISupportInitialize)(this.LowSeverityCTRL)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighSeverityCTRL)).EndInit();
            this.ResumeLayout(false);

        }


        #endregion
    }

    #endregion
}
