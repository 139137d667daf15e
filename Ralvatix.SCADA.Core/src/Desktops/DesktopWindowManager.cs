using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.SCADA.Core.Desktops.Design;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Desktops
{
	/// <summary>
	/// Missing from the first commit: the desktop open in the main window of the runtime (one at a
	/// time), its floating presentation windows, and the desktop editor of the development
	/// environment. <see cref="OpenedPresentationsChanged"/> is raised with the presentation whose
	/// open state changed.
	/// </summary>
	public static class DesktopWindowManager
	{
		private static DesktopControl s_desktopControl;
		private static readonly List<IPresentation> s_floatingPresentations = new List<IPresentation>();

		public static event EventHandler OpenedPresentationsChanged;

		/// <summary>
		/// Opens the desktop in the main window (or in a window of its own when there is no shell),
		/// closing the one open before.
		/// </summary>
		public static void OpenDesktop(Desktop desktop)
		{
			Constraints.CheckNotNull(desktop, "desktop");
			CloseDesktop();
			var control = new DesktopControl { Dock = DockStyle.Fill };
			Form mainFrame = Shell.Instance != null ? Shell.Instance.MainFrame : null;
			if (mainFrame != null)
			{
				mainFrame.Controls.Add(control);
				control.BringToFront();
			}
			s_desktopControl = control;
			control.OpenDesktop(desktop, false);
			foreach (IPresentation presentation in control.GetOpenedPresentations())
				OnOpenedPresentationsChanged(presentation);
		}

		public static void OpenDesktop(Guid projectItemId, Guid desktopId)
		{
			Desktop desktop = Utilities.FindDesktop(projectItemId, desktopId);
			if (desktop != null)
				OpenDesktop(desktop);
		}

		public static void CloseDesktop()
		{
			DesktopControl control = s_desktopControl;
			if (control == null)
				return;
			s_desktopControl = null;
			IList<IPresentation> presentations = control.GetOpenedPresentations();
			if (control.Parent != null)
				control.Parent.Controls.Remove(control);
			control.Dispose();
			foreach (IPresentation presentation in presentations)
				OnOpenedPresentationsChanged(presentation);
		}

		public static Desktop GetCurrentDesktop()
		{
			return s_desktopControl != null ? s_desktopControl.Desktop : null;
		}

		/// <summary>
		/// Shows the presentation in a region of the open desktop; false when the desktop has no
		/// such region.
		/// </summary>
		public static bool OpenPresentationInRegion(Guid regionId, IPresentation presentation, object parameters)
		{
			if (s_desktopControl == null || !s_desktopControl.OpenPresentationInRegion(regionId, presentation, parameters))
				return false;
			OnOpenedPresentationsChanged(presentation);
			return true;
		}

		/// <summary>
		/// The region of the open desktop that shows the control, or Guid.Empty.
		/// </summary>
		public static Guid FindRegionId(Control control)
		{
			return s_desktopControl != null ? s_desktopControl.FindRegionId(control) : Guid.Empty;
		}

		public static void OpenPresentationInFloatingWindow(IPresentation presentation, Point location, Size size, object parameters)
		{
			Constraints.CheckNotNull(presentation, "presentation");
			var form = new PresentationFloatingForm(presentation, location, size, parameters)
			{
				StartPosition = FormStartPosition.Manual,
				Text = presentation.Name
			};
			Form mainFrame = Shell.Instance != null ? Shell.Instance.MainFrame : null;
			if (mainFrame != null)
				form.Owner = mainFrame;
			form.FormClosed += (sender, e) => ((Form)sender).Dispose();
			form.Show();
		}

		public static bool IsPresentationOpened(IPresentation presentation)
		{
			if (presentation == null)
				return false;
			lock (s_floatingPresentations)
			{
				if (s_floatingPresentations.Contains(presentation))
					return true;
			}
			return s_desktopControl != null && s_desktopControl.GetOpenedPresentations().Contains(presentation);
		}

		/// <summary>
		/// Locators of the presentations shown in the regions of the open desktop.
		/// </summary>
		public static IList<PresentationLocator> GetOpenedPresentationLocators()
		{
			var result = new List<PresentationLocator>();
			if (s_desktopControl == null || s_desktopControl.Desktop == null)
				return result;
			object context = s_desktopControl.Desktop.ProjectItem;
			foreach (IPresentation presentation in s_desktopControl.GetOpenedPresentations())
				result.Add(PresentationLocator.Create(presentation, context, Ralvatix.Tools.Binding.PathType.Absolute));
			return result;
		}

		internal static void PresentationFloatingOpened(IPresentation presentation)
		{
			lock (s_floatingPresentations)
				s_floatingPresentations.Add(presentation);
			OnOpenedPresentationsChanged(presentation);
		}

		internal static void PresentationFloatingClosed(IPresentation presentation)
		{
			lock (s_floatingPresentations)
				s_floatingPresentations.Remove(presentation);
			OnOpenedPresentationsChanged(presentation);
		}

		/// <summary>
		/// Opens the desktop editor (development environment).
		/// </summary>
		public static void StartEditDesktop(Desktop desktop)
		{
			Constraints.CheckNotNull(desktop, "desktop");
			var form = new DesktopRegionEditorForm(desktop);
			form.FormClosed += (sender, e) => ((Form)sender).Dispose();
			form.Show();
			form.SetFormSizeByDesktop();
		}

		private static void OnOpenedPresentationsChanged(IPresentation presentation)
		{
			EventHandler handler = OpenedPresentationsChanged;
			if (handler != null)
				handler(presentation, EventArgs.Empty);
		}
	}
}
