using System;
using System.Drawing;
using Ralvatix.ObjectModel.Binding;

namespace Ralvatix.SCADA.Core.Desktops
{
	/// <summary>
	/// Missing from the first commit: one region of a desktop. A region either shows one
	/// presentation (<see cref="Locator"/>) or is split in two child regions by a splitter placed
	/// <see cref="SplitterPosition"/> pixels from its left (vertical) or top edge.
	/// </summary>
	[Serializable]
	public class DesktopRegion : ICloneable
	{
		public DesktopRegion()
			: this(Guid.NewGuid())
		{
		}

		public DesktopRegion(Guid id)
		{
			Id = id;
			Color = SystemColors.Control;
		}

		public Guid Id { get; set; }

		/// <summary>
		/// The presentation shown in this region; null for a split region or an empty one.
		/// </summary>
		public PresentationLocator Locator { get; set; }

		public DesktopRegion FirstRegion { get; set; }

		public DesktopRegion SecondRegion { get; set; }

		public bool IsVerticalSplitter { get; set; }

		public int SplitterPosition { get; set; }

		public Color Color { get; set; }

		public bool ShowMnemoName { get; set; }

		/// <summary>
		/// Finds this region or one of its children by id.
		/// </summary>
		public DesktopRegion Find(Guid id)
		{
			if (Id == id)
				return this;
			DesktopRegion result = FirstRegion != null ? FirstRegion.Find(id) : null;
			if (result == null && SecondRegion != null)
				result = SecondRegion.Find(id);
			return result;
		}

		public object Clone()
		{
			var clone = (DesktopRegion)MemberwiseClone();
			if (FirstRegion != null)
				clone.FirstRegion = (DesktopRegion)FirstRegion.Clone();
			if (SecondRegion != null)
				clone.SecondRegion = (DesktopRegion)SecondRegion.Clone();
			return clone;
		}
	}
}
