using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Ralvatix.Reporting.Designer.ControlDesigners.Utils;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
	/// <summary>
	///     Дизайнер для компонента <see cref="Ralvatix.Reporting.Designer.Controls.RectangleReportItem" />.
	/// </summary>
	internal class RectangleControlDesigner : BorderControlDesigner
	{
		private ControlLocationHelper m_helper;

		/// <summary>
		///     Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component">
		///     The <see cref="T:System.ComponentModel.IComponent" /> to associate with the designer.
		/// </param>
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Without a change service no helper is created, so child items are not kept inside
			// the rectangle.
			var service =
				(IComponentChangeService) GetService(typeof (IComponentChangeService));
			if (service != null)
			{
				// Check contained controls on location
				m_helper = new ControlLocationHelper(service, Control);
			}
		}

		/// <summary>
		///     Releases the unmanaged resources used by the
		///     <see cref="T:System.ComponentModel.Design.ComponentDesigner" />
		///     and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		///     true to release both managed and unmanaged resources; false to release only unmanaged
		///     resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// The helper unsubscribes from the change service; the helper can be null when
			// Initialize found no service.
			if (m_helper != null)
			{
				m_helper.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
