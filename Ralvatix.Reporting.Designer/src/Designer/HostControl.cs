/*
 * Hosts a design surface's view inside a panel next to a ruler control, and wires that view to
 * keyboard, mouse and component-change events. The constructor lays out the child controls first.
 * InitializeHost then stores the surface, moves its view into the panel and subscribes the
 * handlers, and only after that is the ruler bound to the surface's selection service and root
 * report control. Focus returns to the view when this control's visibility changes, when a
 * component changes and on a click; a click also selects the root component. Dispose detaches the
 * same handlers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Designer.Designer
{
    public partial class HostControl : UserControl
    {
        public HostControl(HostSurface hostSurface)
        {
            InitializeComponent();
            InitializeHost(hostSurface);
            // Must follow InitializeHost, because HostSurface is set there and DesignerHost reads
            // it. The root component is cast to ReportControl, so a root of another type throws
            // InvalidCastException here.
            m_rules.Initialize(
                (ISelectionService)hostSurface.GetService(typeof(ISelectionService)), 
                (ReportControl)DesignerHost.RootComponent);
        }

        public HostSurface HostSurface
        {
            get;
            private set;
        }

        public IDesignerHost DesignerHost
        {
            // Looked up from the surface on every read, not cached.
            get { return (IDesignerHost)HostSurface.GetService(typeof(IDesignerHost)); }
        }

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			SetDesignerFocuse();
		}

		private Control GetInternalViewControl()
		{
			var hostControl = HostSurface.View as Control;
			// Gives the view's first child, or null when the view is not a Control or has no
			// children.
			return hostControl == null || hostControl.Controls.Count <= 0 ? null : hostControl.Controls[0];
		}

		private void AdviseInternalViewEvents()
		{
			var control = GetInternalViewControl();
			if (control != null)
			{
				// Moves the root component to (0,0) and reports the change. This happens before
				// the ComponentChanged subscription below, so the handler added there does not see
				// this first change.
				SetReportControlLocation(new Point(0, 0));
				control.MouseClick += new MouseEventHandler(InternalViewControlMouseClick);
				control.Paint += new PaintEventHandler(InternalViewControlPaint);
			}
			var viewHostControl = HostSurface.View as Control;
			if (viewHostControl != null)
			{
				viewHostControl.KeyDown += new KeyEventHandler(RootViewKeyDown);
			}

			var componentChangeService = (IComponentChangeService)HostSurface.GetService(typeof(IComponentChangeService));
			if (componentChangeService != null)
			{
				componentChangeService.ComponentChanged += new ComponentChangedEventHandler(OnComponenetChanged);
			}
		}

		private void OnComponenetChanged(object sender, ComponentChangedEventArgs e)
		{
			SetDesignerFocuse();
		}

		private void SetDesignerFocuse()
		{
			var viewHostControl = HostSurface.View as Control;
			// Skips a hidden view and one that already has focus.
			if (viewHostControl != null && viewHostControl.Visible && !viewHostControl.Focused)
			{
				viewHostControl.Focus();
			}
		}
		
		private void RootViewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Delete)
			{
			    var iMenuCommandService = (IMenuCommandService)HostSurface.GetService(typeof(IMenuCommandService));
				if (iMenuCommandService != null)
				{
                    // Pressing Delete on the view dispatches the standard Delete command through
                    // the surface's IMenuCommandService, which HostSurface's constructor registers
                    // as a ReportMenuCommandService.
                    iMenuCommandService.GlobalInvoke(StandardCommands.Delete);
				}
			}
		}

		private void SetReportControlLocation(Point location)
		{
            var hostDesignControl = DesignerHost.RootComponent as Control;
			if (hostDesignControl != null)
			{
				hostDesignControl.Location = location;
				var iComponentChangeService = (IComponentChangeService)HostSurface.GetService(typeof(IComponentChangeService));
                if (iComponentChangeService != null)
                {
                    // Old and new values are both the already-updated location; the call only
                    // tells listeners that the Location property changed.
                    iComponentChangeService.OnComponentChanged(hostDesignControl, 
                        TypeDescriptor.GetProperties(hostDesignControl)["Location"], 
                        hostDesignControl.Location, hostDesignControl.Location);
                }
			}
		}
 
		private void UnAdviseInternalViewEvents()
		{
			var control = GetInternalViewControl();
			if (control != null)
			{
				// A new delegate can detach the old one because delegates with the same target and
				// method compare equal.
				control.MouseClick -= new MouseEventHandler(InternalViewControlMouseClick);
				control.Paint -= new PaintEventHandler(InternalViewControlPaint);
			}

			var viewHostControl = HostSurface.View as Control;
			if (viewHostControl != null)
			{
				viewHostControl.KeyDown -= new KeyEventHandler(RootViewKeyDown);
			}

			var componentChangeService = (IComponentChangeService)HostSurface.GetService(typeof(IComponentChangeService));
			if (componentChangeService != null)
			{
				componentChangeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponenetChanged);
			}
		}


		private void InternalViewControlPaint(object sender, PaintEventArgs e)
		{
		}

		private void InternalViewControlMouseClick(object sender, MouseEventArgs e)
		{
			SetDesignerFocuse();
			// Reads the surface's wrapping selection service, which is created on first read.
			ISelectionService s = HostSurface.SelectionService;
			if (s != null)
			{
			    // A click on the inner view control selects the root report component.
			    var components = new object[] {DesignerHost.RootComponent};
                s.SetSelectedComponents(components);
			}
		}

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached only on explicit disposal; with disposing false they stay
				// attached.
				UnAdviseInternalViewEvents();
			}
			base.Dispose(disposing);
		}

        #region internal

        internal void InitializeHost(HostSurface hostSurface)
		{
			Constraints.CheckNotNull(hostSurface, "hostSurface");
			HostSurface = hostSurface;

			var host = HostSurface.View as Control;
			if (host != null)
			{
				// The view fills the panel, which sits 25 pixels inside this control and is
				// anchored on all four sides.
				host.BackColor = SystemColors.ControlDark;
				host.Parent = m_panel;
				host.Dock = DockStyle.Fill;
			}

			// A failure while subscribing is only traced. Construction continues and the ruler is
			// still initialized, but some handlers may not be attached.
			try
			{
				AdviseInternalViewEvents();
			}
			catch (Exception e)
			{
				ReportingLog.Trace.TraceData(TraceEventType.Error, 1, e);
			}
		}
        #endregion
    }
}
