/*
 * Provides the tool view that browses library project items. Show reuses a window of this type
 * when ShowExistWindow reports one, and otherwise creates a new view. The base class drives the
 * view through the overrides, which supply a fixed identifier, an icon, and a
 * ProjectBrowserControl limited to library items that is held in m_librariesEditorControl.
 */
using System;
using System.Drawing;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.SCADA.Devenv.Resources;

namespace Ralvatix.SCADA.Devenv.Views
{
    internal class LibrariesTreeView : ProjectTreeViewBase
    {
        private ProjectBrowserControl m_librariesEditorControl;

        protected LibrariesTreeView()
        { }

        /// <summary>
        /// The constructor is protected, so this is how outside code gets the view; a new instance
        /// is made only when ShowExistWindow returns false.
        /// </summary>
        public static void Show()
        {
            if (!ShowExistWindow(typeof(LibrariesTreeView)))
            {
                LibrariesTreeView projectTreeView = new LibrariesTreeView();
                projectTreeView.ShowView();
            }
        }

        protected override ProjectBrowserControl EditorControl
        {
            get
            {
                return m_librariesEditorControl;
            }
        }

        protected override Guid Guid
        {
            get
            {
                return new Guid("{D2E4014E-7145-4031-9B8D-D3A5F60AAEAB}");
            }
        }

        protected override Image LoadIcon()
        {
            return LR.GetIcon("LibraryProjectItem.ico").ToBitmap();
        }

        /// <summary>
        /// Any earlier control is released first, so repeated calls leave at most one browser in
        /// the field.
        /// </summary>
        protected override void CreateEditorControl()
        {
            DisposeEditorControl();

            m_librariesEditorControl = new ProjectBrowserControl(ProjectItemType.Library, ProjectBrowserType.Editor);
        }

        /// <summary>
        /// The field is cleared after disposal, so a second call does nothing.
        /// </summary>
        protected override void DisposeEditorControl()
        {
            if (m_librariesEditorControl != null) m_librariesEditorControl.Dispose();
            m_librariesEditorControl = null;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (m_librariesEditorControl != null)
                m_librariesEditorControl.Dispose();
        }
    }
}
