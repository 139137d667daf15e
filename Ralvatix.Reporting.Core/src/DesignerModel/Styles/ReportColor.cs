using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
	/// <summary>
	/// A report color given either as an RGB value or as an expression.
	/// </summary>
	[TypeConverter(typeof(ReportColorConverter))]

	[Editor(typeof(ReportColorTypeEditor), typeof(UITypeEditor))]
	
	public struct ReportColor : IXmlSerializable
	{
		Color	m_colorRgb;		// if this is a ReportColor this holds its color
		string	m_colorExpression;	// ColorValue was an expression

		bool	m_isColorRgb;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ReportColor"/> struct.
		/// </summary>
		/// <param name="rptColor">The RPT color.</param>
		public ReportColor(Color rptColor)
		{
			m_colorRgb = rptColor;
			m_isColorRgb = true;
			m_colorExpression = string.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportColor"/> struct.
		/// </summary>
		/// <param name="colorString">The color name.</param>
		public ReportColor(string colorString)	
		{
			// A null or empty string is taken as an empty expression rather than an RGB value, so
			// such a value reports IsEmpty and writes back as an empty string.
			if (string.IsNullOrEmpty(colorString) || colorString[0] == '=')
			{	// this is an expression
				m_colorExpression = colorString;
				m_colorRgb = Color.Empty;
				m_isColorRgb = false;
			}
			else
			{
				m_colorRgb = RdfStringToColor(colorString);
				m_colorExpression = string.Empty;
				m_isColorRgb = true;
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the color RGB.
		/// </summary>
		/// <value>The color RGB.</value>
		public Color ColorRgb
		{
			get { return m_colorRgb; } 
			set
			{
				m_colorRgb = value;
				// Setting either form clears the other, so only the form named by m_isColorRgb
				// holds a value.
				m_colorExpression = String.Empty;
				m_isColorRgb = true;
			}
		}


		/// <summary>
		/// Gets or sets the color expression.
		/// </summary>
		/// <value>The color expression.</value>
		public string ColorExpression
		{
			get { return m_colorExpression; } 
			set
			{
				m_colorExpression = value;
				m_colorRgb = Color.Empty;
				m_isColorRgb = false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is color RGB.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is color RGB; otherwise, <c>false</c>.
		/// </value>
		public bool IsColorRgb
		{
			get { return m_isColorRgb; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </value>
		public bool IsEmpty
		{
			get 
			{
				// An RGB value holding Color.Empty also counts as empty.
				if (IsColorRgb)
					return (Color.Empty == ColorRgb);

				return string.IsNullOrEmpty(ColorExpression);
			}
		}

		/// <summary>
		/// A ReportColor instance that is not RGB
		/// </summary>
		public static readonly ReportColor Empty;

		#region Static Methods
		/// <summary>
		/// Colors to RDF string.
		/// </summary>
		/// <param name="c">The c.</param>
		/// <returns></returns>
		public static string ColorToRdfString(Color c)
		{
			if (c.IsNamedColor)
				return ToName(c);
			else
				return string.Format("#{0:x6}", c.ToArgb() & 0x00ffffff);   // #rrggbb
		}

		#endregion

		/// <summary>
		/// Converts to a string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (IsColorRgb)
				return ColorToRdfString(ColorRgb);
			return ColorExpression;
		}

		#region Operators and Overrides
		/// <summary>
		/// Performs an implicit conversion from <see cref="ReportColor"/> to <see cref="System.String"/>.
		/// </summary>
		/// <param name="repColor">The rep color.</param>
		/// <returns>The result of the conversion.</returns>
		public static implicit operator string(ReportColor repColor)
		{
			return repColor.ToString();
		}


		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			if (IsColorRgb)
				return m_colorRgb.GetHashCode();
			if (!string.IsNullOrEmpty(m_colorExpression))
				return m_colorExpression.GetHashCode();
			return 0;
		}

		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			// The type check comes before the unboxing cast, so other types return false instead
			// of throwing.
			return (null != obj && obj is ReportColor && this == (ReportColor) obj);
		}

		/// <summary>
		/// Implements the operator ==.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator==(ReportColor left, ReportColor right)
		{
			// An RGB value never equals an expression, even when both are empty.
			if (left.IsColorRgb != right.IsColorRgb)
				return false;
			
			if (left.IsColorRgb)
				return (left.ColorRgb == right.ColorRgb);

			// A null expression, as in a default-constructed value, and an empty one compare
			// equal.
			if (string.IsNullOrEmpty(left.ColorExpression))
				return string.IsNullOrEmpty(right.ColorExpression);

			return left.ColorExpression == right.ColorExpression;
		}

		/// <summary>
		/// Implements the operator !=.
		/// </summary>
		/// <param name="left">The left.</param>
		/// <param name="right">The right.</param>
		/// <returns>The result of the operator.</returns>
		public static bool operator!=(ReportColor left, ReportColor right)
		{
			return !(left == right);
		}
		#endregion

		#region COLOR CONVERSION
		//Converts a color specified in RDF into a .NET Color object.
		//The string can be either a known color name, or the color can be
		//specified in RGB hex value format, as in "#ff0000" where the first two
		//hex digits represent the red channel of the RGB color, with the third and
		//fourth representing the green, and the fifth and sixth the blue channels.
		//IN:		rdfColorString;		string with the color in RDF format
		//RETURNS:	The corresponding .NET Color.

		/// <summary>
		/// Converts a string to a color in report format.
		/// </summary>
		/// <param name="rdfColorString">String containing the name of a color as defined in the report.</param>
		/// <returns></returns>
		public static Color RdfStringToColor(string rdfColorString)
		{
			// Callers must pass a non-empty string; an empty one fails on the index. The
			// constructor and Init both send empty input to the expression path first.
			if (rdfColorString[0] == '#')
				return RgbStringToColor(rdfColorString);
			else
			{
				//Lightgray thru RDL 1.0.0.4 supported as Lightgrey
				//but specified since RDL 2008 as LightGray
				Color	c = FromName(rdfColorString);				

				// Color.FromName does not throw for unknown names; it returns a color that is not
				// a known color, which is why this check is needed.
				if(!c.IsKnownColor)
					throw(new ReportingException(string.Format(Strings.StyleInvalidColor, rdfColorString)));

				return c;
			}
		}

		/// <summary>
		/// Converts a string that auto corrects LightGrey to LightGray
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static Color FromName(string name)
		{
			// fix LightGray if specified as LightGrey
			if (name == "LightGrey")
				name = "LightGray";

			return Color.FromName(name);
		}

		/// <summary>
		/// Converts a string in report format to a Color object
		/// </summary>
		/// <param name="rptColorString">String in report format "#aabbcc" to be converted.</param>
		/// <returns></returns>
		public static Color RgbStringToColor(string rptColorString)
		{
			Byte red, green, blue;
			bool isValidRgbValue = true;

			//Remember color strings are in format: "#RRGGBB"	
			if (rptColorString.Length != 7 ||
				rptColorString[0] != '#')
				isValidRgbValue = false;
			else
			{
				// Every digit is checked here so the Convert.ToByte calls below get only hex
				// pairs.
				for (int i = 1; i<=6; i++)
				{
					//valid if the character is a Number or A-F
					string validLetters = "abcdefABCDEF";

					if (!char.IsDigit(rptColorString[i]) &&
						validLetters.IndexOf(rptColorString[i]) == -1)
					{
						isValidRgbValue = false;
						break;
					}
				}
			}

			if (!isValidRgbValue)
				throw(new ReportingException(string.Format(Strings.StyleInvalidColor, rptColorString)));
			

			// Each pair of hex digits gives one channel. For example, "#ff8000" gives red 255,
			// green 128 and blue 0.
			red = Convert.ToByte(rptColorString.Substring(1,2), 16);
			green = Convert.ToByte(rptColorString.Substring(3,2), 16);
			blue = Convert.ToByte(rptColorString.Substring(5,2), 16);

			// The result has alpha 255 and is not a named color, so ColorToRdfString writes it
			// back in hex.
			return Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// Converts from color to name, i.e. header in report
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		public static string ToName(Color color)
		{
			// fix LightGray
			string colorName = color.Name;
			// The report format spells this name LightGrey; FromName maps it back on reading, so
			// the name survives a round trip.
			if (colorName == "LightGray")
				colorName = "LightGrey";

			return colorName;
		}
		#endregion

		#region MISC HELPER METHODS
		//Checks whether the Color only has an RGB value, and if it has it
		//checks whether the RGB has x=ff (no shading)
		//Checks whether the Color supports Gradient Fill and raises an error if asked to do a gradient on a transparent color
		internal static void DisallowTransparent(ReportColor value)
		{
			if (!value.IsColorRgb)
				return;

			// Any alpha below 255 is rejected. Expressions return early above because they have no
			// value to check.
			if (value.ColorRgb.A < 0xff)
				throw new ReportingException(string.Format(Strings.StyleInvalidColor, value.ColorRgb.Name));
		}
		#endregion

		#region IXmlSerializable Members
		/// <summary>
		/// This method is reserved and should not be used.
		/// </summary>
		/// <returns>null.</returns>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Constructs the object from XML.
		/// </summary>
		/// <param name="reader">The reader stream from which the object is deserialized.</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			// Trimming makes a leading '=' at the start of the content decide the form, not any
			// whitespace before it.
			Init(reader.ReadString().Trim());
		}

		private void Init(string rdfColorString)
		{
			// Empty content leaves this value unchanged instead of failing in RdfStringToColor.
			if (rdfColorString == null || rdfColorString.Length <= 0)
				return;

			// The setters are used so that the flag and the unused field are reset together.
			if (rdfColorString[0] == '=')
				ColorExpression = rdfColorString;
			else
				ColorRgb = RdfStringToColor(rdfColorString);
		}


		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="writer">The writer stream to which the object is serialized.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// This writes the same text ReadXml accepts: a color name, "#rrggbb", or the
			// expression as it stands.
			writer.WriteString(ToString());
		}

		#endregion
	}
}
