/*
 * A form that hosts an ActiveAlarmConditionsWindow as its only child control. It restores the
 * form's saved window state on load, and on close saves that state together with the inner
 * window's columns. IsShowTree forwards to the inner window and calls ShowTree or HideTree only
 * when the requested value differs from the current one.
 */
using System;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design
{
	public class ActiveAlarmsForm : System.Windows.Forms.Form
	{
		#region Designer generated code

		System.ComponentModel.IContainer components;
		ActiveAlarmConditionsWindow m_alarmsWindow;

		public ActiveAlarmsForm()
		{
			InitializeComponent();
		}
		public bool IsShowTree
		{
			get { return m_alarmsWindow.IsShowTree; }
			set
			{
				if (value == IsShowTree) return;
				if (value)
					m_alarmsWindow.ShowTree();
				else
					m_alarmsWindow.HideTree();
			}
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AlarmsWindowStateHelper.LoadWindowState(this, "Ralvatix.ObjectModel");
		}
		protected override void OnClosed(EventArgs e)
		{
			// State is saved under the same key that OnLoad reads, before base.OnClosed runs.
			AlarmsWindowStateHelper.SaveWindowState(this, "Ralvatix.ObjectModel");
		    m_alarmsWindow.SaveColumns();
			base.OnClosed(e);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveAlarmsForm));
			this.m_alarmsWindow = new ActiveAlarmConditionsWindow();
			this.SuspendLayout();
			// 
			// m_alarmsWindow
			// 
			this.m_alarmsWindow.AccessibleDescription = null;
			this.m_alarmsWindow.AccessibleName = null;
			resources.ApplyResources(this.m_alarmsWindow, "m_alarmsWindow");
			this.m_alarmsWindow.BackgroundImage = null;
			this.m_alarmsWindow.Font = null;
			this.m_alarmsWindow.Name = "m_alarmsWindow";
			// 
			// $this
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.m_alarmsWindow);
			this.DoubleBuffered = true;
			this.Font = null;
			this.Name = "ActiveAlarmsForm";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
