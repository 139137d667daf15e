/*
 * Holds a pair of Dimension values used as a two-axis size or location, with a type converter for
 * designer editing. The internal string constructor parses two Dimension parts separated by a
 * semicolon. ToString writes the parts back with "; " between them.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	[TypeConverter(typeof(SizeConverter))]
	public struct Size
	{
		#region Constructors
		public Size(Dimension x, Dimension y)
		{
			_x = x;
			_y = y;
		}

		internal Size(string value)
		{
			// A string with exactly one semicolon gives two parts, each parsed as a Dimension. A
			// string with no semicolon or with two gives one or three parts and throws
			// ArgumentException.
			string[] pair = value.Split(new[] { ';' });
			if (pair.Length != 2)
			{
				throw new ArgumentException(Strings.InvalidSizeRepresentationString, "value");
			}

			_x = new Dimension(pair[0]);
			_y = new Dimension(pair[1]);
		}
		#endregion

		#region Public properties
		/// <summary>
		/// NotifyParentProperty tells the property grid that a change to X is a change of the
		/// containing property.
		/// </summary>
		[NotifyParentProperty(true)]
		public Dimension X
		{
			get
			{
				return _x;
			}
			set
			{
				_x = value;
			}
		}

		[NotifyParentProperty(true)]
		public Dimension Y
		{
			get
			{
				return _y;
			}
			set
			{
				_y = value;
			}
		}
		#endregion

		#region Public methods
		public override string ToString()
		{
			return string.Format("{0}; {1}", _x, _y);
		}
		#endregion

		#region Private fields
		private Dimension _x;
		private Dimension _y;
		#endregion
	}
}
