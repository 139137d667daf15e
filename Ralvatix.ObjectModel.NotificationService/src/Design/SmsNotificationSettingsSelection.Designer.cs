namespace Ralvatix.ObjectModel.NotificationService.Design
{
	partial class SmsNotificationSettingsSelection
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmsNotificationSettingsSelection));
			this._listView_settings = new System.Windows.Forms.ListView();
			this._columnHeader_name = new System.Windows.Forms.ColumnHeader();
			this._columnHeader_recipients = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// _listView_settings
			// 
			this._listView_settings.CheckBoxes = true;
			this._listView_settings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this._columnHeader_name,
				this._columnHeader_recipients});
			resources.ApplyResources(this._listView_settings, "_listView_settings");
			this._listView_settings.FullRowSelect = true;
			this._listView_settings.Name = "_listView_settings";
			this._listView_settings.UseCompatibleStateImageBehavior = false;
			this._listView_settings.View = System.Windows.Forms.View.Details;
			this._listView_settings.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnListView_settings_ItemChecked);
			// 
			// _columnHeader_name
			// 
			resources.ApplyResources(this._columnHeader_name, "_columnHeader_name");
			// 
			// _columnHeader_recipients
			// 
			resources.ApplyResources(this._columnHeader_recipients, "_columnHeader_recipients");
			// 
			// SmsNotificationSettingsSelection
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._listView_settings);
			this.Name = "SmsNotificationSettingsSelection";
			this.Load += new System.EventHandler(this.OnSmsNotificationSettingsSelection_Load);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ListView _listView_settings;
		private System.Windows.Forms.ColumnHeader _columnHeader_name;
		private System.Windows.Forms.ColumnHeader _columnHeader_recipients;
	}
}
