/*
 * Edits a model object through an IObjectSheetsDialogController, showing one sheet per sheet
 * controller in an ObjectSheetContainerControl, with OK, Cancel and Help buttons. Initialize fills
 * the image list, asks each controller to create its sheet, adds the sheet to the container under
 * the controller's Description and maps the sheet back to its controller. The container's
 * BeforeSheetChange and AfterSheetChange callbacks land in BeforeSelectSheet and AfterSelectSheet,
 * which look up the controllers and pass deselect and select notices on. OK validates and applies
 * the active sheet, and FormClosing runs the apply or cancel verb, keeping the form open when that
 * fails.
 */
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
    public partial class ObjectSheetsDialog : Form,  IEditorDialog {
        #region Private Fields

        /// <summary>
        /// 关联的ISheetControllerDialog
        /// </summary>
        private IObjectSheetsDialogController m_Controller;
        /// <summary>
        /// 被编辑的对象
        /// </summary>
        // ReSharper disable once NotAccessedField.Local
        private Object m_ModelObject;

        /// <summary>
        /// 用于SheetTree的ImageList
        /// </summary>
        private ImageList m_ImageList;

        /// <summary>
        /// ISheet对ISheetController的映射
        /// </summary>
        private readonly IDictionary<ISheet, ISheetController> m_SheetToSheetControllerMap = new Dictionary<ISheet, ISheetController>();

        /// <summary>
        /// 缺省的Icon
        /// </summary>
        private Icon m_DefaultIcon;
        #endregion

        /// <summary>
        /// 当选择属性单前触发
        /// </summary>
        [Browsable(false)]
        public event EventHandler<BeforeSelectObjectEventArgs<KeyValuePair<ISheet, ISheetController>>> BeforeSelectSheetChanged;
        /// <summary>
        /// 当选择属性单后触发
        /// </summary>
        [Browsable(false)]
        public event EventHandler<AfterSelectObjectEventArgs<KeyValuePair<ISheet, ISheetController>>> AfterSelectSheetChanged;

        /// <summary>
        /// 创建一个<see cref="ObjectSheetsDialog"/>的新实例
        /// </summary>
        /// <param name="modelObject">模型对象</param>
        /// <param name="controller">属性窗口的控制器</param>
        public ObjectSheetsDialog(object modelObject, IObjectSheetsDialogController controller) {
            Constraints.CheckNotNull(modelObject, "modelObject");
            Constraints.CheckNotNull(controller, "controller");

            // Designer setup comes first, because InitializeControls wires up the container
            // control created there.
            InitializeComponent();

            m_Controller = controller;
            m_ModelObject = modelObject;

            InitializeControls();
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeControls() {
            m_DefaultIcon = LR.GetIcon("custom.ico");
            // This list keeps ImageList's default color depth. Initialize fills it and hands it to
            // the container's tree.
            m_ImageList = new ImageList {
                ImageSize = new Size(16, 16),
                TransparentColor = Color.Transparent
            };

            // Plain assignment replaces any callback set earlier on the container;
            // FinalizeControls sets both back to null.
            m_propertySheetContainerControl.BeforeSheetChange = BeforeSelectSheet;
            m_propertySheetContainerControl.AfterSheetChange = AfterSelectSheet;
            FormClosing += ObjectSheetsDialog_FormClosing;
            //按钮的状态设置
            m_OKButton.Enabled = true;
            m_cancelButton.Enabled = true;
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
            FormClosing -= ObjectSheetsDialog_FormClosing;
            //解除引用
            m_propertySheetContainerControl.AfterSheetChange = null;
            // The callbacks are cleared before the sheets are removed, so removing sheets cannot
            // reach BeforeSelectSheet or AfterSelectSheet while the dialog is being disposed.
            m_propertySheetContainerControl.BeforeSheetChange = null;
            //移除子项
            m_propertySheetContainerControl.Sheets.Clear();
            // The map is emptied after the container's sheets are cleared, so no sheet keeps a
            // link to its controller through this dialog.
            m_SheetToSheetControllerMap.Clear();

            //释放解决方案树的图片列表
            m_propertySheetContainerControl.SheetTreeImageList = null;
            // The list is detached from the container's tree before its images are cleared and it
            // is disposed.
            m_ImageList.Images.Clear();
            m_ImageList.Dispose();

            m_DefaultIcon = null;
        }

        /// <summary>
        /// 属性窗口中的缺省图标,如果获取不到,则本身继承父类
        /// </summary>
        /// <value>默认图标</value>
        public Icon DefaultIcon {
            get => m_DefaultIcon;
	        // Setting null reloads the same custom.ico icon that InitializeControls loads.
	        set => m_DefaultIcon = value ?? LR.GetIcon("custom.ico");
        }

        /// <summary>
        /// 获取当前选中的属性单
        /// </summary>
        /// <value>The active sheet.</value>
        public ISheet ActiveSheet => m_propertySheetContainerControl.ActiveSheet;

        #region Select Sheet Implementation
        /// <summary>
        /// 通知选择属性单前
        /// </summary>
        /// <param name="isSelecting">如果为True则表示在选择,否则表示在取消选择</param>
        /// <param name="sheet">属性单</param>
        /// <param name="controller">属性单的控制器</param>
        /// <returns>True则表示取消操作,否则继续执行</returns>
        private Boolean NotifyBeforeSelectSheet(Boolean isSelecting, ISheet sheet, ISheetController controller) {
            //如果没有控制器,则本身实现暴露事件
            if (null == m_Controller) {
                //首先看看是不是被禁用了
                EventHandler<BeforeSelectObjectEventArgs<KeyValuePair<ISheet, ISheetController>>> handler = BeforeSelectSheetChanged;
                // The event is read once into handler, so the null check and the call use the same
                // delegate. In the controller branch the result is negated, so a controller
                // returning false cancels.
                if (null == handler) {
                    return false;
                }
                // e.Cancel is returned as is, keeping this method's rule that true means cancel
                // the switch.
                var e = new BeforeSelectObjectEventArgs<KeyValuePair<ISheet, ISheetController>>(isSelecting, new KeyValuePair<ISheet, ISheetController>(sheet, controller)) ;
                handler(this, e);
                return e.Cancel;
            }
            //否则利用控制器来响应
            return !m_Controller.BeforeSelectSheet(isSelecting, sheet, controller);
        }
        /// <summary>
        /// 通知选择属性单后
        /// </summary>
        /// <param name="isSelected">如果为True则表示已经选择,否则表示取消选择</param>
        /// <param name="sheet">属性单</param>
        /// <param name="controller">属性单的控制器</param>
        private void NotifyAfterSelectSheet(Boolean isSelected, ISheet sheet, ISheetController controller) {
            //如果没有控制器,则本身实现暴露事件
            if (null == m_Controller) {
                //首先看看是不是被禁用了
                EventHandler<AfterSelectObjectEventArgs<KeyValuePair<ISheet, ISheetController>>> handler = AfterSelectSheetChanged;
                // Mirrors the before-notice: handlers get an AfterSelectObjectEventArgs pairing
                // the sheet with its controller, and there is nothing to cancel.
                if (null != handler) {
                    handler(this, new AfterSelectObjectEventArgs<KeyValuePair<ISheet, ISheetController>>(isSelected, new KeyValuePair<ISheet, ISheetController>(sheet, controller)));
                }
            }
            else {
                //否则利用控制器来响应
                m_Controller.AfterSelectSheet(isSelected, sheet, controller);
            }
        }
        /// <summary>
        /// 此方法只会在由用户界面驱动时才会被调用
        /// </summary>
        /// <returns>True则表示取消切换</returns>
        /// <param name="oldSheet">切换前的属性单</param>
        /// <param name="newSheet">切换后的属性单</param>
        public Boolean BeforeSelectSheet(ISheet oldSheet, ISheet newSheet) {
            // With neither an old nor a new sheet there is nothing to notify, so the switch is
            // allowed.
            if ((oldSheet == null) && (newSheet == null)) {
                return false;
            }

            //先要取消旧的选项
            Boolean cancel = false;
            //是否取消切换
            ISheetController oldController = null;
            ISheetController newController = null;

            if (oldSheet != null) {
                // A sheet missing from the map leaves its controller null, and its notices below
                // are skipped.
                m_SheetToSheetControllerMap.TryGetValue(oldSheet, out oldController);
            }
            if (newSheet != null) {
                m_SheetToSheetControllerMap.TryGetValue(newSheet, out newController);
            }

            // First the old sheet is asked to give up the selection, then the new sheet is asked
            // to take it, and only when both agree is the old sheet told it is deselected. The new
            // sheet's after-notice comes later from AfterSelectSheet. For example, with old A and
            // new B, if A refuses then B is never asked and true is returned.
            if (oldController != null) {
                cancel = NotifyBeforeSelectSheet(false, oldSheet, oldController);
            }

            if ((newController != null) && !cancel) {
                cancel = NotifyBeforeSelectSheet(true, newSheet, newController);
            }

            if ((oldController != null) && !cancel) {
                //通知旧的属性单已取消选择
                NotifyAfterSelectSheet(false, oldSheet, oldController);
            }
            // The container's BeforeSelect uses this value as e.Cancel, so true keeps the tree on
            // the old node.
            return cancel;
        }
        /// <summary>
        /// 此方法只会在由用户界面驱动时才会被调用
        /// </summary>
        /// <param name="newSheet">切换后的属性单</param>
        public void AfterSelectSheet(ISheet newSheet) {
            // The container calls this only after it has switched to a real sheet, because
            // sheet-less nodes return before AfterSheetChange. The null check covers direct calls.
            if (newSheet == null) {
                return;
            }

            ISheetController newController;
            // A sheet without a mapped controller gets no after-notice.
            if (!m_SheetToSheetControllerMap.TryGetValue(newSheet, out newController)) {
                return;
            }

            //最后只要通知切换后
            NotifyAfterSelectSheet(true, newSheet, newController);
        }

        #endregion
        #region IEditorDialog Implementation
        /// <summary>
        /// 设置是否允许应用操作
        /// </summary>
        /// <param name="isEnable">是否允许</param>
        public void SetEnableApplyAction(Boolean isEnable) {
            // Disabling OK does not disable the Enter key path in a way this code checks; OK is
            // the form's AcceptButton.
            m_OKButton.Enabled = isEnable;
        }
        /// <summary>
        /// 设置是否允许帮助操作
        /// </summary>
        /// <param name="isEnable">是否允许</param>
        public void SetEnableHelpAction(Boolean isEnable) {
            // Help is hidden rather than disabled.
            m_helpButton.Visible = isEnable;
        }

        /// <summary>
        /// 根据当前的应用对象初始化属性窗口
        /// </summary>
        public void Initialize() {
            //ImageID为0作为对话框本身的ImageID
            m_ImageList.Images.Add(m_DefaultIcon);

            //使用属性名称作为标题
            Text = m_Controller.Description;
            //初始化窗口关联的图标
            Icon = (m_Controller.Icon ?? DefaultIcon);
            //初始化各个属性单
            //初始化树视图的图片列表
            m_propertySheetContainerControl.SheetTreeImageList = m_ImageList;
            //ImageID从窗口起始
            Int32 iD = m_ImageList.Images.Count;
            //遍历属性单控制器
            IList<ISheetController> controllers = m_Controller.ParentSheetControllers;
            // Image 0 is the default icon added above, so sheet icons start at index 1. With two
            // controllers, the first sheet uses image 1 and the second image 2; iD++ keeps each
            // index equal to the position of the image just added.
            foreach (var controller in controllers) {
                //增加到列表并取ImageID
                m_ImageList.Images.Add(controller.Icon ?? DefaultIcon);
                //增加属性单
                ISheet sheet = controller.CreateParentSheet();
                // Each sheet fills the area the container gives it.
                sheet.SheetControl.Dock = DockStyle.Fill;
                // The controller's Description goes to the container's sheet collection together
                // with the image index.
                m_propertySheetContainerControl.Sheets.Add(sheet, controller.Description, iD++);
                // This map is how BeforeSelectSheet, AfterSelectSheet and OnHelpButton find the
                // controller that created a sheet.
                m_SheetToSheetControllerMap[sheet] = controller;
            }
        }
        #endregion
        #region Events Handler
        /// <summary>
        /// 点击OK按钮
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void OnOKButton(Object sender, EventArgs e) {
            // Only the sheet currently shown is validated and applied. With no active sheet the
            // click returns early, the button's DialogResult.OK stands, and FormClosing runs the
            // apply verb.
            ISheet sheet = ActiveSheet;
            if (sheet == null) {
                return;
            }
            if (!m_Controller.Validate(sheet, true) || !m_Controller.ApplyChanges(sheet, true)) {
                // The button sets DialogResult.OK before Click is raised; resetting it to None
                // here keeps the form open.
                DialogResult = DialogResult.None;
                return;
            }
            // Runs only after the active sheet has passed validation and its changes were applied.
            if (!m_Controller.DoValidateVerb()) {
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// 点击Cancel按钮
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void OnCancelButton(Object sender, EventArgs e) {
        }
        /// <summary>
        /// 点击Help按钮
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void OnHelpButton(Object sender, EventArgs e) {
            ISheet sheet = ActiveSheet;
            if (sheet == null) {
                return;
            }
            // The map indexer requires the active sheet to have been added through Initialize.
            m_SheetToSheetControllerMap[sheet].ShowHelp(sheet);
        }

        /// <summary>
        /// 窗口将要关闭
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void ObjectSheetsDialog_FormClosing(Object sender, FormClosingEventArgs e) {
            // Any close other than OK, including the title-bar close, runs the cancel verb; a
            // false result sets DialogResult to None and cancels the close, so the form stays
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
