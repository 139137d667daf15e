/*
 * Hands out colors for new pens by cycling through a fixed list of 18 colors. A shared Instance
 * holds the cursor, so consecutive calls from anywhere continue the same sequence. After the last
 * color the cursor wraps back to the first.
 */
using System.Drawing;
using System.Collections.Generic;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
	public class ColorProvider
	{
		private int _index;

		public static readonly ColorProvider Instance = new ColorProvider();

		private readonly List<Color> Colors = new List<Color>();

		public ColorProvider()
		{
			this.Colors.Add(Color.Red);
			this.Colors.Add(Color.Orange);
			this.Colors.Add(Color.Yellow);
			this.Colors.Add(Color.Green);
			this.Colors.Add(Color.Blue);
			this.Colors.Add(Color.Azure);
			this.Colors.Add(Color.Brown);
			this.Colors.Add(Color.Cyan);
			this.Colors.Add(Color.DarkKhaki);
			this.Colors.Add(Color.Gray);
			this.Colors.Add(Color.HotPink);
			this.Colors.Add(Color.Indigo);
			this.Colors.Add(Color.MidnightBlue);
			this.Colors.Add(Color.Navy);
			this.Colors.Add(Color.Purple);
			this.Colors.Add(Color.Teal);
			this.Colors.Add(Color.Wheat);
			this.Colors.Add(Color.Black);
		}

		public void InitCurrentIndex(int index)
		{
			Constraints.CheckNotNull(index, "index");
			// Reduces the index modulo 18. InitCurrentIndex(20) sets the cursor to 2, so the next
			// color is Yellow.
			this._index = index % this.Colors.Count;
		}

		public Color GetNextColor()
		{
			Color result = this.Colors[this._index];
			this._index++;
			if (this._index > this.Colors.Count - 1)
			{
				this._index = 0;
			}
			return result;
		}

		/// <summary>
		/// With no existing pens this always returns Red and leaves the cursor unchanged. Otherwise
		/// it behaves like the parameterless overload.
		/// </summary>
		public Color GetNextColor(PenCollection pens)
		{
			Constraints.ParameterNotNull(pens, "pens");

			if (pens.Count == 0)
			{
				return this.Colors[0];
			}

			Color result = this.Colors[this._index];
			this._index++;
			if (this._index > this.Colors.Count - 1)
			{
				this._index = 0;
			}
			return result;
		}
	}
}
