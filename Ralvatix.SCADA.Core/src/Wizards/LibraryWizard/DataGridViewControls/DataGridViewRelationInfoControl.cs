/*
 * Provides a DataGridView cell editor for RelationInfo values: a drop-down combo whose drop-down
 * part is a RelationInfoControl listing related schemes with check boxes, an orientation choice
 * and an autosize flag. The grid pushes a value in through EditingControlFormattedValue, which
 * shows its text and loads it into the inner control. User edits change the inner control's
 * working object, which then raises InfoValueChanged carrying a clone. The outer control stores
 * that clone, rebuilds its caption, marks itself dirty and tells the grid the current cell is
 * dirty. The inner control detaches its handlers in Reset and reattaches them only after loading,
 * so filling its controls raises no change notifications.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.SCADA.Core.Mnemoschemes;

using ADGV = Ralvatix.SCADA.Core.Resources.Strings;

namespace Ralvatix.SCADA.Core.Wizards.LibraryWizard.DataGridViewControls
{
	/// <summary>
	/// The collapsed caption is Value.ToString(). It is painted by OnPaintValue, and the drop-down
	/// hosts the RelationInfoControl created in Init.
	/// </summary>
	public sealed class DataGridViewRelationInfoControl : CustomDropDownComboBox, IDataGridViewEditingControl
	{
	    #region Поля
	    private RelationInfo m_value;
		private IContainer components;
		#endregion

		#region Конструктор и деструктор
		public DataGridViewRelationInfoControl()
		{
			InitializeComponent();
            Init();
		}

		/// <summary>
		/// Final unsubscribes from the inner editor and disposes it before the designer components,
		/// and only when disposing explicitly.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
			    Final();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
		}
		#endregion

		#region Вспомогательные свойства
        private RelationInfo Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
		#endregion

		#region Вспомогательные поля
		private ToolTip m_infoTooltip;
		private RelationInfoControl m_valueEditorControl;
		#endregion

		#region Вспомогательные методы
        private void Init()
        {
            m_infoTooltip = new ToolTip();

            m_valueEditorControl = new RelationInfoControl();
            m_valueEditorControl.InfoValueChanged += m_valueEditorControl_InfoValueChanged;

            DropDownControl = m_valueEditorControl;
            Text = String.Empty;
        }
        /// <summary>
        /// The drop-down reference is cleared before the editor is disposed, so the base combo no
        /// longer points at a disposed control.
        /// </summary>
        private void Final()
        {
            m_infoTooltip.Dispose();

            m_valueEditorControl.InfoValueChanged -= m_valueEditorControl_InfoValueChanged;
            DropDownControl = null;
            m_valueEditorControl.Dispose();
        }
        
		/// <summary>
		/// The caption is drawn on one line with an ellipsis. The tooltip, refreshed on every
		/// paint, carries the full text that may be cut off.
		/// </summary>
		protected override void OnPaintValue(Graphics g, Rectangle boundingBox)
		{
		    g.FillRectangle(Brushes.White, boundingBox);
            TextRenderer.DrawText(g, Text, SystemFonts.DialogFont, boundingBox, Color.Black, TextFormatFlags.SingleLine | TextFormatFlags.WordEllipsis);
            m_infoTooltip.SetToolTip(this, Text);
		}

        /// <summary>
        /// The dirty flag is what EditingControlValueChanged reports to the grid.
        /// NotifyCurrentCellDirty makes the grid treat the cell as edited, and it is skipped when
        /// the control is not hosted in a grid.
        /// </summary>
        private void OnValueChanged()
		{
		    m_isDirty = true;
            Text = Value.ToString();

            var dgv = EditingControlDataGridView;
            if (dgv != null) dgv.NotifyCurrentCellDirty(true);
		}
		#endregion

        #region Overrides
        /// <summary>
        /// The drop-down editor follows the cell width; the null check covers size changes raised
        /// before Init has created the editor.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (m_valueEditorControl != null) m_valueEditorControl.Tuning(null, Size);
        }
        #endregion

        #region RelationInfoControl
        /// <summary>
        /// Text is cleared first. A null value leaves the caption empty and keeps the previous
        /// Value, so only a non-null value marks the cell dirty.
        /// </summary>
        private void m_valueEditorControl_InfoValueChanged(object sender, InfoValueEventArgs e)
        {
            Text = string.Empty;
            if (e.Value != null)
            {
                Value = e.Value;
                OnValueChanged();
            }
            
            Invalidate();
        }
        #endregion

        #region IDataGridViewEditingControl Members
        private int m_dgvCurrentRowIndex;
        private DataGridView m_dgv;
        private bool m_isDirty;
        /// <summary>
        /// The grid's cell style is not applied as such. The editor takes this control's current
        /// font and size, with its width clamped by Tuning.
        /// </summary>
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            m_valueEditorControl.Tuning(Font, Size);
        }
        public DataGridView EditingControlDataGridView
        {
            get { return m_dgv; }
            set { m_dgv = value; }
        }
        public object EditingControlFormattedValue
        {
            get { return Value; }
            // A null argument is rejected by CheckNotNull. A non-RelationInfo object sets the
            // value to null and returns without touching the caption or editor. Loading a value
            // does not set the dirty flag, so only user edits count as changes.
            set
            {
                Constraints.CheckNotNull(value, "value");
                m_value = value as RelationInfo;
                if (m_value == null) return;

                Text = m_value.ToString();
                m_valueEditorControl.LoadValue(m_value);
            }
        }
        public int EditingControlRowIndex
        {
            get { return m_dgvCurrentRowIndex; }
            set { m_dgvCurrentRowIndex = value; }
        }
        public bool EditingControlValueChanged
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }
        /// <summary>
        /// Modifiers are masked off first, so Shift+Left becomes Left and returns true. Arrows,
        /// Home and End stay with this control; any other key reaches it only when the grid does
        /// not want it.
        /// </summary>
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            Keys kd = keyData & Keys.KeyCode;
            return (
                (kd == Keys.Left)
                || (kd == Keys.Up)
                || (kd == Keys.Right)
                || (kd == Keys.Down)
                || (kd == Keys.Home)
                || (kd == Keys.End)) || (!dataGridViewWantsInputKey);
        }
        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }
        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }
        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }
        #endregion
	}

    ///
    /// Класс визуального управления информацией о схемах, находящихся на заднем плане текущей мнемосхемы.
    /// Используется особым образом: с точки зрения редактора это составной тип данных, но его не возможно
    /// редактировать в стандартном табличном контроле, поэтому предусмотрен отдельный контрол для
    /// ввода значения (этот класс) и его в терминах компонента DataGridViewRelationInfoControl. А
    /// компонент DataGridViewRelationInfoControl в этом случае использутся в качестве стандартного контрола
    /// в ячейках табличного контрола.
    /// 

	public class RelationInfoControl : UserControl
	{
	    #region Events
        [Browsable(false)]
        public event EventHandler<InfoValueEventArgs> InfoValueChanged;
        #endregion

        #region Поля
		private ThumbnailPreview m_thumbnailPreview;
        /// <summary>
        /// The RelationInfo passed to LoadValue, held by reference. The event handlers write
        /// straight into it, while listeners receive clones.
        /// </summary>
        private RelationInfo m_riForEditSession;

		private IContainer components;
		private ListView ctrl_ListViewMnemos;
		private Label ctrl_LabelOrientation;
		private ComboBox ctrl_ComboBoxOrientation;
		private CheckBox ctrl_CheckBoxAutoSize;
		private ColumnHeader cmpt_lwColumnScene;
		#endregion

		#region Конструктор и деструктор
		public RelationInfoControl()
		{
			InitializeComponent();
            Init();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                Final();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(RelationInfoControl));
			ctrl_ListViewMnemos = new ListView();
			cmpt_lwColumnScene = new ColumnHeader();
			ctrl_LabelOrientation = new Label();
			ctrl_ComboBoxOrientation = new ComboBox();
			ctrl_CheckBoxAutoSize = new CheckBox();
			SuspendLayout();
			// 
			// ctrl_ListViewMnemos
			// 
			resources.ApplyResources(ctrl_ListViewMnemos, "ctrl_ListViewMnemos");
			ctrl_ListViewMnemos.CheckBoxes = true;
			ctrl_ListViewMnemos.Columns.AddRange(new ColumnHeader[] { cmpt_lwColumnScene });
			ctrl_ListViewMnemos.GridLines = true;
			ctrl_ListViewMnemos.HeaderStyle = ColumnHeaderStyle.None;
			ctrl_ListViewMnemos.MultiSelect = false;
			ctrl_ListViewMnemos.Name = "ctrl_ListViewMnemos";
			ctrl_ListViewMnemos.ShowGroups = false;
			ctrl_ListViewMnemos.UseCompatibleStateImageBehavior = false;
			ctrl_ListViewMnemos.View = View.Details;
			// 
			// cmpt_lwColumnScene
			// 
			resources.ApplyResources(cmpt_lwColumnScene, "cmpt_lwColumnScene");
			// 
			// ctrl_LabelOrientation
			// 
			resources.ApplyResources(ctrl_LabelOrientation, "ctrl_LabelOrientation");
			ctrl_LabelOrientation.Name = "ctrl_LabelOrientation";
			// 
			// ctrl_ComboBoxOrientation
			// 
			resources.ApplyResources(ctrl_ComboBoxOrientation, "ctrl_ComboBoxOrientation");
			ctrl_ComboBoxOrientation.DropDownStyle = ComboBoxStyle.DropDownList;
			ctrl_ComboBoxOrientation.FormattingEnabled = true;
			ctrl_ComboBoxOrientation.Name = "ctrl_ComboBoxOrientation";
			// 
			// ctrl_CheckBoxAutoSize
			// 
			resources.ApplyResources(ctrl_CheckBoxAutoSize, "ctrl_CheckBoxAutoSize");
			ctrl_CheckBoxAutoSize.Name = "ctrl_CheckBoxAutoSize";
			ctrl_CheckBoxAutoSize.UseVisualStyleBackColor = true;
			// 
			// RelationInfoControl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(ctrl_CheckBoxAutoSize);
			Controls.Add(ctrl_ComboBoxOrientation);
			Controls.Add(ctrl_LabelOrientation);
			Controls.Add(ctrl_ListViewMnemos);
			MinimumSize = new Size(350, 250);
			Name = "RelationInfoControl";
			ResumeLayout(false);
			PerformLayout();
		}
        #endregion

        #region Public
        /// <summary>
        /// A null font keeps the current fonts and the height is ignored. The width is clamped to
        /// the minimum: 200 gives 350, 400 stays 400.
        /// </summary>
        public void Tuning(Font font, Size size)
        {
            if (font != null)
            {
                ctrl_ComboBoxOrientation.Font = ctrl_ListViewMnemos.Font = ctrl_LabelOrientation.Font = ctrl_CheckBoxAutoSize.Font = font;
            }

            Width = size.Width <= MinimumSize.Width ? MinimumSize.Width : size.Width;
        }
		#endregion

        #region Вспомогательные
        /// <summary>
        /// The combo is filled with EnumBinder items for PrimitiveOrientation in collection order.
        /// LoadValue selects by the orientation's integer value used as an index, so this order
        /// must line up with the enum values.
        /// </summary>
        private void Init()
        {
            m_thumbnailPreview = new ThumbnailPreview();

            ctrl_ListViewMnemos.View = View.Details;
            ctrl_ListViewMnemos.SmallImageList = ViewController.SmallImageList;
            ctrl_ListViewMnemos.ShowItemToolTips = false;
            ctrl_ListViewMnemos.CheckBoxes = true;

            var collection = EnumBinder.GetCollection(typeof(PrimitiveOrientation));
            foreach (EnumBinder item in collection)
                ctrl_ComboBoxOrientation.Items.Add(item);

            Reset();
        }
        private void Final()
        {
            Reset();
            m_thumbnailPreview.Dispose();
        }

        /// <summary>
        /// Handlers are removed before clearing, so emptying the list and resetting the combo and
        /// check box cannot write into the edit session. Removing a handler that is not attached
        /// does nothing, so Reset can run repeatedly.
        /// </summary>
        private void Reset()
        {
            ctrl_ListViewMnemos.MouseMove -= ctrl_ListViewMnemos_MouseMove;
            ctrl_ListViewMnemos.ItemChecked -= ctrl_ListViewMnemos_ItemChecked;

            ctrl_ComboBoxOrientation.SelectedIndexChanged -= ctrl_ComboBoxOrientation_SelectedIndexChanged;
            ctrl_CheckBoxAutoSize.CheckedChanged -= ctrl_CheckBoxAutoSize_CheckedChanged;

            ctrl_ListViewMnemos.BeginUpdate();
            ctrl_ListViewMnemos.Items.Clear();
            ctrl_ListViewMnemos.EndUpdate();

            ctrl_ComboBoxOrientation.SelectedIndex = -1;
            ctrl_CheckBoxAutoSize.Checked = false;
        }

        /// <summary>
        /// Returns -1, meaning no image, when no view controller is found. The controller is
        /// disposed as soon as its icon index has been read.
        /// </summary>
        private int GetRelationImageIndex(RelationItem ritem)
        {
            int index = -1;

            using (var viewController = ViewController.GetViewController(ritem.ImageViewer as MnemoSchemePresentation))
            {
                if (viewController != null)
                    index = viewController.SmallIconIndex;
            }

            return index;
        }
        #endregion

        #region Управление
        public void LoadValue(RelationInfo ri)
        {
            // A null value leaves the previous session and list as they were.
            if (ri == null) return;

            // установочная часть: будем работать с переданным значением
            m_riForEditSession = ri;
            // подготовили контрол
            Reset();

            // именно в этом порядке
            ctrl_CheckBoxAutoSize.Checked = m_riForEditSession.Options.АutoresizeHostMnemoscheme;
            ctrl_ComboBoxOrientation.SelectedIndex = (int)m_riForEditSession.Options.Orientation;

            ctrl_ListViewMnemos.BeginUpdate();
            foreach (RelationItem ritem in m_riForEditSession.Items)
            {
                var lvi = new ListViewItem(ritem.Name)
                {
                    Name = ritem.Name,
                    ImageIndex = GetRelationImageIndex(ritem),
                    Checked = ritem.IsChecked,
                    Tag = ritem
                };
                ctrl_ListViewMnemos.Items.Add(lvi);
            }
            // In WinForms, width -1 sizes the column to its longest item, and -2 sizes it to the
            // header, which is used when the list is empty.
            cmpt_lwColumnScene.Width = ctrl_ListViewMnemos.Items.Count > 0 ? -1 : -2;
            ctrl_ListViewMnemos.EndUpdate();

            // Handlers are attached only now, so none of the assignments above raise
            // InfoValueChanged.
            ctrl_CheckBoxAutoSize.CheckedChanged += ctrl_CheckBoxAutoSize_CheckedChanged;
            ctrl_ComboBoxOrientation.SelectedIndexChanged += ctrl_ComboBoxOrientation_SelectedIndexChanged;
            ctrl_ListViewMnemos.ItemChecked += ctrl_ListViewMnemos_ItemChecked;
            ctrl_ListViewMnemos.MouseMove += ctrl_ListViewMnemos_MouseMove;
        }

        /// <summary>
        /// The delegate is copied to a local before the null check. The clone keeps the receiver's
        /// value from changing under later edits in this session.
        /// </summary>
        private void NotifyInfoValueChanged()
        {
            var e = InfoValueChanged;
            if (e != null) e(this, new InfoValueEventArgs((RelationInfo)m_riForEditSession.Clone()));
        }
        #endregion

        #region Events Handlers
        private void ctrl_ComboBoxOrientation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null while the index is -1, as Reset sets it, and such changes are
            // ignored.
            var item = ctrl_ComboBoxOrientation.SelectedItem as EnumBinder;
            if (item == null) return;

            var po = (PrimitiveOrientation)item.Value;
            // Re-selecting the current orientation changes nothing and sends no notification.
            if (m_riForEditSession.Options.Orientation == po) return;
            m_riForEditSession.Options.Orientation = po;

            NotifyInfoValueChanged();
        }
        private void ctrl_CheckBoxAutoSize_CheckedChanged(object sender, EventArgs e)
        {
            var autosize = ctrl_CheckBoxAutoSize.Checked;

            if (m_riForEditSession.Options.АutoresizeHostMnemoscheme == autosize) return;
            m_riForEditSession.Options.АutoresizeHostMnemoscheme = autosize;

            NotifyInfoValueChanged();
        }
        /// <summary>
        /// The check state is written into the RelationItem stored in the tag, which belongs to the
        /// session object, so the next clone includes it.
        /// </summary>
        private void ctrl_ListViewMnemos_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (e.Item == null) return;

            var ritem = e.Item.Tag as RelationItem;
            if (ritem == null) return;

            var ischecked = e.Item.Checked;
            if (ischecked == ritem.IsChecked) return;
            ritem.IsChecked = ischecked;

            NotifyInfoValueChanged();
        }
        /// <summary>
        /// The preview follows the pointer: the item under it supplies its ImageViewer, and when
        /// the pointer is over no item, or over an item without a RelationItem tag, null is passed
        /// to SetPreview.
        /// </summary>
        private void ctrl_ListViewMnemos_MouseMove(object sender, MouseEventArgs e)
        {
            var htestInfo = ctrl_ListViewMnemos.HitTest(e.X, e.Y);
            IThumbnailPreview preview = null;

            if (htestInfo.Item != null)
            {
                var ritem = htestInfo.Item.Tag as RelationItem;

                if (ritem != null)
                    preview = ritem.ImageViewer;
            }

            m_thumbnailPreview.SetPreview(ctrl_ListViewMnemos, preview);
        }
        #endregion
    }

    /// <summary>
    /// Carries the cloned RelationInfo raised by NotifyInfoValueChanged; the value can only be set
    /// through the constructor.
    /// </summary>
    public class InfoValueEventArgs : EventArgs
    {
        public InfoValueEventArgs(RelationInfo v)
        {
            Value = v;
        }

        public RelationInfo Value { get; private set; }
    }
}
