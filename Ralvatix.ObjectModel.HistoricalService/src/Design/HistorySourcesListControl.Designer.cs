using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
  partial class HistorySourcesListControl
  {
    private System.ComponentModel.IContainer                components;
    private ListView                                        m_listView;
    private ColumnHeader m_penColumnHeader;
    private ImageList m_imageList;
    private ColumnHeader m_settingsGroupColumnHeader;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistorySourcesListControl));
      this.m_listView = new System.Windows.Forms.ListView();
      this.m_penColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.m_settingsGroupColumnHeader = new System.Windows.Forms.ColumnHeader();
      this.m_imageList = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // m_listView
      // 
      this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_penColumnHeader,
            this.m_settingsGroupColumnHeader});
      resources.ApplyResources(this.m_listView, "m_listView");
      this.m_listView.FullRowSelect = true;
      this.m_listView.GridLines = true;
      this.m_listView.HideSelection = false;
      this.m_listView.Name = "m_listView";
      this.m_listView.SmallImageList = this.m_imageList;
      this.m_listView.UseCompatibleStateImageBehavior = false;
      this.m_listView.View = System.Windows.Forms.View.Details;
      this.m_listView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
      // 
      // m_penColumnHeader
      // 
      resources.ApplyResources(this.m_penColumnHeader, "m_penColumnHeader");
      // 
      // m_settingsGroupColumnHeader
      // 
      resources.ApplyResources(this.m_settingsGroupColumnHeader, "m_settingsGroupColumnHeader");
      // 
      // m_imageList
      // 
      this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
      this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
      this.m_imageList.Images.SetKeyName(0, "Pen.ico");
      // 
      // HistorySourcesListControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.m_listView);
      this.Name = "HistorySourcesListControl";
      this.ResumeLayout(false);

    }

    #endregion
  }
}
