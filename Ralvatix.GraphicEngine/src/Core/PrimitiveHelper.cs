using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Missing from the first commit: puts a primitive made by code (a wizard) on a diagram the way
	/// the designer does: at the given point, under a name unique among its new siblings.
	/// </summary>
	public static class PrimitiveHelper
	{
		/// <summary>
		/// Adds <paramref name="primitive"/> to <paramref name="container"/> at <paramref name="location"/>;
		/// when a designer host is given, the new primitive is selected in it.
		/// </summary>
		public static Primitive CreateNamedPrimitiveDefault(HostOnControlDesign host, PointF location, Primitive primitive, Primitive container)
		{
			Constraints.CheckNotNull(primitive, "primitive");
			Constraints.CheckNotNull(container, "container");
			var names = new List<string>();
			foreach (Primitive item in container.Items)
			{
				names.Add(item.Name);
			}
			primitive.Name = names.CreateUniqueName(string.IsNullOrEmpty(primitive.Name) ? primitive.ToString() : primitive.Name);
			primitive.X = location.X;
			primitive.Y = location.Y;
			container.Items.Add(primitive);
			if (host != null)
			{
				host.Select(primitive, SelectModes.Add);
			}
			return primitive;
		}
	}
}
