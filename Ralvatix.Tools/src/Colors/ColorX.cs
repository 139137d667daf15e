using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

namespace Ralvatix.Tools.Colors
{
	[TypeConverter(typeof(ColorXConverter))]
	[Editor(typeof(ColorXEditor), typeof(UITypeEditor))]
	public class ColorX : ICloneable
	{
		private Color _color = Color.Empty;

		///<summary>
		/// Initializes a new instance of the <see cref="ColorX" /> class.
		///</summary>
		public ColorX()
		{
		}

		///<summary>
		/// Initializes a new instance of the <see cref="ColorX" /> with the color.
		///</summary>
		///<param name="color"></param>
		public ColorX(Color color)
		{
			this._color = color;
		}

		///<summary>
		/// Set and Get the color.
		///</summary>
		public Color Color
		{
			get
			{
				return this._color;
			}
			set
			{
				this._color = value;
			}
		}

		///<summary>
		/// String Representation
		///</summary>
		///<returns></returns>
		public override string ToString()
		{
			// Goes through ColorXConverter, so known colors show their localized name.
			return TypeDescriptor.GetConverter(this).ConvertToString(this);
		}

		#region ICloneable Members

		///<summary>
		/// clone
		///</summary>
		///<returns></returns>
		public object Clone()
		{
			// Shallow copy; Color is a value type, so the clone is independent.
			return this.MemberwiseClone();
		}

		#endregion ICloneable Members
	}
}
