/*
 * A drop-down control for editing an integer visibility value made of phase bits. Start stores the
 * editor service and the current value, keeps a copy for cancelling, and shows the value through
 * UpdateControl. The list offers four presets, and the four check boxes set or clear single phase
 * bits. Each handler changes m_visible and then calls UpdateControl, which rewrites the list and
 * check boxes to match, so the value and the controls stay in step. Clicking the list or OK
 * commits and closes the drop-down, and Escape restores the copy and closes; the caller reads the
 * result from Value and calls End to drop the service.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.GraphicEngine.Resources;


namespace Ralvatix.GraphicEngine
{
	public class VisibleEditor : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.ComponentModel.Container components = null;
		public int Value { get { return(m_visible); } }

		/// <summary>
		/// Значение
		/// </summary>
		int m_visible=VisibleParam.Always;
		/// <summary>
		/// Предыдущее значение
		/// </summary>
		int m_oldVisible;
		/// <summary>
		/// Рабочий список
		/// </summary>
		private System.Windows.Forms.ListBox listBox;
		/// <summary>
		/// Фаза 1
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox_Phase1;
		/// <summary>
		/// Фаза 2
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox_Phase2;
		/// <summary>
		/// Фаза 3
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox_Phase3;
		/// <summary>
		/// Фаза 4
		/// </summary>
		private System.Windows.Forms.CheckBox checkBox_Phase4;
		UIVisibleTypeEditor m_editor;
		/// <summary>
		/// Кнопка завершения
		/// </summary>
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Design.IWindowsFormsEditorService m_edSrv;

		/// <summary>
		/// Fills the list in the order that UpdateControl and listBox_SelectedIndexChanged use as
		/// indices: 0 always, 1 none, 2 blink, 3 fast blink.
		/// </summary>
		public VisibleEditor(UIVisibleTypeEditor editor) {
			InitializeComponent();
			m_editor=null;
			m_editor=editor;

			listBox.Items.Clear();
			listBox.Items.Add(Strings.Visible_True);
			listBox.Items.Add(Strings.Visible_No);
			listBox.Items.Add(Strings.Visible_Blink);
			listBox.Items.Add(Strings.Visible_FastBink);
		}

		public void Start(System.Windows.Forms.Design.IWindowsFormsEditorService service, object value) {
			m_edSrv=service;
			// A value that is not an int leaves m_visible as it was and sets the cancel copy to
			// VisibleParam.Always.
			if(value is int) {
				m_visible=(int)value;
				m_oldVisible=m_visible;
			}
			else {
				m_oldVisible=VisibleParam.Always;
			}
			UpdateControl();
		}

		public void End() {
			m_edSrv=null;
		}

		/// <summary>
		/// Needs m_edSrv set by Start. A false saveValue restores the value captured there before
		/// closing.
		/// </summary>
		void Teardown(bool saveValue) {
			if(saveValue==false) {
				m_visible=m_oldVisible;
			}
			m_edSrv.CloseDropDown() ;
		}

		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			// Escape is handled here as a cancel, so it never reaches the base dialog-key
			// processing.
			if (keyData == Keys.Escape) {
				Teardown(false) ;
				return(true);
			}
			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisibleEditor));
			this.listBox = new System.Windows.Forms.ListBox();
			this.checkBox_Phase1 = new System.Windows.Forms.CheckBox();
			this.checkBox_Phase2 = new System.Windows.Forms.CheckBox();
			this.checkBox_Phase3 = new System.Windows.Forms.CheckBox();
			this.checkBox_Phase4 = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBox
			// 
			resources.ApplyResources(this.listBox, "listBox");
			this.listBox.Name = "listBox";
			this.listBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listBox_MouseUp);
			this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// checkBox_Phase1
			// 
			resources.ApplyResources(this.checkBox_Phase1, "checkBox_Phase1");
			this.checkBox_Phase1.Name = "checkBox_Phase1";
			this.checkBox_Phase1.CheckedChanged += new System.EventHandler(this.checkBox_Phase1_CheckedChanged);
			// 
			// checkBox_Phase2
			// 
			resources.ApplyResources(this.checkBox_Phase2, "checkBox_Phase2");
			this.checkBox_Phase2.Name = "checkBox_Phase2";
			this.checkBox_Phase2.CheckedChanged += new System.EventHandler(this.checkBox_Phase2_CheckedChanged);
			// 
			// checkBox_Phase3
			// 
			resources.ApplyResources(this.checkBox_Phase3, "checkBox_Phase3");
			this.checkBox_Phase3.Name = "checkBox_Phase3";
			this.checkBox_Phase3.CheckedChanged += new System.EventHandler(this.checkBox_Phase3_CheckedChanged);
			// 
			// checkBox_Phase4
			// 
			resources.ApplyResources(this.checkBox_Phase4, "checkBox_Phase4");
			this.checkBox_Phase4.Name = "checkBox_Phase4";
			this.checkBox_Phase4.CheckedChanged += new System.EventHandler(this.checkBox_Phase4_CheckedChanged);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// groupBox1
			// 
			this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
			this.groupBox1.Controls.Add(this.buttonOk);
			this.groupBox1.Controls.Add(this.checkBox_Phase2);
			this.groupBox1.Controls.Add(this.checkBox_Phase4);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.checkBox_Phase3);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.checkBox_Phase1);
			this.groupBox1.Controls.Add(this.label3);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// buttonOk
			// 
			resources.ApplyResources(this.buttonOk, "buttonOk");
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// VisibleEditor
			// 
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.listBox);
			this.Name = "VisibleEditor";
			resources.ApplyResources(this, "$this");
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		//обновление состояний на основании значения видимости
		void UpdateControl() {
			// Setting Checked or SelectedIndex to a new value raises CheckedChanged or
			// SelectedIndexChanged, whose handlers change m_visible and call back into this
			// method. Setting a control to the value it already holds raises no event, so the
			// nested calls stop once every control matches.
			if(m_visible==VisibleParam.Always) {
				listBox.SelectedIndex=0;
				checkBox_Phase1.Checked=true;
				checkBox_Phase2.Checked=true;
				checkBox_Phase3.Checked=true;
				checkBox_Phase4.Checked=true;
			}
			else {
				if(m_visible==VisibleParam.None) {
					listBox.SelectedIndex=1;
					checkBox_Phase1.Checked=false;
					checkBox_Phase2.Checked=false;
					checkBox_Phase3.Checked=false;
					checkBox_Phase4.Checked=false;
				}
				else {
					if(m_visible==VisibleParam.Blink) {
						listBox.SelectedIndex=2;
						checkBox_Phase1.Checked=true;
						checkBox_Phase2.Checked=true;
						checkBox_Phase3.Checked=false;
						checkBox_Phase4.Checked=false;
					}
					else {
						if(m_visible==VisibleParam.FastBlink) {
							listBox.SelectedIndex=3;
							checkBox_Phase1.Checked=true;
							checkBox_Phase2.Checked=false;
							checkBox_Phase3.Checked=true;
							checkBox_Phase4.Checked=false;
						}
						else {
							// A combination that matches no preset clears the list selection. The
							// resulting SelectedIndexChanged sees -1, matches no case there and
							// leaves m_visible unchanged.
							listBox.SelectedIndex=-1;
							if((m_visible&VisibleParam.Phase1)==0) {
								checkBox_Phase1.Checked=false;
							}
							else {
								checkBox_Phase1.Checked=true;
							}

							if((m_visible&VisibleParam.Phase2)==0) {
								checkBox_Phase2.Checked=false;
							}
							else {
								checkBox_Phase2.Checked=true;
							}

							if((m_visible&VisibleParam.Phase3)==0) {
								checkBox_Phase3.Checked=false;
							}
							else {
								checkBox_Phase3.Checked=true;
							}

							if((m_visible&VisibleParam.Phase4)==0) {
								checkBox_Phase4.Checked=false;
							}
							else {
								checkBox_Phase4.Checked=true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Фаза 1
		/// </summary>
		private void checkBox_Phase1_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkBox_Phase1.Checked) {
				// Only this phase bit changes; UpdateControl then shows a preset if the resulting
				// bits equal one, or else the custom pattern.
				m_visible|=VisibleParam.Phase1;
			}
			else {
				m_visible&=~VisibleParam.Phase1;
			}
			UpdateControl();
		}

		/// <summary>
		/// Фаза 2
		/// </summary>
		private void checkBox_Phase2_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkBox_Phase2.Checked) {
				m_visible|=VisibleParam.Phase2;
			}
			else {
				m_visible&=~VisibleParam.Phase2;
			}
			UpdateControl();
		}

		/// <summary>
		/// Фаза 3
		/// </summary>
		private void checkBox_Phase3_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkBox_Phase3.Checked) {
				m_visible|=VisibleParam.Phase3;
			}
			else {
				m_visible&=~VisibleParam.Phase3;
			}
			UpdateControl();
		}

		/// <summary>
		/// Фаза 4
		/// </summary>
		private void checkBox_Phase4_CheckedChanged(object sender, System.EventArgs e)
		{
			if(checkBox_Phase4.Checked) {
				m_visible|=VisibleParam.Phase4;
			}
			else {
				m_visible&=~VisibleParam.Phase4;
			}
			UpdateControl();
		}

		private void listBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Indices outside 0 to 3, including the -1 set by UpdateControl, leave m_visible
			// unchanged.
			if(listBox.SelectedIndex==0) {
				m_visible=VisibleParam.Always;
			}
			else {
				if(listBox.SelectedIndex==1) {
					m_visible=VisibleParam.None;
				}
				else {
					if(listBox.SelectedIndex==2) {
						m_visible=VisibleParam.Blink;
					}
					else {
						if(listBox.SelectedIndex==3) {
							m_visible=VisibleParam.FastBlink;
						}
					}
				}
			}
			UpdateControl();
		}

		/// <summary>
		/// A release on the list commits the value already set by the selection change and closes,
		/// so picking a preset ends the edit.
		/// </summary>
		private void listBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Teardown(true);
		}

		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			// Commits the value, possibly changed through the check boxes, and closes the
			// drop-down.
			Teardown(true);
		}
	}
}
