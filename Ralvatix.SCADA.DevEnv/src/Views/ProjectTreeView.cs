/*
 * Provides the tool view that browses all project items. It is built on ProjectTreeViewBase with
 * an editor-mode ProjectBrowserControl that takes no item-type filter, plus its own fixed
 * identifier and icon. Each instance listens for Project.Opened from construction until Dispose.
 * When a project opens, the view brings its window forward if one exists, then refreshes the
 * shell's editor ids.
 */
using System;
using System.Drawing;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.SCADA.Devenv.Resources;

namespace Ralvatix.SCADA.Devenv.Views
{
    public class ProjectTreeView : ProjectTreeViewBase
    {
        private ProjectBrowserControl m_projectEditorControl;

        /// <summary>
        /// This subscription is paired with its removal in Dispose.
        /// </summary>
        protected ProjectTreeView()
        {
            Project.Opened += OnProjectOpened;
        }

        /// <summary>
        /// A new instance is created only when ShowExistWindow returns false; otherwise the
        /// existing window of this type is used.
        /// </summary>
        public static void Show()
        {
            if (!ShowExistWindow(typeof(ProjectTreeView)))
            {
                ProjectTreeView projectTreeView = new ProjectTreeView();
                projectTreeView.ShowView();
            }
        }

        protected override ProjectBrowserControl EditorControl
        {
            get
            {
                return m_projectEditorControl;
            }
        }

        protected override Guid Guid
        {
            get
            {
                return new Guid("{C8E161D2-9B86-49e1-BEEC-66088DF31193}");
            }
        }

        protected override Image LoadIcon()
        {
            return LR.GetIcon("ProjectItem.ico").ToBitmap();
        }

        /// <summary>
        /// The previous control is released first, so each call leaves only one browser in
        /// m_projectEditorControl.
        /// </summary>
        protected override void CreateEditorControl()
        {
            DisposeEditorControl();

            m_projectEditorControl = new ProjectBrowserControl(ProjectBrowserType.Editor);
        }

        protected override void DisposeEditorControl()
        {
            if (m_projectEditorControl != null) m_projectEditorControl.Dispose();
            m_projectEditorControl = null;
        }

        /// <summary>
        /// The editor control and the Project.Opened handler are released before base.Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            if (m_projectEditorControl != null)
                m_projectEditorControl.Dispose();

            Project.Opened -= OnProjectOpened;

            base.Dispose();
        }

        /// <summary>
        /// When Window is null, only the editor ids are updated.
        /// </summary>
        private void OnProjectOpened(object sender, EventArgs e)
        {
            if (Window != null)
                Window.Activate();

            Shell.Instance.EditorManager.UpdateEditorId();
        }
    }
}
