/*
 * Keeps the children of a container control inside its bounds at design time. The constructor
 * subscribes to the component change service and to the container's SizeChanged event, and Dispose
 * must be called to remove both handlers. When a direct child's position property changes, its
 * location is clamped; when a size property changes, its size is trimmed. When the container is
 * resized, it grows back to enclose the farthest child edge.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel;

namespace Ralvatix.Reporting.Designer.ControlDesigners.Utils
{
	#region ControlLocationHelper

	/// <summary>
	///     Хелпер, проверяющий положение дочерних компонентов, чтобы не допустить выхода их за границы родителя.
	/// </summary>
	internal class ControlLocationHelper : IDisposable
	{
		#region Fields

		private IComponentChangeService m_service;
		private readonly Control m_containerControl;

		#endregion

		#region Constructors

		/// <summary>
		///     The initializes a new instance of the <see cref="ControlLocationHelper" /> class.
		/// </summary>
		/// <param name="service">The service.</param>
		/// <param name="containerControl">Родительский элемент.</param>
		public ControlLocationHelper(IComponentChangeService service, Control containerControl)
		{
			m_service = service;
			m_containerControl = containerControl;
			m_service.ComponentChanged += OnComponentChanged;
			m_containerControl.SizeChanged += OnContainerSizeChanged;
		}

		private void OnContainerSizeChanged(object sender, EventArgs e)
		{
			// Starting at zero means an empty container never triggers growth.
			int maxBottom = 0;
			int maxRight = 0;
			foreach (Control control in m_containerControl.Controls)
			{
				maxBottom = Math.Max(maxBottom, control.Bottom);
				maxRight = Math.Max(maxRight, control.Right);
			}

			System.Drawing.Size size = m_containerControl.Size;
			if (m_containerControl.Height < maxBottom)
			{
				size.Height = maxBottom;
			}
			if (m_containerControl.Width < maxRight)
			{
				size.Width = maxRight;
			}
			// The container is only ever enlarged to the farthest child Right and Bottom, never
			// shrunk, so resizing it smaller than its contents is undone.
			if (m_containerControl.Size != size)
			{
				m_containerControl.Size = size;
			}
		}

		#endregion

		private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			var control = e.Component as Control;
			// Changes to non-controls, changes with no member, and controls of other containers
			// are ignored.
			if (control == null || e.Member == null || control.Parent != m_containerControl)
			{
				return;
			}
			if (e.Member.Name == "Location" || e.Member.Name == "Left" || e.Member.Name == "Right" ||
			    e.Member.Name == "Top" || e.Member.Name == "Bottom")
			{
				CheckControlLocation(control);
			}
			else if (e.Member.Name == "Size" || e.Member.Name == "Width" || e.Member.Name == "Height")
			{
				CheckControlSize(control);
			}
		}

		private void CheckControlSize(Control control)
		{
			if (control.Width > m_containerControl.Width)
			{
				control.Width = m_containerControl.Width;
			}
			if (control.Height > m_containerControl.Height)
			{
				control.Height = m_containerControl.Height;
			}
			if (control.Right > m_containerControl.Width)
			{
				// Example: container width 200, Left 150 and Width 100 give Right 250, so Width
				// becomes 50, but never less than the minimum item width.
				control.Width = Math.Max(m_containerControl.Width - control.Left,
					ReportLayoutConstants.ItemWidthMin.Pixels);
			}
			if (control.Bottom > m_containerControl.Height)
			{
				control.Height = Math.Max(m_containerControl.Height - control.Top,
					ReportLayoutConstants.ItemHeightMin.Pixels);
			}
		}

		private void CheckControlLocation(Control control)
		{
			Point location = control.Location;

			if (control.Left < 0)
			{
				// A child moved past the left edge keeps only its inside part: Left -30 and Width
				// 100 give Right 70, so Width becomes 70 (at least the minimum) and X becomes 0.
				control.Width = control.Right < ReportLayoutConstants.ItemWidthMin.Pixels
					? ReportLayoutConstants.ItemWidthMin.Pixels
					: control.Right;

				location.X = 0;
			}
			if (control.Right > m_containerControl.Width)
			{
				location.X = m_containerControl.Width - control.Width;
			}
			if (control.Top < 0)
			{
				control.Height = control.Bottom < ReportLayoutConstants.ItemHeightMin.Pixels
					? ReportLayoutConstants.ItemHeightMin.Pixels
					: control.Bottom;

				location.Y = 0;
			}
			if (control.Bottom > m_containerControl.Height)
			{
				location.Y = m_containerControl.Height - control.Height;
			}

			// Location is assigned once, after both axes are adjusted, and only if it changed.
			if (control.Location != location)
			{
				control.Location = location;
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// The service handler and the container's SizeChanged handler are both removed.
			if (m_service != null)
			{
				m_service.ComponentChanged -= OnComponentChanged;
				m_service = null;
			}
			m_containerControl.SizeChanged -= OnContainerSizeChanged;
		}

		#endregion
	}

	#endregion
}
