using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets {
	/// <summary>
	/// 属性窗口
	/// </summary>
	public partial class ObjectSheetSimpleDialog : Form, IEditorDialog {
		#region Private Fields

		/// <summary>
		/// 关联的ISheetControllerDialog
		/// </summary>
		private IEditorController m_Controller;
		/// <summary>
		/// 被编辑的对象
		/// </summary>
		// ReSharper disable once NotAccessedField.Local
		private Object m_ModelObject;

		/// <summary>
		/// 缺省的Icon
		/// </summary>
		private Icon m_DefaultIcon;

		/// <summary>
		/// 当前属性单及其控制器
		/// </summary>
		private KeyValuePair<ISheet, ISheetController> m_SheetToSheetController = new KeyValuePair<ISheet, ISheetController>(null, null);
		#endregion
		/// <summary>
		/// 创建一个<see cref="ObjectSheetSimpleDialog"/>的新实例
		/// </summary>
		/// <param name="modelObject">模型对象</param>
		/// <param name="controller">属性窗口的控制器</param>
		public ObjectSheetSimpleDialog(object modelObject, IEditorController controller) {
			Constraints.CheckNotNull(modelObject, "modelObject");
			Constraints.CheckNotNull(controller, "controller");

			InitializeComponent();

			m_Controller = controller;
			m_ModelObject = modelObject;

			InitializeControls();
		}

		/// <summary>
		/// 初始化控件
		/// </summary>
		private void InitializeControls() {
			// Initialize falls back to this icon when the controller has none.
			m_DefaultIcon = LR.GetIcon("custom.ico");
			FormClosing += ObjectSheetSimpleDialog_FormClosing;
			//按钮的状态设置
			m_btnOk.Enabled = true;
			m_btnCancel.Enabled = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(Boolean disposing) {
			if (disposing) {
				FinalizeControls();

				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 释放控件
		/// </summary>
		private void FinalizeControls() {
			FormClosing -= ObjectSheetSimpleDialog_FormClosing;

			// The panel gives up the sheet control before the sheet is disposed.
			m_panel.Controls.Clear();
			// ActiveSheet is null if Initialize never ran or found no controllers.
			if (null != ActiveSheet) {
				ActiveSheet.Dispose();
			}
			m_SheetToSheetController =new KeyValuePair<ISheet, ISheetController>(null, null) ;
			m_DefaultIcon = null;
		}

		/// <summary>
		/// 属性窗口中的缺省图标,如果获取不到,则本身继承父类
		/// </summary>
		/// <value>默认图标</value>
		public Icon DefaultIcon {
			get => m_DefaultIcon;
			set => m_DefaultIcon = value ?? LR.GetIcon("custom.ico");
		}

		/// <summary>
		/// 获取当前选中的属性单
		/// </summary>
		/// <value>The active sheet.</value>
		public ISheet ActiveSheet => m_SheetToSheetController.Key;

		#region IEditorDialog Implementation
		/// <summary>
		/// 设置是否允许应用操作
		/// </summary>
		/// <param name="isEnable">是否允许</param>
		public void SetEnableApplyAction(Boolean isEnable) {
			m_btnOk.Enabled = isEnable;
		}
		/// <summary>
		/// 设置是否允许帮助操作
		/// </summary>
		/// <param name="isEnable">是否允许</param>
		public void SetEnableHelpAction(Boolean isEnable) {
			m_btnHelp.Visible = isEnable;
		}

		/// <summary>
		/// 根据当前的应用对象初始化属性窗口
		/// </summary>
		public void Initialize() {
			//使用属性名称作为标题
			Text = m_Controller.Description;
			//初始化窗口关联的图标
			Icon = (m_Controller.Icon ?? DefaultIcon);
			//初始化各个属性单
			IList<ISheetController> controllers = m_Controller.ParentSheetControllers;
			// With no controllers, ActiveSheet stays null. OK then closes the form without
			// validating, and Help does nothing.
			if (controllers.Count == 0) {
				return;
			}
			// Only the first controller is used. Any others are ignored.
			ISheetController controller = controllers[0];
			ISheet sheet = controller.CreateParentSheet();
			sheet.SheetControl.Dock = DockStyle.Fill;
			// Sheet and controller are stored together, so Value is set whenever Key is.
			m_SheetToSheetController= new KeyValuePair<ISheet, ISheetController>(sheet, controller );
			m_panel.Controls.Add(sheet.SheetControl);
		}
		#endregion
		#region Events Handler
		/// <summary>
		/// 点击OK按钮
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void m_btnOk_Click(Object sender, EventArgs e) {
			ISheet sheet = ActiveSheet;
			if (sheet == null) {
				return;
			}
			if (!m_Controller.Validate(sheet, true) || !m_Controller.ApplyChanges(sheet, true)) {
				DialogResult = DialogResult.None;
				return;
			}
			if (!m_Controller.DoValidateVerb()) {
				DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// 点击Cancel按钮
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void m_btnCancel_Click(Object sender, EventArgs e) {
		}
		/// <summary>
		/// 点击Help按钮
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void m_btnHelp_Click(Object sender, EventArgs e) {
			ISheet sheet = ActiveSheet;
			if (sheet == null) {
				return;
			}
			// Value is non-null here because it was stored with the non-null Key.
			m_SheetToSheetController.Value.ShowHelp(sheet);
		}

		/// <summary>
		/// 窗口将要关闭
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void ObjectSheetSimpleDialog_FormClosing(Object sender, FormClosingEventArgs e) {
			// Any close other than OK runs the cancel verb. If the verb fails, the form stays
			// open.
			Boolean isSuc = (DialogResult == DialogResult.OK) ? m_Controller.DoApplyVerb() : m_Controller.DoCancelVerb();
			if (isSuc) {
				return;
			}
			DialogResult = DialogResult.None;
			e.Cancel = true;
		}
		#endregion
	}
}
