/*
 * Lets the user pick a color from a standard-color grid, a modeless dropper dialog or a modal
 * customize dialog, and writes the pick into one shared ColorX before raising SelectedChanged.
 * Grid and customize picks apply at once; a dropper pick applies only when its dialog closes with
 * OK. Result reports OK after an applied pick, or the customize dialog's own result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Colors
{
    public class ColorXSelectionControl : UserControl
    {
        //==================================================== PUBLIC FIELDS
        #region PUBLIC FIELDS
        public bool IsColorSelecting = false;
        /// <summary>
        /// Set by the grid and customize paths but not by the dropper.
        /// </summary>
        public bool IsModalDialogColorSelecting = false;
        #endregion
        //==================================================== PRIVATE FIELDS
        #region PRIVATE FIELDS
        private DialogResult _dialogResult;
        /// <summary>
        /// Handlers change only its Color in place, so whoever holds this instance sees each pick.
        /// </summary>
        private ColorX _colorX;
        private ColorDropperDialog _colorDropperDialog = null;
        private IContainer components = null;
        private SplitContainer splitContainer1;
        private Button pipetkaButton;
        private Button buttonOtherColors;
        private CtrlStandardColor ctrlStandardColor;
        #endregion
        //==================================================== EVENTS
        #region EVENTS
        public event EventHandler SelectedChanged;
        #endregion

        public ColorXSelectionControl(ColorX color)
        {
            // Kept by reference here, unlike the ColorX setter, which clones.
            _colorX = color;
            InitializeComponent();

            // глаз
            ImageList imageList = new ImageList();
            // Icon goes to ImageList index 0, which the button then shows.
            imageList.Images.Add(LR.GetIcon("ColorDropper.ico"));
            this.pipetkaButton.ImageList = imageList;
            this.pipetkaButton.ImageIndex = 0;
        }
        public ColorXSelectionControl() :
            this(new ColorX(Color.Empty))
        {
        }

        //==================================================== PUBLIC METHODS
        #region PUBLIC METHODS

        public void SetStandartButtonsStyle()
        {
            this.pipetkaButton.FlatStyle = FlatStyle.Standard;
            this.buttonOtherColors.FlatStyle = FlatStyle.Standard;
        }

        #endregion
        //==================================================== HANDLERS
        #region HANDLERS
        private void buttonOtherColors_Click(object sender, System.EventArgs e)
        {
            IsColorSelecting = true;
            IsModalDialogColorSelecting = true;
            UIBlocks.ColorCustomize.ColorCustomizeDialog dlg = new UIBlocks.ColorCustomize.ColorCustomizeDialog();
            dlg.ColorX = _colorX;
            // ShowDialog blocks until closed, and Result is overwritten even on Cancel, so a
            // cancelled dialog replaces an earlier OK.
            _dialogResult = dlg.ShowDialog(this);

            if (_dialogResult == DialogResult.OK)
            {
                // Only the Color is copied back, keeping the shared instance.
                _colorX.Color = dlg.ColorX.Color;
                OnColorSelectedChanged();
            }
            dlg.Dispose();
        }
        private void ctrlStandardColor_SelectedChanged(object sender, EventArgs e)
        {
            IsColorSelecting = true;
            IsModalDialogColorSelecting = true;
            _colorX.Color = ctrlStandardColor.SelectedColor;
            // A grid pick counts as OK with no dialog involved.
            _dialogResult = DialogResult.OK;
            OnColorSelectedChanged();
        }
        protected virtual void OnColorSelectedChanged()
        {
            if (SelectedChanged != null)
            {
                SelectedChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        private void pipetkaButton_Click(object sender, System.EventArgs e)
        {
            IsColorSelecting = true;

            // The dialog is modeless, so this returns at once and the color is applied later in
            // OnColorDropperDialogClosed.
            this._colorDropperDialog = new ColorDropperDialog();
            this._colorDropperDialog.Closed += OnColorDropperDialogClosed;
            this._colorDropperDialog.TopMost = true;
            this._colorDropperDialog.Init();
            this._colorDropperDialog.Show();
        }
        private void OnColorDropperDialogClosed(object sender, EventArgs e)
        {
            this._colorDropperDialog.Closed -= OnColorDropperDialogClosed;
            // A non-OK close leaves the color, Result and listeners untouched.
            if (this._colorDropperDialog.DialogResult == DialogResult.OK)
            {
                _dialogResult = DialogResult.OK;
                _colorX.Color = this._colorDropperDialog.SelectedColor;
                OnColorSelectedChanged();
            }
        }
        public DialogResult Result
        {
            get { return _dialogResult; }
        }
        public ColorX ColorX
        {
            get { return _colorX; }
            // Stores a copy, so later edits to the passed object don't reach this control; a null
            // value throws NullReferenceException.
            set { _colorX = (ColorX)value.Clone(); }
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ColorXSelectionControl));
            this.splitContainer1 = new SplitContainer();
            this.ctrlStandardColor = new CtrlStandardColor();
            this.pipetkaButton = new Button();
            this.buttonOtherColors = new Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ctrlStandardColor);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pipetkaButton);
            this.splitContainer1.Panel2.Controls.Add(this.buttonOtherColors);
            // 
            // ctrlStandardColor
            // 
            resources.ApplyResources(this.ctrlStandardColor, "ctrlStandardColor");
            this.ctrlStandardColor.Name = "ctrlStandardColor";
            this.ctrlStandardColor.SelectedColor = Color.Empty;
            this.ctrlStandardColor.SelectedChanged += new EventHandler(this.ctrlStandardColor_SelectedChanged);
            // 
            // pipetkaButton
            // 
            resources.ApplyResources(this.pipetkaButton, "pipetkaButton");
            this.pipetkaButton.Name = "pipetkaButton";
            this.pipetkaButton.Click += new EventHandler(this.pipetkaButton_Click);
            // 
            // buttonOtherColors
            // 
            resources.ApplyResources(this.buttonOtherColors, "buttonOtherColors");
            this.buttonOtherColors.Name = "buttonOtherColors";
            this.buttonOtherColors.Click += new EventHandler(this.buttonOtherColors_Click);
            // 
            // ColorXSelectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ColorXSelectionControl";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
