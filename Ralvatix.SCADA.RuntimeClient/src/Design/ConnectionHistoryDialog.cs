/*
 * A modal settings form for keeping connection history: whether history is moved off on exit,
 * whether data is compressed, a disk space limit, and the depository directory. The caller passes
 * the current values to the constructor. After OK closes the form, the caller reads them back
 * through the read-only properties, which read directly from the controls. The reset and browse
 * buttons change only the displayed path, while the moving-off button acts at once.
 */
using System;
using System.Windows.Forms;

using Ralvatix.SCADA.Core.Server;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.RuntimeClient.Design
{
  public class ConnectionHistoryDialog : System.Windows.Forms.Form
  {
    const string HelpTopicId = "rechistory";
    /// <summary>
    /// Keeps the directory passed in. Unlike the label text, it does not change when the user
    /// browses or resets, so moving off always works on the original location.
    /// </summary>
    private readonly string m_depositoryDirectory;
    private System.ComponentModel.IContainer components;

    #region Controls

    private System.Windows.Forms.Label m_bottomLabel;
    private System.Windows.Forms.Button m_helpButton;
    private System.Windows.Forms.Button m_OKButton;
    private System.Windows.Forms.Button m_cancelButton;
    private System.Windows.Forms.GroupBox m_groupBox;
    private System.Windows.Forms.Button m_directoryResetButton;
    private System.Windows.Forms.Button m_directoryMovingOffButton;
    private System.Windows.Forms.Button m_directoryMoveButton;
    private System.Windows.Forms.Label m_directoryValue;
    private System.Windows.Forms.Label m_directoryLabel;
    private System.Windows.Forms.NumericUpDown m_diskSpaceSizeNumericUpDown;
    private System.Windows.Forms.Label m_diskSpaceSizeLabel;
    private System.Windows.Forms.CheckBox m_useCompressCheckBox;
    private System.Windows.Forms.CheckBox m_movingOffHistoryOnExitCheckBox;

    #endregion

    #region Public properties

    public bool MovingOffHistoryOnExit
    {
      get { return m_movingOffHistoryOnExitCheckBox.Checked; }
    }
    
    public bool UseDataCompress
    {
      get { return m_useCompressCheckBox.Checked; }
    }

    public int DiskSpaceSize
    {
      // The control holds a decimal, and the cast drops any fraction. The range set in the
      // constructor keeps the result between 8 and 1024.
      get { return (int) m_diskSpaceSizeNumericUpDown.Value; }
    }

    public string DepositoryDirectory
    {
      get { return m_directoryValue.Text; }
    }

    #endregion Public properties

    #region Constructors and destructor

    public ConnectionHistoryDialog(bool movingOffHistoryOnExit, bool dataCompress, int diskSpaceSize, string depositoryDirectory)
    {
      InitializeComponent();
      m_movingOffHistoryOnExitCheckBox.Checked = movingOffHistoryOnExit;
      m_useCompressCheckBox.Checked = dataCompress;
      
      // Value must fall inside Minimum..Maximum, or NumericUpDown throws
      // ArgumentOutOfRangeException. A diskSpaceSize of 4 or 2000 therefore makes the constructor
      // throw.
      m_diskSpaceSizeNumericUpDown.Maximum = 1024;
      m_diskSpaceSizeNumericUpDown.Minimum = 8;
      m_diskSpaceSizeNumericUpDown.Value = diskSpaceSize;

      m_directoryValue.Text = m_depositoryDirectory = depositoryDirectory;
    }
    #endregion

    #region Events handling

    // directory control buttons handling
    private void m_directoryResetButton_Click(object sender, EventArgs e)
    {
      // Only the displayed path is replaced; no files are touched here.
      m_directoryValue.Text = ProjectCachingHelper.Instance.GetDepositoryDirectory();
    }

    private void m_directoryMoveButton_Click(object sender, EventArgs e)
    {
      using (var folderBrowser = new FolderBrowserDialog())
      {
        folderBrowser.SelectedPath = m_directoryValue.Text;
        // Cancelling the folder browser leaves the shown path unchanged.
        if (folderBrowser.ShowDialog() == DialogResult.OK)
        {
          m_directoryValue.Text = folderBrowser.SelectedPath;
        }
      }
    }

    private void m_directoryMovingOffButton_Click(object sender, EventArgs e)
    {
      // Runs immediately, even if this dialog is later cancelled, and ignores any path picked
      // since the dialog opened.
      ProjectCachingHelper.MovingOffDepository(m_depositoryDirectory);
    }

    // Экранная справка
    private void m_helpButton_Click(object sender, EventArgs e)
    {
      HelpUtilities.ShowTopic(this, HelpTopicId);
    }

    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionHistoryDialog));
      this.m_bottomLabel = new System.Windows.Forms.Label();
      this.m_helpButton = new System.Windows.Forms.Button();
      this.m_OKButton = new System.Windows.Forms.Button();
      this.m_cancelButton = new System.Windows.Forms.Button();
      this.m_groupBox = new System.Windows.Forms.GroupBox();
      this.m_directoryResetButton = new System.Windows.Forms.Button();
      this.m_directoryMovingOffButton = new System.Windows.Forms.Button();
      this.m_directoryMoveButton = new System.Windows.Forms.Button();
      this.m_directoryValue = new System.Windows.Forms.Label();
      this.m_directoryLabel = new System.Windows.Forms.Label();
      this.m_diskSpaceSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this.m_diskSpaceSizeLabel = new System.Windows.Forms.Label();
      this.m_useCompressCheckBox = new System.Windows.Forms.CheckBox();
      this.m_movingOffHistoryOnExitCheckBox = new System.Windows.Forms.CheckBox();
      this.m_groupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_diskSpaceSizeNumericUpDown)).BeginInit();
      this.SuspendLayout();
      // 
      // m_bottomLabel
      // 
      this.m_bottomLabel.AccessibleDescription = null;
      this.m_bottomLabel.AccessibleName = null;
      resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
      this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_bottomLabel.Font = null;
      this.m_bottomLabel.Name = "m_bottomLabel";
      // 
      // m_helpButton
      // 
      this.m_helpButton.AccessibleDescription = null;
      this.m_helpButton.AccessibleName = null;
      resources.ApplyResources(this.m_helpButton, "m_helpButton");
      this.m_helpButton.BackgroundImage = null;
      this.m_helpButton.Font = null;
      this.m_helpButton.Name = "m_helpButton";
      this.m_helpButton.UseVisualStyleBackColor = true;
      this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
      // 
      // m_OKButton
      // 
      this.m_OKButton.AccessibleDescription = null;
      this.m_OKButton.AccessibleName = null;
      resources.ApplyResources(this.m_OKButton, "m_OKButton");
      this.m_OKButton.BackgroundImage = null;
      this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_OKButton.Font = null;
      this.m_OKButton.Name = "m_OKButton";
      this.m_OKButton.UseVisualStyleBackColor = true;
      // 
      // m_cancelButton
      // 
      this.m_cancelButton.AccessibleDescription = null;
      this.m_cancelButton.AccessibleName = null;
      resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
      this.m_cancelButton.BackgroundImage = null;
      this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_cancelButton.Font = null;
      this.m_cancelButton.Name = "m_cancelButton";
      this.m_cancelButton.UseVisualStyleBackColor = true;
      // 
      // m_groupBox
      // 
      this.m_groupBox.AccessibleDescription = null;
      this.m_groupBox.AccessibleName = null;
      resources.ApplyResources(this.m_groupBox, "m_groupBox");
      this.m_groupBox.BackgroundImage = null;
      this.m_groupBox.Controls.Add(this.m_directoryResetButton);
      this.m_groupBox.Controls.Add(this.m_directoryMovingOffButton);
      this.m_groupBox.Controls.Add(this.m_directoryMoveButton);
      this.m_groupBox.Controls.Add(this.m_directoryValue);
      this.m_groupBox.Controls.Add(this.m_directoryLabel);
      this.m_groupBox.Controls.Add(this.m_diskSpaceSizeNumericUpDown);
      this.m_groupBox.Controls.Add(this.m_diskSpaceSizeLabel);
      this.m_groupBox.Controls.Add(this.m_useCompressCheckBox);
      this.m_groupBox.Controls.Add(this.m_movingOffHistoryOnExitCheckBox);
      this.m_groupBox.Font = null;
      this.m_groupBox.Name = "m_groupBox";
      this.m_groupBox.TabStop = false;
      // 
      // m_directoryResetButton
      // 
      this.m_directoryResetButton.AccessibleDescription = null;
      this.m_directoryResetButton.AccessibleName = null;
      resources.ApplyResources(this.m_directoryResetButton, "m_directoryResetButton");
      this.m_directoryResetButton.BackgroundImage = null;
      this.m_directoryResetButton.Font = null;
      this.m_directoryResetButton.Name = "m_directoryResetButton";
      this.m_directoryResetButton.UseVisualStyleBackColor = true;
      this.m_directoryResetButton.Click += new System.EventHandler(this.m_directoryResetButton_Click);
      // 
      // m_directoryMovingOffButton
      // 
      this.m_directoryMovingOffButton.AccessibleDescription = null;
      this.m_directoryMovingOffButton.AccessibleName = null;
      resources.ApplyResources(this.m_directoryMovingOffButton, "m_directoryMovingOffButton");
      this.m_directoryMovingOffButton.BackgroundImage = null;
      this.m_directoryMovingOffButton.Font = null;
      this.m_directoryMovingOffButton.Name = "m_directoryMovingOffButton";
      this.m_directoryMovingOffButton.UseVisualStyleBackColor = true;
      this.m_directoryMovingOffButton.Click += new System.EventHandler(this.m_directoryMovingOffButton_Click);
      // 
      // m_directoryMoveButton
      // 
      this.m_directoryMoveButton.AccessibleDescription = null;
      this.m_directoryMoveButton.AccessibleName = null;
      resources.ApplyResources(this.m_directoryMoveButton, "m_directoryMoveButton");
      this.m_directoryMoveButton.BackgroundImage = null;
      this.m_directoryMoveButton.Font = null;
      this.m_directoryMoveButton.Name = "m_directoryMoveButton";
      this.m_directoryMoveButton.UseVisualStyleBackColor = true;
      this.m_directoryMoveButton.Click += new System.EventHandler(this.m_directoryMoveButton_Click);
      // 
      // m_directoryValue
      // 
      this.m_directoryValue.AccessibleDescription = null;
      this.m_directoryValue.AccessibleName = null;
      resources.ApplyResources(this.m_directoryValue, "m_directoryValue");
      this.m_directoryValue.Font = null;
      this.m_directoryValue.Name = "m_directoryValue";
      // 
      // m_directoryLabel
      // 
      this.m_directoryLabel.AccessibleDescription = null;
      this.m_directoryLabel.AccessibleName = null;
      resources.ApplyResources(this.m_directoryLabel, "m_directoryLabel");
      this.m_directoryLabel.Font = null;
      this.m_directoryLabel.Name = "m_directoryLabel";
      // 
      // m_diskSpaceSizeNumericUpDown
      // 
      this.m_diskSpaceSizeNumericUpDown.AccessibleDescription = null;
      this.m_diskSpaceSizeNumericUpDown.AccessibleName = null;
      resources.ApplyResources(this.m_diskSpaceSizeNumericUpDown, "m_diskSpaceSizeNumericUpDown");
      this.m_diskSpaceSizeNumericUpDown.Font = null;
      this.m_diskSpaceSizeNumericUpDown.Maximum = new decimal(new int[] {
            1024,
            0,
            0,
            0});
      this.m_diskSpaceSizeNumericUpDown.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
      this.m_diskSpaceSizeNumericUpDown.Name = "m_diskSpaceSizeNumericUpDown";
      this.m_diskSpaceSizeNumericUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
      // 
      // m_diskSpaceSizeLabel
      // 
      this.m_diskSpaceSizeLabel.AccessibleDescription = null;
      this.m_diskSpaceSizeLabel.AccessibleName = null;
      resources.ApplyResources(this.m_diskSpaceSizeLabel, "m_diskSpaceSizeLabel");
      this.m_diskSpaceSizeLabel.Font = null;
      this.m_diskSpaceSizeLabel.Name = "m_diskSpaceSizeLabel";
      // 
      // m_useCompressCheckBox
      // 
      this.m_useCompressCheckBox.AccessibleDescription = null;
      this.m_useCompressCheckBox.AccessibleName = null;
      resources.ApplyResources(this.m_useCompressCheckBox, "m_useCompressCheckBox");
      this.m_useCompressCheckBox.BackgroundImage = null;
      this.m_useCompressCheckBox.Font = null;
      this.m_useCompressCheckBox.Name = "m_useCompressCheckBox";
      this.m_useCompressCheckBox.UseVisualStyleBackColor = true;
      // 
      // m_movingOffHistoryOnExitCheckBox
      // 
      this.m_movingOffHistoryOnExitCheckBox.AccessibleDescription = null;
      this.m_movingOffHistoryOnExitCheckBox.AccessibleName = null;
      resources.ApplyResources(this.m_movingOffHistoryOnExitCheckBox, "m_movingOffHistoryOnExitCheckBox");
      this.m_movingOffHistoryOnExitCheckBox.BackgroundImage = null;
      this.m_movingOffHistoryOnExitCheckBox.Font = null;
      this.m_movingOffHistoryOnExitCheckBox.Name = "m_movingOffHistoryOnExitCheckBox";
      this.m_movingOffHistoryOnExitCheckBox.UseVisualStyleBackColor = true;
      // 
      // ConnectionHistoryDialog
      // 
      this.AcceptButton = this.m_OKButton;
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.CancelButton = this.m_cancelButton;
      this.Controls.Add(this.m_groupBox);
      this.Controls.Add(this.m_bottomLabel);
      this.Controls.Add(this.m_helpButton);
      this.Controls.Add(this.m_OKButton);
      this.Controls.Add(this.m_cancelButton);
      this.Font = null;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ConnectionHistoryDialog";
      this.m_groupBox.ResumeLayout(false);
      this.m_groupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_diskSpaceSizeNumericUpDown)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
