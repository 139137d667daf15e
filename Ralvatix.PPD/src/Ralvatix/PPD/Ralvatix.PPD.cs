/*
 * Holds one value of several primitive types in shared, overlapping memory, with a type tag that
 * decides which view of that memory is meaningful. The As properties convert in both directions
 * between the stored type and the requested type, and the tag never changes on a write. Values are
 * saved in three ways: as four raw 64-bit words through IDataSaver and IDataLoadTag, as a Value
 * XML element, or as a binary record that starts with a type byte. Object values are chains of
 * further values kept in PointManager.CVariantRegistrator and linked by m_nNextPoint, with -1
 * ending the chain. The writers walk these chains, and the readers rebuild them by allocating
 * registry slots one element at a time.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Ralvatix.TDS.Tools;
using System.Xml;
using Ralvatix.WT.Tools;
using Ralvatix.WT.Tools.BinaryLoadAndSave;

namespace Ralvatix.PPD
{
    /// <summary>
    /// Explicit layout puts every view in one block of memory. Bytes 0 to 31 hold the value, the
    /// type tag and the chain or string bookkeeping. The string reference sits alone at offset 32,
    /// so no reference overlaps a value field. Writing one view overwrites the others, so only the
    /// view that matches m_nType can be trusted.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SimpleTypeUnion
    {
        /// <summary>
        /// The Byte, Int16, Int32, Int64, decimal, float, double, Boolean and DateTime views all
        /// start at offset 0. The decimal view is the widest and covers bytes 0 to 15.
        /// </summary>
        [FieldOffset(0)]
        internal byte m_asByte;
        [FieldOffset(0)]
        internal Int16 m_asInt16;
        [FieldOffset(0)]
        internal Int32 m_asInt32;
        [FieldOffset(0)]
        internal Int64 m_asInt64;
        [FieldOffset(0)]
        internal decimal m_asDecimal;
        [FieldOffset(0)]
        internal float m_asSingle;
        [FieldOffset(0)]
        internal double m_asDouble;
        [FieldOffset(0)]
        internal Boolean m_asBoolean;
        [FieldOffset(0)]
        internal DateTime m_asDateTime;
        /// <summary>
        /// The four 64-bit words at offsets 0, 8, 16 and 24 cover the whole 32-byte value block.
        /// The Save and Load methods copy only these words, so everything inside the block, type
        /// tag included, travels with them.
        /// </summary>
        [FieldOffset(0)]
        internal Int64 m_dummy1;
        [FieldOffset(8)]
        internal Int64 m_dummy2;
        [FieldOffset(16)]
        internal Int64 m_dummy3;
        [FieldOffset(24)]
        internal Int64 m_dummy4;
        /// <summary>
        /// The debug counters overlay the third word, bytes 16 to 23.
        /// </summary>
        [FieldOffset(16)]
        internal int m_debugAllocNumber;
        [FieldOffset(20)]
        internal int m_debugPtListNumber;
        /// <summary>
        /// Index of the next chain element in the variant registry, with -1 ending the chain. It
        /// shares the fourth word with the type tag, so it is saved and restored with m_dummy4.
        /// </summary>
        [FieldOffset(24)]
        internal int m_nNextPoint;
        /// <summary>
        /// Type tag that every property switch reads. It lies inside m_dummy4, so assigning
        /// m_dummy4 also replaces the tag.
        /// </summary>
        [FieldOffset(28)]
        internal ETypeCode m_nType;
        [FieldOffset(30)]
        internal Byte m_nIsUsed;
        /// <summary>
        /// The string bookkeeping overlays the first two words. ReadValue stores the string
        /// registry slot in m_nStrPos and m_nPullNumber when it loads text.
        /// </summary>
        [FieldOffset(0)]
        internal int m_nStrSize;
        [FieldOffset(4)]
        internal int m_nStrPos;
        [FieldOffset(8)]
        internal int m_nPullNumber;
        /// <summary>
        /// The Guid is written and read for Object values. It occupies bytes 0 to 15, the same
        /// space as the numeric views.
        /// </summary>
        [FieldOffset(0)]
        internal Guid m_vType;
        /// <summary>
        /// Shares bytes 16 to 19 with m_debugAllocNumber and the low half of m_dummy3.
        /// </summary>
        [FieldOffset(16)]
        internal int m_nAttrDefault;
        /// <summary>
        /// The only reference field, placed after the 32-byte block. It is not part of m_dummy1 to
        /// m_dummy4, so the four-word Save and Load do not carry the text itself.
        /// </summary>
        [FieldOffset(32)]
        public string m_asString;

        /// <summary>
        /// Each As property reads the stored view and converts it to the requested type, and its
        /// setter converts the incoming value into the stored type. Narrowing casts here run
        /// unchecked, so a stored Int32 of 300 reads back as 44, and a decimal out of range throws
        /// OverflowException.
        /// </summary>
        public Byte AsByte
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return m_asByte;
                    case ETypeCode.Int16:
                        return (Byte)m_asInt16;
                    case ETypeCode.Int32:
                        return (Byte)m_asInt32;
                    case ETypeCode.Int64:
                        return (Byte)m_asInt64;
                    case ETypeCode.Decimal:
                        return (Byte)m_asDecimal;
                    case ETypeCode.Single:
                        return (Byte)m_asSingle;
                    case ETypeCode.Double:
                        return (Byte)m_asDouble;
                    case ETypeCode.Boolean:
                        return (Byte)(m_asBoolean ? 1 : 0);
                    case ETypeCode.DateTime:
                        // Only the low 8 bits of the ticks are kept.
                        return (Byte)m_asDateTime.Ticks;
                    case ETypeCode.String:
                        // Text is parsed with the invariant culture. Text that is not a whole
                        // number from 0 to 255 makes Convert throw.
                        return Convert.ToByte(m_asString, CultureInfo.InvariantCulture);
                    // Tags without a case here, such as Empty or Object, throw a plain Exception.
                    default:
                        throw new Exception();
                }
            }
            // Writes into the view chosen by the existing tag. For a DateTime target the byte is
            // taken as ticks, so 5 gives 5 ticks after DateTime.MinValue.
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)value;
                        break;
                    case ETypeCode.Int16:
                        // A byte widens exactly into every wider numeric view.
                        m_asInt16 = value;
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = value;
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = value;
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = value;
                        break;
                    case ETypeCode.Single:
                        m_asSingle = (Byte)value;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = (Byte)value;
                        break;
                    case ETypeCode.Boolean:
                        // Any nonzero byte stores true.
                        m_asBoolean = !(value == 0);
                        break;
                    case ETypeCode.DateTime:
                        m_asDateTime = new DateTime(value);
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Same conversion table with Int16 as the outside type. A stored Int32 of 70000 reads back
        /// as 4464 after the unchecked cast, and float or double values are truncated toward zero.
        /// </summary>
        public Int16 AsInt16
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return m_asByte;
                    case ETypeCode.Int16:
                        return m_asInt16;
                    case ETypeCode.Int32:
                        return (Int16)m_asInt32;
                    case ETypeCode.Int64:
                        return (Int16)m_asInt64;
                    case ETypeCode.Decimal:
                        return (Int16)m_asDecimal;
                    case ETypeCode.Single:
                        return (Int16)m_asSingle;
                    case ETypeCode.Double:
                        return (Int16)m_asDouble;
                    case ETypeCode.Boolean:
                        return (Int16)(m_asBoolean ? 1 : 0);
                    case ETypeCode.DateTime:
                        return (Int16)m_asDateTime.Ticks;
                    case ETypeCode.String:
                        return Convert.ToInt16(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)value;
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = value;
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = value;
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = value;
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = value;
                        break;
                    case ETypeCode.Single:
                        // An Int16 converts exactly to float and double, so these stores lose
                        // nothing.
                        m_asSingle = value;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = value;
                        break;
                    case ETypeCode.Boolean:
                        m_asBoolean = !(value == 0);
                        break;
                    case ETypeCode.DateTime:
                        // new DateTime throws ArgumentOutOfRangeException for negative ticks, so
                        // any negative value fails for a DateTime target.
                        m_asDateTime = new DateTime(value);
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Widening from Byte and Int16 is exact. An Int64 keeps only its low 32 bits, so
        /// 4294967297 reads as 1.
        /// </summary>
        public Int32 AsInt32
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return m_asByte;
                    case ETypeCode.Int16:
                        return m_asInt16;
                    case ETypeCode.Int32:
                        return m_asInt32;
                    case ETypeCode.Int64:
                        return (Int32)m_asInt64;
                    case ETypeCode.Decimal:
                        return (Int32)m_asDecimal;
                    case ETypeCode.Single:
                        return (Int32)m_asSingle;
                    case ETypeCode.Double:
                        return (Int32)m_asDouble;
                    case ETypeCode.Boolean:
                        return (Int32)(m_asBoolean ? 1 : 0);
                    case ETypeCode.DateTime:
                        // Only the low 32 bits of the ticks survive.
                        return (Int32)m_asDateTime.Ticks;
                    case ETypeCode.String:
                        return Convert.ToInt32(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)value;
                        break;
                    case ETypeCode.Int16:
                        // An unchecked narrowing, so 40000 is stored as -25536.
                        m_asInt16 = (Int16)value;
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = value;
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = value;
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = value;
                        break;
                    case ETypeCode.Single:
                        // An int converts implicitly to float, which rounds values beyond 24 bits
                        // of precision. 16777217 is stored as 16777216.
                        m_asSingle = value;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = value;
                        break;
                    case ETypeCode.Boolean:
                        m_asBoolean = !(value == 0);
                        break;
                    case ETypeCode.DateTime:
                        m_asDateTime = new DateTime(value);
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// This is the only integer view that returns DateTime ticks whole. Ticks survive a round
        /// trip through it, but the DateTime kind does not, because new DateTime(long) gives
        /// Unspecified.
        /// </summary>
        public Int64 AsInt64
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return m_asByte;
                    case ETypeCode.Int16:
                        return m_asInt16;
                    case ETypeCode.Int32:
                        return m_asInt32;
                    case ETypeCode.Int64:
                        return m_asInt64;
                    case ETypeCode.Decimal:
                        return (Int64)m_asDecimal;
                    case ETypeCode.Single:
                        return (Int64)m_asSingle;
                    case ETypeCode.Double:
                        return (Int64)m_asDouble;
                    case ETypeCode.Boolean:
                        return (Int64)(m_asBoolean ? 1 : 0);
                    case ETypeCode.DateTime:
                        return m_asDateTime.Ticks;
                    case ETypeCode.String:
                        return Convert.ToInt64(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)value;
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = (Int16)value;
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = (Int32)value;
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = value;
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = value;
                        break;
                    case ETypeCode.Single:
                        m_asSingle = value;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = value;
                        break;
                    case ETypeCode.Boolean:
                        m_asBoolean = !(value == 0);
                        break;
                    case ETypeCode.DateTime:
                        m_asDateTime = new DateTime(value);
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Decimal is the view whose conversions can throw on range: to integer types in the
        /// setter, and from float and double in the getter.
        /// </summary>
        public decimal AsDecimal
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return (decimal)m_asByte;
                    case ETypeCode.Int16:
                        return (decimal)m_asInt16;
                    case ETypeCode.Int32:
                        return (decimal)m_asInt32;
                    case ETypeCode.Int64:
                        return (decimal)m_asInt64;
                    case ETypeCode.Decimal:
                        return m_asDecimal;
                    case ETypeCode.Single:
                        // The float cast leaves the field unchanged. The conversion to decimal
                        // throws OverflowException for NaN, infinity or magnitudes beyond the
                        // decimal range.
                        return (decimal)(float)m_asSingle;
                    case ETypeCode.Double:
                        return (decimal)(double)m_asDouble;
                    case ETypeCode.Boolean:
                        return m_asBoolean ? 1 : 0;
                    case ETypeCode.DateTime:
                        return m_asDateTime.Ticks;
                    case ETypeCode.String:
                        return Convert.ToDecimal(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            // Decimal-to-integer casts truncate toward zero and throw OverflowException when the
            // result does not fit. For example, 255.9m stores 255 in a Byte target, while 256.7m
            // throws.
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)value;
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = (Int16)value;
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = (Int32)value;
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = (Int64)value;
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = value;
                        break;
                    case ETypeCode.Single:
                        m_asSingle = (float)value;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = (double)value;
                        break;
                    case ETypeCode.Boolean:
                        m_asBoolean = value != 0;
                        break;
                    case ETypeCode.DateTime:
                        // The long cast truncates, and new DateTime then rejects negative ticks or
                        // ticks past DateTime.MaxValue.
                        m_asDateTime = new DateTime((long)value);
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// float has a 24-bit mantissa, so large Int64 values and DateTime ticks come back rounded.
        /// </summary>
        public Single AsSingle
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return (Single)m_asByte;
                    case ETypeCode.Int16:
                        return (Single)m_asInt16;
                    case ETypeCode.Int32:
                        return (Single)m_asInt32;
                    case ETypeCode.Int64:
                        return (Single)m_asInt64;
                    case ETypeCode.Decimal:
                        return (Single)(float)m_asDecimal;
                    case ETypeCode.Single:
                        return m_asSingle;
                    case ETypeCode.Double:
                        return (Single)m_asDouble;
                    case ETypeCode.Boolean:
                        return (Single)(m_asBoolean ? 1 : 0);
                    case ETypeCode.DateTime:
                        return (Single)m_asDateTime.Ticks;
                    case ETypeCode.String:
                        return Convert.ToSingle(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            // Integer targets use Math.Floor instead of truncation, so -2.5 is stored as -3. The
            // getters cast instead and would turn a stored -2.5 into -2.
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)Math.Floor((double)value);
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = (Int16)Math.Floor((double)value);
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = (Int32)Math.Floor((double)value);
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = (Int64)Math.Floor((double)value);
                        break;
                    case ETypeCode.Decimal:
                        // Converting a float to decimal throws OverflowException for NaN, infinity
                        // or magnitudes beyond the decimal range.
                        m_asDecimal = (decimal)value;
                        break;
                    case ETypeCode.Single:
                        m_asSingle = value;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = value;
                        break;
                    case ETypeCode.Boolean:
                        m_asBoolean = (value != 0);
                        break;
                    case ETypeCode.DateTime:
                        // The value is truncated to whole ticks, so 12.9 gives 12 ticks.
                        m_asDateTime = new DateTime((Int64)value);
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// double holds integers exactly only up to 2^53. Int64 values and DateTime ticks beyond
        /// that come back rounded to the nearest representable double.
        /// </summary>
        public Double AsDouble
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return (Double)m_asByte;
                    case ETypeCode.Int16:
                        return (Double)m_asInt16;
                    case ETypeCode.Int32:
                        return (Double)m_asInt32;
                    case ETypeCode.Int64:
                        return (Double)m_asInt64;
                    case ETypeCode.Decimal:
                        return (Double)(double)m_asDecimal;
                    case ETypeCode.Single:
                        return (Double)m_asSingle;
                    case ETypeCode.Double:
                        return m_asDouble;
                    case ETypeCode.Boolean:
                        return (Double)(m_asBoolean ? 1 : 0);
                    case ETypeCode.DateTime:
                        return m_asDateTime.Ticks;
                    case ETypeCode.String:
                        return Convert.ToDouble(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            // Same floor rule as AsSingle: 7.99 stored into an Int32 target gives 7, and -0.5
            // gives -1.
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)Math.Floor(value);
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = (Int16)Math.Floor(value);
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = (Int32)Math.Floor(value);
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = (Int64)Math.Floor(value);
                        break;
                    case ETypeCode.Decimal:
                        // Like the decimal getter, this throws OverflowException for NaN, infinity
                        // or out-of-range doubles.
                        m_asDecimal = (decimal)value;
                        break;
                    case ETypeCode.Single:
                        m_asSingle = (Single)value;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = value;
                        break;
                    case ETypeCode.Boolean:
                        m_asBoolean = (value != 0);
                        break;
                    case ETypeCode.DateTime:
                        m_asDateTime = new DateTime((Int64)value);
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// A number counts as true only when it equals exactly 1, so a stored 2 or 0.5 reads as
        /// false. Yet every numeric setter in this struct turns any nonzero number into true when
        /// the target is Boolean. A DateTime value is refused.
        /// </summary>
        public Boolean AsBoolean
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return (m_asByte == 1);
                    case ETypeCode.Int16:
                        return (m_asInt16 == 1);
                    case ETypeCode.Int32:
                        return (m_asInt32 == 1);
                    case ETypeCode.Int64:
                        return (m_asInt64 == 1);
                    case ETypeCode.Decimal:
                        return (m_asDecimal == 1);
                    case ETypeCode.Single:
                        return (m_asSingle == 1);
                    case ETypeCode.Double:
                        return (m_asDouble == 1);
                    case ETypeCode.Boolean:
                        return m_asBoolean;
                    case ETypeCode.DateTime:
                        throw new InvalidCastException("Boolean to DateTime ");
                    case ETypeCode.String:
                        // Convert.ToBoolean accepts only True or False text, in any letter case.
                        // Other text throws FormatException, which is stricter than the AsString
                        // setter's rule for Boolean targets.
                        return Convert.ToBoolean(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            // true is stored as 1 and false as 0 in every numeric view, which is exactly the value
            // the getter reads as true.
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte) (value?1:0);
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = (Int16)(value ? 1 : 0);
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = (Int32)(value ? 1 : 0);
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = (Int64)(value ? 1 : 0);
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = (decimal)(value ? 1 : 0);
                        break;
                    case ETypeCode.Single:
                        m_asSingle = (value ? 1 : 0);
                        break;
                    case ETypeCode.Double:
                        m_asDouble = value ? 1 : 0;
                        break;
                    case ETypeCode.Boolean:
                        m_asBoolean = value;
                        break;
                    case ETypeCode.DateTime:
                        // A Boolean cannot be stored into a DateTime target. Here it throws a
                        // plain Exception, while the getter throws InvalidCastException.
                        throw new Exception("Boolean to DateTime");
                    case ETypeCode.String:
                        // Boolean.ToString gives True or False, which Convert.ToBoolean in the
                        // getter parses back.
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }

            }
        }

        /// <summary>
        /// Numbers are read as ticks counted from DateTime.MinValue, so a stored Int32 of 10000000
        /// gives one second after it. Negative numbers make the DateTime constructor throw.
        /// </summary>
        public DateTime AsDateTime
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return new DateTime((Int64)m_asByte);
                    case ETypeCode.Int16:
                        return new DateTime((Int64)m_asInt16);
                    case ETypeCode.Int32:
                        return new DateTime((Int64)m_asInt32);
                    case ETypeCode.Int64:
                        return new DateTime(m_asInt64);
                    case ETypeCode.Decimal:
                        return new DateTime((Int64)m_asDecimal);
                    case ETypeCode.Single:
                        return new DateTime((Int64)m_asSingle);
                    case ETypeCode.Double:
                        return new DateTime((Int64)m_asDouble);
                    case ETypeCode.Boolean:
                        throw new InvalidCastException("DateTime to Boolean ");
                    case ETypeCode.DateTime:
                        return m_asDateTime;
                    case ETypeCode.String:
                        // Parsed with the invariant culture, the same culture the AsString getter
                        // uses to format DateTime values.
                        return Convert.ToDateTime(m_asString, CultureInfo.InvariantCulture);
                    default:
                        throw new Exception();
                }
            }
            // Numeric targets receive the ticks. A Byte, Int16 or Int32 target keeps only the low
            // bits, and a Single target rounds to 24 bits of precision.
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = (Byte)value.Ticks;
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = (Int16)value.Ticks;
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = (Int32)value.Ticks;
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = value.Ticks;
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = value.Ticks;
                        break;
                    case ETypeCode.Single:
                        m_asSingle = value.Ticks;
                        break;
                    case ETypeCode.Double:
                        m_asDouble = value.Ticks;
                        break;
                    case ETypeCode.Boolean:
                        // A Boolean target becomes true for any date except DateTime.MinValue,
                        // which is the date a new DateTime-typed union starts with.
                        m_asBoolean = value != DateTime.MinValue;
                        break;
                    case ETypeCode.DateTime:
                        m_asDateTime = value;
                        break;
                    case ETypeCode.String:
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }

            }
        }

        /// <summary>
        /// Every value is formatted with the invariant culture, so the text parses back the same
        /// regardless of the machine's culture settings. A String-typed union returns its stored
        /// reference unchanged.
        /// </summary>
        public String AsString
        {
            get
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        return m_asByte.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.Int16:
                        return m_asInt16.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.Int32:
                        return m_asInt32.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.Int64:
                        return m_asInt64.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.Decimal:
                        return m_asDecimal.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.Single:
                        return m_asSingle.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.Double:
                        return m_asDouble.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.Boolean:
                        return m_asBoolean.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.DateTime:
                        return m_asDateTime.ToString(CultureInfo.InvariantCulture);
                    case ETypeCode.String:
                        return m_asString;
                    default:
                        throw new Exception();
                }
            }
            // Parses the text into the stored type with the invariant culture. Text that does not
            // fit the target type makes Convert throw.
            set
            {
                switch (m_nType)
                {
                    case ETypeCode.Byte:
                        m_asByte = Convert.ToByte(value, CultureInfo.InvariantCulture);
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = Convert.ToInt16(value, CultureInfo.InvariantCulture);
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                        break;
                    case ETypeCode.Single:
                        m_asSingle = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                        break;
                    case ETypeCode.Double:
                        m_asDouble = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                        break;
                    case ETypeCode.Boolean:
                        // For a Boolean target, any non-empty text other than "False" gives true,
                        // including "0". The empty string and "False" give false.
                        m_asBoolean = value != String.Empty && !String.Equals(value, Boolean.FalseString, StringComparison.OrdinalIgnoreCase);
                        break;
                    case ETypeCode.DateTime:
                        m_asDateTime = Convert.ToDateTime(value, CultureInfo.InvariantCulture); break;
                    case ETypeCode.String:
                        // For a String target the text is kept as given.
                        m_asString = value.ToString(CultureInfo.InvariantCulture);
                        break;
                    default:
                        throw new Exception();
                }
            }
        }

        /// <summary>
        /// Read-only. The tag is set by the constructor, by ReadValue, and by the Load methods
        /// through m_dummy4.
        /// </summary>
        public ETypeCode TypeCode
        {
            get
            {
                return m_nType;
            }
        }

        /// <summary>
        /// Writes the 32-byte block as four Int64 attributes with ids 90 to 93, which Load reads
        /// back from the same ids. The type tag, chain link and string slot go with them, but the
        /// string text at offset 32 does not.
        /// </summary>
        public void Save(IDataSaver iSaver)
        {
            iSaver.WriteAttribute(90, m_dummy1);
            iSaver.WriteAttribute(91, m_dummy2);
            iSaver.WriteAttribute(92, m_dummy3);
            iSaver.WriteAttribute(93, m_dummy4);
        }

        /// <summary>
        /// Overwrites the whole block, tag included, from the same four ids. The string reference
        /// keeps whatever it held before.
        /// </summary>
        public void Load(IDataLoadTag ILoader)
        {
            ILoader.GetAttribute(90, out m_dummy1);
            ILoader.GetAttribute(91, out m_dummy2);
            ILoader.GetAttribute(92, out m_dummy3);
            ILoader.GetAttribute(93, out m_dummy4);
        }

        /// <summary>
        /// Writes one Value element whose n1 to n4 attributes hold the raw block, plus a readable
        /// Value attribute for simple types. For an Object, each chain element is written by a
        /// recursive Save between this element's start and end tags. The elements therefore appear
        /// as child elements in chain order.
        /// </summary>
        public void Save(XmlWriter xwriter)
        {
            xwriter.WriteStartElement("Value");
            xwriter.WriteAttributeString("n1", m_dummy1.ToString());
            xwriter.WriteAttributeString("n2", m_dummy2.ToString());
            xwriter.WriteAttributeString("n3", m_dummy3.ToString());
            xwriter.WriteAttributeString("n4", m_dummy4.ToString());
            switch (m_nType)
            {
                    case ETypeCode.Object:
                        // A copy of this value serves as the cursor. Each step replaces it with
                        // the registry entry that its m_nNextPoint names and stops when the link
                        // is -1.
                        SimpleTypeUnion stTemp = this;
                        while (stTemp.m_nNextPoint != -1)
                        {
                            stTemp = PointManager.CVariantRegistrator.Instance.GetValue(stTemp.m_nNextPoint);
                            stTemp.Save(xwriter);
                        }
                        break;
                    case ETypeCode.String:
                        xwriter.WriteAttributeString("Value", AsString);
                        break;
                    // An Empty value writes only the four raw words and no Value attribute.
                    case ETypeCode.Empty:
                        break;
                    default:
                        xwriter.WriteAttributeString("Value", AsString);
                        break;
            }
            xwriter.WriteEndElement();
        }
        
        /// <summary>
        /// Restores the raw block first, which also restores m_nType from n4. The switch below
        /// therefore dispatches on the loaded type, not the previous one. A node without the n1 to
        /// n4 attributes fails with a null reference on access.
        /// </summary>
        public void Load(XmlNode oNode)
        {
            this.m_dummy1 = Convert.ToInt64(oNode.Attributes["n1"].Value);
            this.m_dummy2 = Convert.ToInt64(oNode.Attributes["n2"].Value);
            this.m_dummy3 = Convert.ToInt64(oNode.Attributes["n3"].Value);
            this.m_dummy4 = Convert.ToInt64(oNode.Attributes["n4"].Value);
            switch (m_nType)
            {
                    case ETypeCode.Object:
                        // A stored link of -1 means the chain was empty when saved, so no child
                        // nodes are read.
                        if (m_nNextPoint == -1) break;
                        int nNext = 0;
                        // A fresh registry slot is allocated, and its index replaces the saved one
                        // in m_nNextPoint. The saved index only signals that a chain exists.
                        PointManager.CVariantRegistrator.Instance.AllocVariant(ref m_nNextPoint);
                        nNext = m_nNextPoint;
                        // Each child Value node fills the slot held in nNext. When the loaded
                        // child carries a link other than -1, a new slot is allocated into the
                        // captured nNext and written into the child, and the next child goes to
                        // that slot.
                        foreach (XmlNode oValue in oNode)
                        {
                            PointManager.CVariantRegistrator.Instance.SetValue(nNext, delegate(ref SimpleTypeUnion st)
                            {
                                st.Load(oValue);
                                if (st.m_nNextPoint != -1)
                                {
                                    PointManager.CVariantRegistrator.Instance.AllocVariant(ref nNext);
                                    st.m_nNextPoint = nNext;
                                }
                            });
                        }
                        break;
                    case ETypeCode.String:
                        // The text comes from the Value attribute. The other types ignore that
                        // attribute, because their value is already in the restored words.
                        m_asString = oNode.Attributes["Value"].Value;
                        break;
                    default:
                        break;
            }
                  
        }

        /// <summary>
        /// Binary format: one type byte, then the value in its natural width, with strings written
        /// through AsString. An Object writes its Guid, then each chain element as its own
        /// WriteValue record, then a 0x00 end byte. Empty and unknown tags write only the type
        /// byte.
        /// </summary>
        public void WriteValue(FastMemoryStream memoryStream)
        {
            memoryStream.Write((byte)m_nType);
            switch (m_nType)
            {
                    case ETypeCode.Boolean:
                        memoryStream.Write(m_asBoolean);
                        break;
                    case ETypeCode.Byte:
                        memoryStream.Write(m_asByte);
                        break;
                    case ETypeCode.Int16:
                        memoryStream.Write(m_asInt16);
                        break;
                    case ETypeCode.Int32:
                        memoryStream.Write(m_asInt32);
                        break;
                    case ETypeCode.Int64:
                        memoryStream.Write(m_asInt64);
                        break;
                    case ETypeCode.Decimal:
                        memoryStream.Write(m_asDecimal);
                        break;
                    case ETypeCode.Single:
                        memoryStream.Write(m_asSingle);
                        break;
                    case ETypeCode.Double:
                        memoryStream.Write(m_asDouble);
                        break;
                    case ETypeCode.DateTime:
                        memoryStream.Write(m_asDateTime);
                        break;
                    case ETypeCode.String:
                        memoryStream.Write(AsString);
                        break;
                    case ETypeCode.Object:
                        memoryStream.Write(m_vType);
                        SimpleTypeUnion stTemp = this;
                        while (stTemp.m_nNextPoint != -1)
                        {
                            stTemp = PointManager.CVariantRegistrator.Instance.GetValue(stTemp.m_nNextPoint);
                            stTemp.WriteValue(memoryStream);
                        }
                        // ReadValue stops its element loop on this zero byte. That relies on every
                        // element record starting with a nonzero type byte.
                        memoryStream.Write((byte)0x00);
                        break;
                    default:
                        break;
            }
        }

        /// <summary>
        /// Reads one record written by WriteValue and replaces the tag first. It returns true only
        /// for an Empty record, and false for every other tag, known or not. An unknown tag leaves
        /// the stream just past its type byte.
        /// </summary>
        public bool ReadValue(FastMemoryStream memoryStream)
        {
            Boolean bFirsElem = false;
            this.m_nType = (ETypeCode)memoryStream.ReadByte();

            switch (m_nType)
            {
                    case ETypeCode.Boolean:
                        m_asBoolean = memoryStream.ReadBoolean();
                        break;
                    case ETypeCode.Byte:
                        m_asByte = (byte)memoryStream.ReadByte();
                        break;
                    case ETypeCode.Int16:
                        m_asInt16 = memoryStream.ReadInt16();
                        break;
                    case ETypeCode.Int32:
                        m_asInt32 = memoryStream.ReadInt32();
                        break;
                    case ETypeCode.Int64:
                        m_asInt64 = memoryStream.ReadInt64();
                        break;
                    case ETypeCode.Decimal:
                        m_asDecimal = memoryStream.ReadDecimal();
                        break;
                    case ETypeCode.Single:
                        m_asSingle = memoryStream.ReadSingle();
                        break;
                    case ETypeCode.Double:
                        m_asDouble = memoryStream.ReadDouble();
                        break;
                    case ETypeCode.DateTime:
                        m_asDateTime = memoryStream.ReadDateTime();
                        break;
                    case ETypeCode.String:
                        // A slot is reserved in the string registry and recorded in m_nStrPos and
                        // m_nPullNumber. The slot is then filled with the text, which m_asString
                        // also keeps.
                        PointManager.CStringRegistrator.Instance.AllocString(ref m_nStrPos, ref m_nPullNumber);
                        string sText = memoryStream.ReadString();
                        PointManager.CStringRegistrator.Instance.SetString(m_nStrPos, m_nPullNumber, sText);
                        m_asString = sText;
                        break;
                    case ETypeCode.Object:
                        m_vType = memoryStream.ReadGuid();
                        int index = 0;
                        bFirsElem = true;
                        // Starts with no chain, so an Object with no elements, whose list is only
                        // the zero byte, ends with m_nNextPoint at -1.
                        this.m_nNextPoint = -1;
                        // Peeks at the next byte. A nonzero byte is the type byte of the next
                        // element, so the position steps back one and the element's own ReadValue
                        // reads it again.
                        while (memoryStream.ReadByte() != 0)
                        {
                            memoryStream.Position -= 1;
                            // Only the first element gets its slot here, linked from this value.
                            // Later slots are allocated inside the delegate.
                            if (bFirsElem)
                            {
                                PointManager.CVariantRegistrator.Instance.AllocVariant(ref m_nNextPoint);
                                index = m_nNextPoint;
                                bFirsElem = false;
                            }
                            // The nested ReadValue fills the registry entry in place. When it
                            // returns false, which happens for any non-Empty record, a new slot is
                            // allocated into the captured index and linked from that entry, and
                            // the next pass of the loop fills it.
                            PointManager.CVariantRegistrator.Instance.SetValue(index, delegate (ref SimpleTypeUnion  st) { 
                                if (st.ReadValue(memoryStream) == false) {
                                    PointManager.CVariantRegistrator.Instance.AllocVariant(ref index);
                                    st.m_nNextPoint = index;
                                }
                            });
                        }
                        break;
                    case ETypeCode.Empty:
                        return true;
                    default:
                        return false;
            }

            return false;
        }

        // Constructor of the class
        public SimpleTypeUnion(ETypeCode eType)
        {
            // Zeroing the whole struct first clears every view, the string reference and the chain
            // fields. An Object tag is refused here with NotSupportedException.
            this = new SimpleTypeUnion();
            if (eType == ETypeCode.Object)
                throw new NotSupportedException("Inavlid type");

            m_dummy4 = 0;
            m_dummy3 = 0;
            m_dummy2 = 0;
            m_dummy1 = 0;
            // The tag must be set after m_dummy4 is cleared, because it lies inside that word and
            // would otherwise be wiped.
            m_nType = eType;
            switch (eType)
            {
                case ETypeCode.DateTime:
                    m_asDateTime = DateTime.MinValue;
                    break;
                case ETypeCode.String:
                    // A String value starts as the empty string, so AsString does not return null
                    // right after construction.
                    m_asString = "";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true for the seven numeric tags. Boolean, DateTime, String, Empty, Object and
        /// any other tag return false.
        /// </summary>
        public bool IsDigit()
        {
            switch (m_nType)
            {
                case ETypeCode.Byte:
                case ETypeCode.Int16:
                case ETypeCode.Int32:
                case ETypeCode.Double:
                case ETypeCode.Single:
                case ETypeCode.Decimal:
                case ETypeCode.Int64:
                    return true;
                default:
                    return false;
            }
        }
    }
}
