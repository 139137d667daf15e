/*
 * Wraps a MultiColor as a property-grid object that shows one color as RGB, HSB and alpha
 * subproperties, each with its own converter. The object also has a collapsed "ARGB: a, r, g, b"
 * text form and a swatch painted over a checkerboard. All views read and write the single mcolor
 * field, so setting any one of them replaces the shared color. The changeable flag given at
 * construction makes the converters refuse text and the editor hide its button. The editor does no
 * editing itself: it raises EditingEvent for the host to handle and returns the same object.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Controls;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
	/// <summary>
	/// These attributes make the grid show the object as an expandable ARGB string, with a swatch
	/// and an edit button supplied by MultiColorPropertyEditor.
	/// </summary>
	[TypeConverter(typeof(MultiColorPropertyConverter))]
	[Editor(typeof(MultiColorPropertyEditor), typeof(UITypeEditor))]
	class MultiColorProperty
	{
		/// <summary>
		/// The one store behind Color, Prop1_RGB, Prop2_HSB and Prop3_Alpha; each getter converts
		/// from it and each setter replaces it, using the explicit conversions declared on the
		/// Colors types.
		/// </summary>
		private Colors.MultiColor mcolor;
		private bool changeable;

		public event EventHandler EditingEvent;
		
		public MultiColorProperty(Color color, bool changeable)
		{
			mcolor = new Colors.MultiColor((Colors.RgbColor)color);
			this.changeable = changeable;
		}

		[Browsable(false)]
		public Color Color
		{
			get { return (Color)mcolor; }
			set { mcolor = (Colors.MultiColor)value; }
		}

		[Browsable(false)]
		public bool IsChangeable
		{
			get { return changeable; }
		}


		[DisplayName("RGB")]
		[TypeConverter(typeof(RgbColorConverter))]
		public Colors.RgbColor Prop1_RGB 
		{
			get { return (Colors.RgbColor)mcolor; }
			set { mcolor = (Colors.MultiColor)value; } 
		}
		[DisplayName("HSB")]
		[TypeConverter(typeof(HsbColorConverter))]
		public Colors.HsbColor Prop2_HSB
		{
			get { return (Colors.HsbColor)mcolor; }
			set { mcolor = (Colors.MultiColor)value; } 
		}
		[DisplayName("Alpha")]
		[TypeConverter(typeof(AlphaConverter))]
		public int Prop3_Alpha 
		{
			get { return mcolor.Alpha; }
			// AlphaConverter caps text input at 255 before it reaches here, so the byte cast keeps
			// grid-entered values in range.
			set { mcolor.Alpha = (byte)value; } 
		}

		public void EditingValue()
		{
			// Raises EditingEvent with empty arguments; nothing happens when no handler is
			// attached.
			if (EditingEvent != null)
				EditingEvent(this, EventArgs.Empty);
		}
	}

	// CONVERTER
	public class MultiColorPropertyConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is MultiColorProperty)
			{
				MultiColorProperty mcolorprop = (MultiColorProperty)value;
				string sep = culture.TextInfo.ListSeparator;
				// Example: opaque red with separator "," gives "ARGB: 255, 255, 0, 0".
				return String.Format("ARGB: {1}{0} {2}{0} {3}{0} {4}", sep, mcolorprop.Color.A, mcolorprop.Color.R, mcolorprop.Color.G, mcolorprop.Color.B);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// This reads the property's current value rather than context.Instance, because here
			// the MultiColorProperty is the value being edited, not the owning object.
			object prop = context == null ? null : context.PropertyDescriptor.GetValue(context.Instance);
			if (sourceType == typeof(string) && prop is MultiColorProperty && !((MultiColorProperty)prop).IsChangeable)
				return false;


			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				string strValue = (string)value;

				string pattern = @"\A\s*ARGB\s*:\s*(\d+)\s*;\s*(\d+)\s*;\s*(\d+)\s*;\s*(\d+)\s*\z";
				pattern = pattern.Replace(";", culture.TextInfo.ListSeparator);
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(pattern);

				int a,r_,g,b;
				try
				{
					System.Text.RegularExpressions.Match m = r.Match(strValue);
					a = int.Parse(m.Groups[1].Value);
					r_ = int.Parse(m.Groups[2].Value);
					g = int.Parse(m.Groups[3].Value);
					b = int.Parse(m.Groups[4].Value);
					if (a > 255)
						a = 255;
					if (r_ > 255)
						r_ = 255;
					if (g > 255)
						g = 255;
					if (b > 255)
						b = 255;
				}
				catch
				{
					// Unmatched or overflowing text keeps the current property value.
					return context.PropertyDescriptor.GetValue(context.Instance);
				}

				// Parsed text always produces a new changeable property, and the new object starts
				// with no EditingEvent handlers.
				MultiColorProperty prop = new MultiColorProperty(Color.FromArgb(a,r_,g,b), true);
				return prop;
			}

			return base.ConvertFrom(context, culture, value);
		}
	}

	// EDITOR
	class MultiColorPropertyEditor : UITypeEditor
	{
		private readonly System.Drawing.Size ChessCellSize = new Size(3,3);
		private readonly Color FirstChessCellsColor = Color.Gray;
		private readonly Color SecondChessCellsColor = Color.White;

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			object value = context.PropertyDescriptor.GetValue(context.Instance);
			// Read-only properties get no edit button; all others get a modal "..." button.
			if (value is MultiColorProperty && !((MultiColorProperty)value).IsChangeable)
				return UITypeEditorEditStyle.None;
			
			return UITypeEditorEditStyle.Modal;	
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
		
			MultiColorProperty multicolorV = (MultiColorProperty)value;

			// Clicking the button raises EditingEvent so handlers can change the color; returning
			// the same object makes the grid keep that instance.
			multicolorV.EditingValue();
			
			return value;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override void PaintValue(PaintValueEventArgs e)
		{
			MultiColorProperty multicolorV = (MultiColorProperty)e.Value;

			// The checkerboard is drawn first so a translucent color shows it through; for
			// example, alpha 128 blends the color half-and-half with the grey and white cells.
			using (ChessBrush b = new ChessBrush(ChessCellSize, FirstChessCellsColor, SecondChessCellsColor))
			{
				e.Graphics.FillRectangle(b.GetBrush(), e.Bounds);
			}
			
			using (SolidBrush b = new SolidBrush(multicolorV.Color))
			{
				e.Graphics.FillRectangle(b, e.Bounds);
			}
		}
	}
}
