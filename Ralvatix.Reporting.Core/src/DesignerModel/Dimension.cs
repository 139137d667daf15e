/*
 * Dimension is an immutable-looking length value, a number plus a DimensionUnit, that parses from
 * and prints to strings such as "2.5cm". Every unit conversion goes through pixels:
 * ConvertToPixels scales the stored value up, and ConvertToUnits scales it back down, using a DPI
 * read once from a 1x1 GDI+ bitmap when the type is first used. Arithmetic and comparison
 * operators, OnSizeUnitChanged and ToString(unit) all use this pixel round trip, while XML
 * serialization writes and reads the raw value with its unit suffix.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Reporting.Core.DesignerModel.Utils;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    [TypeConverter(typeof(DimensionConverter))]
    public struct Dimension : IXmlSerializable, ISupportSizeUnitConversion
    {
        #region Private fields
        /// <summary>
        /// Static initializers run in textual order, so the default unit (always Cm here) is set
        /// before the DPI probe runs.
        /// </summary>
        private static readonly DimensionUnit _defaultDimensionUnit = GetDefaultSizeUnit();

        /// <summary>
        /// Every unit factor below is scaled by this value divided by 96; at 96 DPI one centimetre
        /// is 37.8 pixels.
        /// </summary>
        private static readonly float _dotsPerInch = GetDpi();

        private double _value;

        private DimensionUnit _dimensionUnit;
        #endregion

        #region Constructors
        /// <summary>
        /// Parses strings such as "2.5 cm" using the invariant culture; a string with no suffix
        /// gets the default unit.
        /// </summary>
        public Dimension(string sizeAsString)
        {
            // A struct constructor must assign every field before it can call an instance method
            // such as Init, which is why both fields are set first and then overwritten.
            _value = 0;
            _dimensionUnit = GetDefaultSizeUnit();
            Init(sizeAsString, CultureInfo.InvariantCulture, _defaultDimensionUnit);
        }

        public Dimension(double value, DimensionUnit unit)
        {
            _value = value;
            _dimensionUnit = unit;
        }

        /// <summary>
        /// Stores pixels converted into the default unit; at 96 DPI, 100 pixels become about 2.6455
        /// cm.
        /// </summary>
        public Dimension(int valueInPixels)
        {
            _value = ConvertToUnits(valueInPixels, _defaultDimensionUnit);
            _dimensionUnit = _defaultDimensionUnit;
        }
        #endregion

        #region Public properties

        public static DimensionUnit defaultDimensionUnit
        {
            get { return _defaultDimensionUnit; }
        }

        public string AsString
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Convert.ToInt32 rounds halves to even, so 2.5 cm at 96 DPI (94.5 px) gives 94.
        /// </summary>
        public int Pixels
        {
            get { return Convert.ToInt32(PixelsF); }
        }
        #endregion

        #region Public methods

        public override string ToString()
        {
            return GetStringPresentation(_dimensionUnit, _value, CultureInfo.InvariantCulture);
        }

        public string ToString(DimensionUnit unit)
        {
            return ToString(unit, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts to the default unit, not this instance's own unit, before formatting with the
        /// given culture.
        /// </summary>
        public string ToString(CultureInfo culture)
        {
            return ToString(_defaultDimensionUnit, culture);
        }

        /// <summary>
        /// Changes unit via pixels, so the physical length is kept; 1 in at 96 DPI becomes 96 px
        /// and then about 2.54 cm, which prints as "2.5cm".
        /// </summary>
        public string ToString(DimensionUnit unit, CultureInfo culture)
        {
            var newVal = ConvertToUnits(ConvertToPixels(_value, _dimensionUnit), unit);
            return GetStringPresentation(unit, newVal, culture);
        }

       
        #endregion

        #region ISupportSizeUnitConversion Members

        /// <summary>
        /// Mutates this copy in place, keeping the same physical length under the new unit; an
        /// unchanged unit skips the conversion and its floating-point drift.
        /// </summary>
        public void OnSizeUnitChanged(DimensionUnit newUnit)
        {
            if (newUnit != _dimensionUnit)
            {
                _value = ConvertToUnits(ConvertToPixels(_value, _dimensionUnit), newUnit);
                _dimensionUnit = newUnit;
            }
        }

        #endregion

        #region Overload operators
        /// <summary>
        /// Mixed units are added in pixels and the sum is expressed in the left operand's unit: at
        /// 96 DPI, 1 cm + 10 px gives 47.8 px, about 1.2646 cm.
        /// </summary>
        public static Dimension operator +(Dimension sz1, Dimension sz2)
        {
            if (sz1._dimensionUnit == sz2._dimensionUnit) return new Dimension(sz1._value + sz2._value, sz1._dimensionUnit);
            var result = new Dimension(sz1.PixelsF + sz2.PixelsF, DimensionUnit.Pixel);
            result.OnSizeUnitChanged(sz1._dimensionUnit);
            return result;
        }

        /// <summary>
        /// A negative result throws InvalidOperationException in both branches, so a Dimension
        /// produced by subtraction is never below zero.
        /// </summary>
        public static Dimension operator -(Dimension sz1, Dimension sz2)
        {
            if (sz1._dimensionUnit == sz2._dimensionUnit)
            {
                double value = sz1._value - sz2._value;
                if (value < 0) throw new InvalidOperationException(Strings.MunuendMustBeGreaterThanSubtrahend);
                return new Dimension(value, sz1._dimensionUnit);
            }
            double pixelsValue = sz1.PixelsF - sz2.PixelsF;
            if (pixelsValue < 0) throw new InvalidOperationException(Strings.MunuendMustBeGreaterThanSubtrahend);
            var result = new Dimension(pixelsValue,DimensionUnit.Pixel);
            result.OnSizeUnitChanged(sz1._dimensionUnit);
            return result;
        }

        /// <summary>
        /// Scaling keeps the unit and does no pixel conversion.
        /// </summary>
        public static Dimension operator *(double multiplier, Dimension dm)
        {
            return new Dimension(dm._value * multiplier, dm._dimensionUnit);
        }

        public static Dimension operator *(Dimension dm, double multiplier)
        {
            return (multiplier * dm);
        }

        public static Dimension operator /(Dimension dm, double divisor)
        {
            return new Dimension(dm._value / divisor, dm._dimensionUnit);
        }

        /// <summary>
        /// Comparisons use rounded integer pixels, so 0.05 mm and 0.1 mm at 96 DPI (0.189 and 0.378
        /// px, both 0) are neither &lt; nor &gt;, and both &lt;= and &gt;= hold while == is false.
        /// </summary>
        public static bool operator <(Dimension sz1, Dimension sz2)
        {
            return sz1.Pixels < sz2.Pixels;
        }

        public static bool operator >(Dimension sz1, Dimension sz2)
        {
            return sz1.Pixels > sz2.Pixels;
        }

        public static bool operator >=(Dimension left, Dimension right)
        {
            return !(left < right);
        }

        public static bool operator <=(Dimension left, Dimension right)
        {
            return !(left > right);
        }

        public static bool operator ==(Dimension left, Dimension right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Dimension val1, Dimension val2)
        {
            return !(val1==val2);
        }
        #endregion

        #region IXmlSerializable Members
        // This method must be delcared explicitly by each implementing class, though no code is needed
        // http://msdn.microsoft.com/en-us/library/system.xml.serialization.ixmlserializable.getschema.aspx
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the element text and parses it like the string constructor, replacing both value
        /// and unit.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var data = reader.ReadString();
            Init(data, CultureInfo.InvariantCulture, _defaultDimensionUnit);
        }

        public void WriteXml(XmlWriter writer)
        {
            // Unlike ToString, this writes the unrounded value, so 2.54 cm is written as "2.54cm"
            // rather than "2.5cm".
            writer.WriteString(_value.ToString(CultureInfo.InvariantCulture) + GetUnitSerializationString(_dimensionUnit));
        }
        
        public override bool Equals(object obj) {
            if (obj is Dimension) {
                var that = (Dimension)obj;
                // Any two zero values are equal whatever their units; otherwise the units must
                // match and the values must differ by less than double.Epsilon, so 1 in and 2.54
                // cm are not equal.
                return Math.Abs(_value) < double.Epsilon && Math.Abs(that._value) < double.Epsilon ||
                       (_dimensionUnit == that._dimensionUnit && Math.Abs(_value - that._value) < double.Epsilon);
            }
            return false;
        }

        public override int GetHashCode() {
            // Zero values hash to 0, matching the Equals rule that treats every zero as equal
            // regardless of unit.
            return Math.Abs(_value) < double.Epsilon ? 0 : this.ToString().GetHashCode();
        }
        #endregion

        #region Private methods
        private double PixelsF => ConvertToPixels(_value, _dimensionUnit);

        /// <summary>
        /// Cm values are rounded to one decimal, Mm and Pixel values print with no decimals (12.6
        /// mm prints "13mm"), and other units keep up to five decimals.
        /// </summary>
        private static string GetStringPresentation(DimensionUnit unit, double value, IFormatProvider culture)
        {
            string format;
            switch (unit)
            {
                case DimensionUnit.Cm:
                    value = Math.Round(value, 1);
                    format = "0.#"; //using the shorter than default format .0
                    break;
                case DimensionUnit.Mm:
                    format = "0."; //using the shorter than default format .0
                    break;
                case DimensionUnit.Pixel:
                    format = "0."; //using the shorter than default format .0
                    break;
                default:
                    format = "0.#####";
                    break;
            }
            return value.ToString(format, culture) + GetUnitSerializationString(unit);
        }

        private void Init(string value, CultureInfo culture, DimensionUnit defaultType)
        {
            if (culture == null) {
                culture = CultureInfo.CurrentCulture;
            }
            // Lowercasing lets suffixes such as "CM" or "Px" match the lowercase names in
            // GetTypeFromString.
            var workingValue = value.Trim().ToLower();
            var length = workingValue.Length;
            var idx = -1;
            // Scans the numeric prefix made of digits, '-', '.' and ','; idx ends on its last
            // character, so "2.5 cm" gives idx 2.
            for (var i = 0; i < length; i++)
            {
                var c = workingValue[i];
                if (((c < '0' || c > '9') && c != '-') && (c != '.' && c != ','))
                {
                    break;
                }
                idx = i;
            }
            // A string starting with anything other than those characters, or an empty string, has
            // no numeric prefix and throws FormatException.
            if (idx == -1) {
                throw new FormatException(string.Format(Strings.ParseErrorNoNumericValue, value));
            }
            // The unit is resolved before the number is parsed, so "1e5" stops at 'e', takes "e5"
            // as a suffix and throws ArgumentException from GetTypeFromString.
            _dimensionUnit = idx < length - 1 ? GetTypeFromString(workingValue.Substring(idx + 1).Trim()) : defaultType;
            var expression = workingValue.Substring(0, idx + 1);
            try
            {
                TypeConverter converter = new SingleConverter();
                // SingleConverter parses with the culture's separators, and the result passes
                // through float, so precision is limited to single precision before it is stored
                // as double.
                _value = (float)converter.ConvertFromString(null, culture, expression);
            }
            catch
            {
                // Any parse failure, such as "1-2" or "1.2.3", is rethrown as FormatException
                // naming the input and the resolved unit.
                throw new FormatException(string.Format(Strings.ParseErrorNumericValueConversion, value, _dimensionUnit.ToString("G")));
            }
            // The parsed length must fit in int pixels, because Pixels converts to Int32; the
            // error message reports the allowed range in the parsed unit.
            var val = PixelsF;
            if ((val < int.MinValue) || (val > int.MaxValue))
            {
                throw new ArgumentOutOfRangeException("", string.Format(Strings.DimensionOutOfRange, ConvertToUnits(int.MinValue, _dimensionUnit), ConvertToUnits(int.MaxValue, _dimensionUnit), TypeUtilities.GetEnumValueDisplayName(_dimensionUnit, _dimensionUnit.GetType())));
            }
        }

        /// <summary>
        /// Only these nine suffixes are accepted; any other throws ArgumentException.
        /// </summary>
        private static DimensionUnit GetTypeFromString(string s) {
            // An empty remainder falls back to the static default (Cm), not to the caller's
            // defaultType.
            if (string.IsNullOrEmpty(s)) {
                return _defaultDimensionUnit;
            }
            if (s.Equals("pt")) {
                return DimensionUnit.Point;
            }
            if (s.Equals("pc")) {
                return DimensionUnit.Pica;
            }
            if (s.Equals("in")) {
                return DimensionUnit.Inch;
            }
            if (s.Equals("mm")) {
                return DimensionUnit.Mm;
            }
            if (s.Equals("cm")) {
                return DimensionUnit.Cm;
            }
            if (s.Equals("px")) {
                return DimensionUnit.Pixel;
            }
            if (s.Equals("em")) {
                return DimensionUnit.Em;
            }
            if (s.Equals("ex")) {
                return DimensionUnit.Ex;
            }
            if (s.Equals("%")) {
                return DimensionUnit.Percentage;
            }
            throw new ArgumentException(string.Format(Strings.InvalidUnitType, s));
        }

        private static DimensionUnit GetDefaultSizeUnit()
        {
            return DimensionUnit.Cm;
        }

        private static float GetDpi()
        {
            // Both the bitmap and its Graphics are disposed after DpiX is read; this runs once,
            // during type initialization.
            using (var bitmap = new Bitmap(1, 1))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    return graphics.DpiX;
                }
            }
        }

        /// <summary>
        /// These suffixes mirror those accepted by GetTypeFromString, so written XML parses back to
        /// the same unit.
        /// </summary>
        private static string GetUnitSerializationString(DimensionUnit dimensionUnit)
        {
            switch (dimensionUnit)
            {
                case DimensionUnit.Cm:
                    return "cm";
                case DimensionUnit.Point:
                    return "pt";
                case DimensionUnit.Pica:
                    return "pc";
                case DimensionUnit.Inch:
                    return "in";
                case DimensionUnit.Mm:
                    return "mm";
                case DimensionUnit.Percentage:
                    return "%";
                case DimensionUnit.Em:
                    return "em";
                case DimensionUnit.Ex:
                    return "ex";
                case DimensionUnit.Pixel:
                    return "px";
            }
            // Reached only for enum values outside the nine listed units.
            throw new ArgumentOutOfRangeException("dimensionUnit");
        }
        #endregion

        #region Private utility methods

        /// <summary>
        /// Divides by pixels per unit; Pixel, Percentage and any other unit not listed fall through
        /// and return the number unchanged.
        /// </summary>
        private static double ConvertToUnits(double pixels, DimensionUnit unit)
        {
            var result = pixels;
            switch (unit)
            {
                case DimensionUnit.Point:
                    return result / (_dotsPerInch / 72.0);
                case DimensionUnit.Pica:
                    // Pica and Em share the factor 16 pixels at 96 DPI, so they convert to the
                    // same number.
                    return result / (_dotsPerInch / 96.0 * 16.0);
                case DimensionUnit.Inch:
                    return result / _dotsPerInch;
                case DimensionUnit.Mm:
                    return result / (_dotsPerInch / 96.0 * 3.78);
                case DimensionUnit.Cm:
                    return result / (_dotsPerInch / 96.0 * 37.8);
                case DimensionUnit.Em:
                    return result / (_dotsPerInch / 96.0 * 16.0);
                case DimensionUnit.Ex:
                    return result / (_dotsPerInch / 96.0 * 8.0);
                default:
                    return pixels;
            }
        }

        /// <summary>
        /// Inverse of ConvertToUnits, multiplying by the same factors; Point and Inch use the DPI
        /// directly rather than the 96-based scale.
        /// </summary>
        private static double ConvertToPixels(double value, DimensionUnit type)
        {
            switch (type)
            {
                case DimensionUnit.Point:
                    value = value * (_dotsPerInch / 72.0);
                    return value;
                case DimensionUnit.Pica:
                    value = value * (_dotsPerInch / 96.0 * 16.0);
                    return value;
                case DimensionUnit.Inch:
                    value = value * _dotsPerInch;
                    return value;
                case DimensionUnit.Mm:
                    value = value * (_dotsPerInch / 96.0 * 3.78);
                    return value;
                case DimensionUnit.Cm:
                    value = value * (_dotsPerInch / 96.0 * 37.8);
                    return value;
                case DimensionUnit.Em:
                    value = value * (_dotsPerInch / 96.0 * 16.0);
                    return value;
                case DimensionUnit.Ex:
                    value = value * (_dotsPerInch / 96.0 * 8.0);
                    return value;
                default:
                    return value;
            }
        }
        #endregion
    }
}
