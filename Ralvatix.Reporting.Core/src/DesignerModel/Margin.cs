/*
 * A Margin holds the four page margins as Dimension values, and MarginConverter lets a property
 * grid show them as expandable sub-properties. When a sub-property changes, the converter builds a
 * new Margin from all four current values instead of changing the existing struct. ToString joins
 * them in the order left, right, top, bottom.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The page margins of a report.
	/// </summary>
	[TypeConverter(typeof(MarginConverter))]
	public struct Margin
	{
		private Dimension _left;
		private Dimension _right;
		private Dimension _top;
		private Dimension _bottom;

		public Margin(Dimension left, Dimension right, Dimension top, Dimension bottom)
		{
			_left = left;
			_right = right;
			_top = top;
			_bottom = bottom;
		}

		/// <summary>
		/// NotifyParentProperty tells the property grid that changing this value changes the parent
		/// Margin, so the grid rebuilds the parent through MarginConverter.CreateInstance.
		/// </summary>
		[NotifyParentProperty(true)]
		public Dimension Left
		{
			get { return _left; }
			set { _left = value; }
		}

		[NotifyParentProperty(true)]
		public Dimension Right
		{
			get { return _right; }
			set { _right = value; }
		}

		[NotifyParentProperty(true)]
		public Dimension Top
		{
			get { return _top; }
			set { _top = value; }
		}

		[NotifyParentProperty(true)]
		public Dimension Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}; {1}; {2}; {3}", _left, _right, _top, _bottom);
		}
	}

	/// <summary>
	/// Shows the margins expandable; a changed margin makes a new Margin.
	/// </summary>
	public class MarginConverter : ExpandableObjectConverter
	{
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// All four keys must be present and hold Dimension values; the key names must match
			// the property names exactly.
			return new Margin((Dimension)propertyValues["Left"], (Dimension)propertyValues["Right"],
				(Dimension)propertyValues["Top"], (Dimension)propertyValues["Bottom"]);
		}
	}
}
