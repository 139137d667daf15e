#region Usings
using System;
using System.Drawing;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
#endregion

namespace Ralvatix.SCADA.Core.Desktops.Design
{
	/// <summary>
	/// Class represents desktop properties with applying main capabilities.
	/// <seealso cref="Ralvatix.SCADA.Core.Desktops.Design.BaseProperties" />
	/// </summary>
	internal class DesktopProperties : BaseProperties
	{
		#region Constants
		/// <summary>
		/// The max desktop height.
		/// </summary>
		private const int MaxDesktopHeight = 8640;

		/// <summary>
		/// The max desktop width.
		/// </summary>
		private const int MaxDesktopWidth = 16384;
		#endregion

		#region Class constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DesktopProperties"/> class.
		/// </summary>
		/// <param name="desktop">The current desktop.</param>
		public DesktopProperties(DesktopControl desktop) : base(desktop, desktop)
		{
		}
		#endregion Class constructors

		#region Class properties

		/// <summary>
		///  Gets region's ID.
		/// </summary>
		[LCategory("MainCategory")]
		[LDisplayName("Id")]
		[LDescription("RegionIdDescription")]
		[SortIndex(100)]
		public Guid Id => DesktopControl.Desktop.Id;

		/// <summary>
		/// Gets or sets current desktop width.
		/// </summary>
		[LCategory("MainCategory")]
		[LDisplayName("Width")]
		[LDescription("DesktopWidthDescription")]
		[SortIndex(10)]
		public int Width
		{
			// The cast holds because the DesktopProperties constructor passes the desktop as the
			// control.
			get { return ((DesktopControl)Control).DesktopSize.Width; }
			set
			{
				// Width must lie in 1..16384 inclusive and is checked before anything is assigned.
				// Size is a struct, so a new Size is built with the current height, e.g. 1920 with
				// a height of 1080 gives 1920x1080.
				Constraints.CheckBounds(value, 1, MaxDesktopWidth, "Width");
				((DesktopControl)Control).DesktopSize = new Size(value, ((DesktopControl)Control).DesktopSize.Height);
				// The workspace is marked as changed after the new size has been applied.
				DesktopControl.IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets current desktop height.
		/// </summary>
		[LCategory("MainCategory")]
		[LDisplayName("Height")]
		[LDescription("DesktopHeightDescription")]
		[SortIndex(20)]
		public int Height
		{
			get { return ((DesktopControl)Control).DesktopSize.Height; }
			set
			{
				// Height must lie in 1..8640 inclusive. A new Size keeps the current width and
				// replaces only the height.
				Constraints.CheckBounds(value, 1, MaxDesktopHeight, "Height");
				((DesktopControl)Control).DesktopSize = new Size(((DesktopControl)Control).DesktopSize.Width, value);
			}
		}

		#endregion Class properties
	}
}
