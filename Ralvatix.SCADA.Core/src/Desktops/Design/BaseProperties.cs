#region Usings
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.PropertyGridCustomize;
#endregion

namespace Ralvatix.SCADA.Core.Desktops.Design
{
	/// <summary>
	/// Class represents Base capabilities to work with properties of items in desktop.
	/// <seealso cref="Ralvatix.Tools.PropertyGridCustomize.FilterablePropertyBase" />
	/// </summary>
	internal class BaseProperties : FilterablePropertyBase
	{
		#region Class members

		/// <summary>
		/// DesktopControl property holder.
		/// </summary>
		private readonly DesktopControl m_desktop;

		/// <summary>
		/// Control property holder.
		/// </summary>
		private readonly Control m_control;

		#endregion

		#region Class constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseProperties"/> class.
		/// </summary>
		/// <param name="desktop"><see cref="DesktopControl"/> held by properties object.</param>
		/// <param name="control"><see cref="Control"/> held by properties object.</param>
		public BaseProperties(DesktopControl desktop, Control control)
		{
			// Both references are stored as given, with no null check. DesktopProperties passes
			// the same desktop for both, so there Control and DesktopControl are one object.
			m_desktop = desktop;
			// Control is typed as a plain Control, so subclasses that need desktop members must
			// cast it back, as DesktopProperties does.
			m_control = control;
		}

		#endregion Class constructors

		#region Class properties

		/// <summary>
		/// Gets the <see cref="DesktopControl"/> containing current desktop region.
		/// </summary>
		/// <value>The desktop control.</value>
		[Browsable(false)]
		public DesktopControl DesktopControl => m_desktop;

		/// <summary>
		/// Gets the <see cref="Control"/> node.
		/// </summary>
		/// <value>The control.</value>
		[Browsable(false)]
		public Control Control => m_control;
		#endregion Class properties
	}
}
