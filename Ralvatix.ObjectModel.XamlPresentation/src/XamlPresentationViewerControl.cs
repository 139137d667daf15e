/*
 * Shows a XAML presentation inside a Windows Forms control by hosting the parsed WPF element in an
 * ElementHost. Opening closes any previous presentation and stores a clone of the presentation's
 * XamlView, so starting the view works on a copy. It also subscribes to the project item's state
 * changes. In design mode the XAML is only parsed and shown. Otherwise the Creating and Starting
 * states are applied at once, and every later Starting parses again and starts the view on the
 * hosted element, while Stopping stops it. Closing applies Stopping and Clearing, unsubscribes and
 * empties the host.
 */
using System;
using System.Windows.Forms;
using System.Windows.Markup;

using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.ProjectManaging;
using System.Windows;
using System.IO.Packaging;
using System.Windows.Forms.Integration;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.XamlPresentation
{
    internal class XamlPresentationViewerControl : UserControl, IPresentationControl
    {
        #region --- Construstors -------------------
        
        public XamlPresentationViewerControl()
        {
            InitializeComponent();
        }

        #endregion

        #region --- IPresentationControl methods ---

        public IPresentation OpenedPresentation
        {
            get
            {
                return m_presentation;
            }
        }

        public void Print()
        { }

        public bool IsValidPresentation(IPresentation checkingPresentation)
        {
            // Accepts any IXamlPresentation, not only XamlPresentation.
            return checkingPresentation is IXamlPresentation;
        }

        public void OpenPresentation(IPresentation openingPresentation)
        {
            OpenPresentation(openingPresentation, null);
        }

        public void OpenPresentation(IPresentation openingPresentation, object parameters)
        {
            Constraints.CheckNotNull(openingPresentation, "openingPresentation");
            Constraints.CheckInheritance(openingPresentation.GetType(), "openingPresentation", typeof(IXamlPresentation));

            // Stops and detaches the previous presentation before the fields are overwritten.
            ClosePresentation();

            m_presentation = (IXamlPresentation)openingPresentation;
            m_xaml = (XamlView)m_presentation.XamlView.Clone();
            m_xaml.Owner = m_presentation;

            // ClosePresentation removes this handler with a new but equal delegate, which works
            // because delegates compare by target and method.
            m_presentation.ProjectItem.ProjectItemStateChanged +=
                new EventHandler<ProjectItemStateChangedEventArgs>(OnDesignModePhaseChanged);

            if (!m_presentation.ProjectItem.IsDesignMode)
            {
                // Для того, чтобы реализовать отложенное создание визуальной составляющей,
                // у объекта презентации выставляются флаги IsOpen и IsActivated - аналогично тому, как это делается в Form.
                ChangeDesigModePhase(ProjectItemState.Creating);
                ChangeDesigModePhase(ProjectItemState.Starting);
            }
            else
            {
                // In design mode the XAML is parsed and shown, but the view is not started.
                LoadXamlView();
            }
        }

        #endregion

        #region --- OnDesignModePhaseChanged -------

        private void OnDesignModePhaseChanged(object sender, ProjectItemStateChangedEventArgs e)
        {
            ChangeDesigModePhase(e.State);
        }

        #endregion

        #region --- ClosePresentation --------------

        private void ClosePresentation()
        {
            if (m_presentation == null)
                return;

            // В обратном порядке по отношению к OpenPresentation.

            ChangeDesigModePhase(ProjectItemState.Stopping);
            // Clearing causes no action in ChangeDesigModePhase, which reacts only to Starting and
            // Stopping.
            ChangeDesigModePhase(ProjectItemState.Clearing);

            m_presentation.ProjectItem.ProjectItemStateChanged -=
                new EventHandler<ProjectItemStateChangedEventArgs>(OnDesignModePhaseChanged);

            // Dropping the child means a failed parse on the next open leaves the host empty.
            m_host.Child = null;
            m_presentation = null;
        }

        #endregion

        #region --- ChangeDesigModePhase -----------

        private void ChangeDesigModePhase(Ralvatix.ObjectModel.ProjectManaging.ProjectItemState state)
        {
            // Views of presentations without an owner, or whose owner's owner is a
            // TaggedObjectLibraryTreeNode, are never started or stopped by this control.
            if (
                   m_presentation != null
                && m_presentation.Owner != null
                && !(m_presentation.Owner.Owner is TaggedObjectLibraryTreeNode)
               )
            {
                if (state == ProjectItemState.Starting)
                {
                    // Parsing again on each Starting gives every run a fresh element tree to pass
                    // to Start.
                    LoadXamlView();
                    m_xaml.Start(m_host.Child);
                }
                else if (state == ProjectItemState.Stopping)
                {
                    m_xaml.Stop();
                }
            }
        }

        #endregion

        #region --- LoadXamlView -------------------

        private void LoadXamlView()
        {
            try
            {
                // A parse failure is logged as a warning and leaves the current child in the host.
                m_host.Child = XamlExternalResourcesResolver.ParseXaml(m_presentation.ProjectItem, m_xaml.Xaml);
            }
            catch (Exception ex)
            {
                Log.TraceWarning(ObjectModelLog.Trace, ex, this, true);
            }
        }

        #endregion

        #region --- Dispose ------------------------

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // ClosePresentation runs only on explicit disposal, not from a finalizer.
                ClosePresentation();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region --- Windows Form Designer generated code ---

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_host = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // m_host
            // 
            this.m_host.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_host.Location = new System.Drawing.Point(0, 0);
            this.m_host.Name = "m_host";
            this.m_host.Size = new System.Drawing.Size(588, 421);
            this.m_host.TabIndex = 0;
            this.m_host.Text = "elementHost1";
            this.m_host.Child = null;
            // 
            // XamlPresentationViewerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_host);
            this.Name = "XamlPresentationViewerControl";
            this.Size = new System.Drawing.Size(588, 421);
            this.ResumeLayout(false);
        }

        #endregion

        #region --- Data ---------------------------

        private IXamlPresentation m_presentation;
        private XamlView m_xaml;

        private System.ComponentModel.IContainer components;
        private ElementHost m_host;
        #endregion
    }
}
