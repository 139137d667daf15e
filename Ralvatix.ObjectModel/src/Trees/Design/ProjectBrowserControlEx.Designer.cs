#pragma warning disable 1591

namespace Ralvatix.ObjectModel.Trees.Design {
    partial class ProjectBrowserControlEx {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label m_captionText;
        private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.TabPage m_projectTabPage;
        private ProjectBrowserControl m_projectViewerControl;
        private System.Windows.Forms.TabPage m_librariesTabPage;
        private ProjectBrowserControl m_librariesViewerControl;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if( disposing ) {
                Ralvatix.ObjectModel.ProjectManaging.Project.Closed -= new System.EventHandler(Project_Closed);
                Ralvatix.ObjectModel.ProjectManaging.Project.Opened -= new System.EventHandler(Project_Opened);
                if( components != null ) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectBrowserControlEx));
            this.m_captionText = new System.Windows.Forms.Label();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_projectTabPage = new System.Windows.Forms.TabPage();
            this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_librariesTabPage = new System.Windows.Forms.TabPage();
            this.m_librariesViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_tabControl.SuspendLayout();
            this.m_projectTabPage.SuspendLayout();
            this.m_librariesTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_captionText
            // 
            resources.ApplyResources(this.m_captionText, "m_captionText");
            this.m_captionText.Name = "m_captionText";
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "ProjectItem.ico");
            this.m_imageList.Images.SetKeyName(1, "LibraryProjectItem.ico");
            // 
            // m_tabControl
            // 
            this.m_tabControl.Controls.Add(this.m_projectTabPage);
            this.m_tabControl.Controls.Add(this.m_librariesTabPage);
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.ImageList = this.m_imageList;
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.m_tabControl.SelectedIndexChanged += new System.EventHandler(this.TabControlSelectedIndexChanged);
            // 
            // m_projectTabPage
            // 
            this.m_projectTabPage.Controls.Add(this.m_projectViewerControl);
            resources.ApplyResources(this.m_projectTabPage, "m_projectTabPage");
            this.m_projectTabPage.Name = "m_projectTabPage";
            // 
            // m_projectViewerControl
            // 
            resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
            this.m_projectViewerControl.HideList = false;
            this.m_projectViewerControl.MultiSelect = true;
            this.m_projectViewerControl.Name = "m_projectViewerControl";
            this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
            this.m_projectViewerControl.SelectedNode = null;
            this.m_projectViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
            // 
            // m_librariesTabPage
            // 
            this.m_librariesTabPage.Controls.Add(this.m_librariesViewerControl);
            resources.ApplyResources(this.m_librariesTabPage, "m_librariesTabPage");
            this.m_librariesTabPage.Name = "m_librariesTabPage";
            // 
            // m_librariesViewerControl
            // 
            resources.ApplyResources(this.m_librariesViewerControl, "m_librariesViewerControl");
            this.m_librariesViewerControl.HideList = false;
            this.m_librariesViewerControl.MultiSelect = true;
            this.m_librariesViewerControl.Name = "m_librariesViewerControl";
            this.m_librariesViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_librariesViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Library;
            this.m_librariesViewerControl.SelectedNode = null;
            this.m_librariesViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
            // 
            // ProjectBrowserControlEx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_captionText);
            this.Name = "ProjectBrowserControlEx";
            this.Load += new System.EventHandler(this.OnLoad);
            this.m_tabControl.ResumeLayout(false);
            this.m_projectTabPage.ResumeLayout(false);
            this.m_librariesTabPage.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
#pragma warning restore 1591
