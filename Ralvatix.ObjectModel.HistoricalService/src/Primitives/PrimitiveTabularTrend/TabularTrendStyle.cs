/*
 * Holds the display settings of a tabular trend: the direction, a time window given as a count of
 * units of a chosen time mode, the point count, the drawing time, paging, the light pen colors,
 * the trend type, interval handling, the text shown for null values, the row alignment and the
 * aperture. The settings persist by two routes. The first is .NET ISerializable with named
 * entries, where later entries fall back to defaults when absent. The second is a versioned custom
 * stream that the deserializing constructor reads in exactly the order Serialize writes.
 * TimeWindowWidth turns the unit count into a TimeSpan through GetTicksCount.
 */
using System;
using System.Text;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools;
using System.Runtime.Serialization;
using System.Drawing;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend
{
	[Serializable]
	internal class TabularTrendStyle : ISerializable, ICustomSerializable, ICloneable
	{
        /// <summary>
        /// These defaults are shared by the parameterless constructor, by the fallbacks in the
        /// ISerializable constructor, and by the older-version path of the custom deserializing
        /// constructor.
        /// </summary>
        public const TabularTrendDirection DefaultDirection = TabularTrendDirection.BottomUp;
        /// <summary>
        /// With the default Seconds mode, 120 units gives a two-minute window through
        /// TimeWindowWidth.
        /// </summary>
        public const long DefaultTimeWindowWidthInUnits = 120;
        public const int DefaultTrendPointCount = 10;
        public const Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams.TimeTypeMode DefaultTimeTypeMode = TimeTypeMode.Seconds;
        public const Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams.TabularTrendType DefaultTrendType = TabularTrendType.Interval;
        public const bool DefaultConstantInterval = false;
        public const PointInIntervalIfMany DefaultPointInIntervalIfMany = PointInIntervalIfMany.First;
        public const PointInIntervalIfNone DefaultPointIntervalIfNone = PointInIntervalIfNone.None;
        public const TrendRowDataAlignment DefaultRowDataAlignment = TrendRowDataAlignment.OnShotestRow;
        public const string DefaultNullValue = "Null";

		#region Style params

		private TabularTrendDirection m_direction;
		/// <summary>
		/// This is a count of units of m_timeTypeMode, not always seconds. It is still persisted
		/// under the key TimeWindowWidthInSeconds, and that key must stay as is so that existing
		/// data keeps loading.
		/// </summary>
		private long m_timeWindowWidthInUnits;
        private TimeTypeMode m_timeTypeMode;
		private int m_trendPointCount;
		private DateTime m_drawingTime;        
        private bool m_isPaging;
        private bool m_isLightPenShow;
        private Color m_lightPenBackColor;
        private Color m_lightPenTextColor;
        private TabularTrendType m_trendType;
        private bool m_constantIntervals;
        private PointInIntervalIfMany m_pointInIntervalIfMany;
        private PointInIntervalIfNone m_pointInIntervalIfNone;
        private string m_nullValue;
        private TrendRowDataAlignment m_rowDataAlignment;
        /// <summary>
        /// A non-negative value is enforced only by the Aperture setter. The constructors and
        /// deserializers assign this field directly.
        /// </summary>
        private double m_aperture;

		#endregion Style params

		#region Constructor

		public TabularTrendStyle()
		{
			m_direction = DefaultDirection;
            m_timeWindowWidthInUnits = DefaultTimeWindowWidthInUnits;
            m_trendPointCount = DefaultTrendPointCount;
            // Builds today's date, with the year, month and day taken from local DateTime.Now, at
            // 09:00, and marks its Kind as Utc.
            m_drawingTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,9, 0, 0, DateTimeKind.Utc);
            m_timeTypeMode = DefaultTimeTypeMode;
            m_isPaging = false;
            m_isLightPenShow = false;
            m_lightPenBackColor = Color.Yellow;
            m_lightPenTextColor = Color.Black;
            m_trendType = DefaultTrendType;
            m_constantIntervals = DefaultConstantInterval;
            m_pointInIntervalIfMany = DefaultPointInIntervalIfMany;
            m_pointInIntervalIfNone = DefaultPointIntervalIfNone;
            m_nullValue = DefaultNullValue;
            m_rowDataAlignment = DefaultRowDataAlignment;
            m_aperture = 0;
		}

		#endregion Constructor		

		#region ISerializable Members

		/// <summary>
		/// The first four entries are read without a check, so a stream lacking any of them fails.
		/// Each later entry is first tested with IsValueExists and takes its default when missing,
		/// which lets data written before those settings existed still load.
		/// </summary>
		protected TabularTrendStyle(SerializationInfo info, StreamingContext context)
		{
			m_direction = (TabularTrendDirection)info.GetValue("Direction", typeof(TabularTrendDirection));
            m_timeWindowWidthInUnits = info.GetInt64("TimeWindowWidthInSeconds");
			m_trendPointCount = info.GetInt32("TrendPointCount");            
            m_drawingTime = (DateTime)info.GetValue("DrawingTime", typeof(DateTime));
            if( SerializationUtilities.IsValueExists( "IsPaging", info ) )
                m_isPaging = info.GetBoolean( "IsPaging" );
            else
                m_isPaging = false;

            // GetObjectData writes the time mode as an int, which is why it is read back with
            // GetInt32 and cast.
            if (SerializationUtilities.IsValueExists("TimeTypeMode", info))
                m_timeTypeMode = (TimeTypeMode)info.GetInt32("TimeTypeMode");
            else
                m_timeTypeMode = DefaultTimeTypeMode;

            if (SerializationUtilities.IsValueExists("IsLightPenShow", info))
                m_isLightPenShow = info.GetBoolean("IsLightPenShow");
            else
                m_isLightPenShow = false;

            if (SerializationUtilities.IsValueExists("LightPenBackColor", info))
                m_lightPenBackColor = (Color)info.GetValue("LightPenBackColor", typeof(Color));
            else
                m_lightPenBackColor = Color.Yellow;

            if (SerializationUtilities.IsValueExists("LightPenTextColor", info))
                m_lightPenTextColor = (Color)info.GetValue("LightPenTextColor", typeof(Color));
            else
                m_lightPenTextColor = Color.Black;

            if (SerializationUtilities.IsValueExists("TrendType", info))
                m_trendType = (TabularTrendType)info.GetInt32("TrendType");
            else
                m_trendType = DefaultTrendType;

            if (SerializationUtilities.IsValueExists("IsConstantIntervals", info))
                m_constantIntervals = info.GetBoolean("IsConstantIntervals");
            else
                m_constantIntervals = DefaultConstantInterval;

            if (SerializationUtilities.IsValueExists("PointInIntervalIfNone", info))
                m_pointInIntervalIfNone = (PointInIntervalIfNone)info.GetInt32("PointInIntervalIfNone");
            else
                m_pointInIntervalIfNone = DefaultPointIntervalIfNone;

            if (SerializationUtilities.IsValueExists("PointInIntervalIfMany", info))
                m_pointInIntervalIfMany = (PointInIntervalIfMany)info.GetInt32("PointInIntervalIfMany");
            else
                m_pointInIntervalIfMany = DefaultPointInIntervalIfMany;

            if (SerializationUtilities.IsValueExists("NullValue", info))
                m_nullValue = info.GetString("NullValue");
            else
                m_nullValue = DefaultNullValue;

            if (SerializationUtilities.IsValueExists("RowDataAlignment", info))
                m_rowDataAlignment = (TrendRowDataAlignment)info.GetInt32("RowDataAlignment");
            else
                m_rowDataAlignment = DefaultRowDataAlignment;

            // The key spelling Apperture must match the one used in GetObjectData, or saved
            // apertures silently fall back to 0.
            if (SerializationUtilities.IsValueExists("Apperture", info))
                m_aperture = info.GetDouble("Apperture");
            else
                m_aperture = 0;


		}

		/// <summary>
		/// Writes every setting under the names the ISerializable constructor reads. Renaming a key
		/// here without changing it there breaks round-tripping.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue( "Direction", m_direction );
            info.AddValue("TimeWindowWidthInSeconds", m_timeWindowWidthInUnits);
			info.AddValue( "TrendPointCount", m_trendPointCount );
			info.AddValue( "DrawingTime", m_drawingTime );
            info.AddValue("IsPaging", m_isPaging);
            info.AddValue("TimeTypeMode", (int)m_timeTypeMode);            
            info.AddValue("IsLightPenShow", m_isLightPenShow);
            info.AddValue("LightPenBackColor", m_lightPenBackColor);
            info.AddValue("LightPenTextColor", m_lightPenTextColor);
            info.AddValue("TrendType", m_trendType);
            info.AddValue("IsConstantIntervals", m_constantIntervals);
            info.AddValue("PointInIntervalIfNone", m_pointInIntervalIfNone);
            info.AddValue("PointInIntervalIfMany", m_pointInIntervalIfMany);
            info.AddValue("NullValue", m_nullValue);
            info.AddValue("RowDataAlignment", m_rowDataAlignment);
            info.AddValue("Apperture", m_aperture);
        }

		#endregion ISerializable Members

		#region ICustomSerializable Members

		/// <summary>
		/// Accepts versions 1 to 3 and throws NotSupportedException for any other. Version 3 data
		/// comes first in the stream, then the paging and time-mode block from version 2, then the
		/// four original fields. For example, a version 2 stream skips the first block and takes
		/// defaults for it, then reads paging, time mode, direction, width, count and drawing time.
		/// </summary>
		public TabularTrendStyle( ICustomDeserializer deserializer )
		{
			int ver = deserializer.ReadInt32();
			if (ver < 1 || ver > 3)
				throw new NotSupportedException();

            // This block exists only in version 3 streams.
            if (ver > 2)
            {
                m_isLightPenShow = deserializer.ReadBoolean();
                m_lightPenBackColor = CustomSerializerHelper.ReadColor(deserializer);
                m_lightPenTextColor = CustomSerializerHelper.ReadColor(deserializer);
                m_trendType = (TabularTrendType)deserializer.ReadInt32();
                m_constantIntervals = deserializer.ReadBoolean();
                m_pointInIntervalIfNone = (PointInIntervalIfNone)deserializer.ReadInt32();
                m_pointInIntervalIfMany = (PointInIntervalIfMany)deserializer.ReadInt32();
                m_nullValue = deserializer.ReadString();
                m_rowDataAlignment = (TrendRowDataAlignment)deserializer.ReadInt32();
                m_aperture = deserializer.ReadDouble();
            }
            else
            {
                m_isLightPenShow = false;
                m_lightPenBackColor = Color.Yellow;
                m_lightPenTextColor = Color.Black;
                m_trendType = DefaultTrendType;
                m_constantIntervals = DefaultConstantInterval;
                m_pointInIntervalIfMany = DefaultPointInIntervalIfMany;
                m_pointInIntervalIfNone = DefaultPointIntervalIfNone;
                m_nullValue = DefaultNullValue;
                m_rowDataAlignment = DefaultRowDataAlignment;
                m_aperture = 0;
            }

			// This block is present in versions 2 and 3. Version 1 streams go straight to the
			// original fields.
			if (ver > 1)
			{
                m_isPaging = deserializer.ReadBoolean();
                m_timeTypeMode = (TimeTypeMode)deserializer.ReadInt32();
			}
			else
			{
			    m_isPaging = false; 
                m_timeTypeMode = TimeTypeMode.Seconds;
			}

			m_direction = (TabularTrendDirection)deserializer.ReadInt32();
            m_timeWindowWidthInUnits = deserializer.ReadInt64();
			m_trendPointCount = deserializer.ReadInt32();
			// The time is stored through ToBinary and restored with FromBinary, so its
			// DateTimeKind survives the round trip.
			m_drawingTime = DateTime.FromBinary( deserializer.ReadInt64() );
		}

		/// <summary>
		/// Always writes version 3. The write order must mirror the deserializing constructor field
		/// for field, so a new setting needs a higher version and matching branches in both.
		/// </summary>
		public void Serialize( ICustomSerializer serializer )
		{
            const int _version = 3;
            serializer.Write(_version);

            serializer.Write(m_isLightPenShow);
            CustomSerializerHelper.WriteColor(serializer, m_lightPenBackColor);
            CustomSerializerHelper.WriteColor(serializer, m_lightPenTextColor);
            serializer.Write((int)m_trendType);
            serializer.Write(m_constantIntervals);
            serializer.Write((int)m_pointInIntervalIfNone);
            serializer.Write((int)m_pointInIntervalIfMany);
            serializer.Write(m_nullValue);
            serializer.Write((int)m_rowDataAlignment);
            serializer.Write(m_aperture);

            serializer.Write( m_isPaging );
            serializer.Write((int)m_timeTypeMode);
			serializer.Write( (int)m_direction );
			serializer.Write( m_timeWindowWidthInUnits );            
			serializer.Write( m_trendPointCount );
			serializer.Write( m_drawingTime.ToBinary() );
		}

		/// <summary>
		/// Loading from a custom stream goes only through the constructor that takes an
		/// ICustomDeserializer. This instance method always throws.
		/// </summary>
		public void Deserialize( ICustomDeserializer deserializer )
		{
			throw new NotSupportedException();
		}

		#endregion ICustomSerializable Members

		#region Style params access

		public TabularTrendDirection Direction
		{
			get { return m_direction; }
			set { m_direction = value; }
		}

        public long TimeWindowWidthInUnits
		{
            get { return m_timeWindowWidthInUnits; }
            set { m_timeWindowWidthInUnits = value; }
		}

        public TimeTypeMode TimeTypeMode
        {
            get { return m_timeTypeMode; }
            set { m_timeTypeMode = value; }
        }
        

        public bool IsPaging
		{
			get { return m_isPaging; }
			set { m_isPaging = value; }
		}

        public bool IsLightPenShow
        {
            get { return m_isLightPenShow; }
            set { m_isLightPenShow = value; }
        }

        public Color LightPenBackColor
        {
            get { return m_lightPenBackColor; }
            set { m_lightPenBackColor = value; }
        }

        public Color LightPenTextColor
        {
            get { return m_lightPenTextColor; }
            set { m_lightPenTextColor = value; }
        }

		public int TrendPointCount
		{
			get { return m_trendPointCount; }
			set { m_trendPointCount = value; }
		}

		public DateTime DrawingTime
		{
			get { return m_drawingTime; }
			set { m_drawingTime = value; }
		}

        /// <summary>
        /// Multiplies the unit count by the ticks per unit. For example, 120 units in Minutes mode
        /// is 120 × 600,000,000 ticks, which is two hours. An unknown mode throws through
        /// GetTicksCount.
        /// </summary>
        internal TimeSpan TimeWindowWidth
        {
            get { return new TimeSpan(m_timeWindowWidthInUnits * GetTicksCount(m_timeTypeMode)); }
        }

        public TabularTrendType TrendType
        {
            get { return m_trendType; }
            set { m_trendType = value; }
        }

        public bool IsConstantIntervals
        {
            get { return m_constantIntervals; }
            set { m_constantIntervals = value; }
        }

        public PointInIntervalIfMany PointInIntervalIfMany
        {
            get { return m_pointInIntervalIfMany; }
            set { m_pointInIntervalIfMany = value; }
        }

        public PointInIntervalIfNone PointInIntervalIfNone
        {
            get { return m_pointInIntervalIfNone; }
            set { m_pointInIntervalIfNone = value; }
        }

        public string NullValue
        {
            get { return m_nullValue; }
            set { m_nullValue = value; }
        }

        public TrendRowDataAlignment RowDataAlignment
        {
            get { return m_rowDataAlignment; }
            set { m_rowDataAlignment = value; }
        }

        /// <summary>
        /// Negative values are rejected with ArgumentOutOfRangeException. Zero is the default.
        /// </summary>
        public double Aperture
        {
            get { return m_aperture;}
            set 
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value", Strings.ApertureCannotBeLessZero);

                m_aperture = value;
            }
        }
        
		#endregion Style params access

        #region Private methods

        /// <summary>
        /// Maps each of the four known modes to the ticks in one unit. Any other value, such as an
        /// undefined int cast during deserialization, throws ArgumentOutOfRangeException.
        /// </summary>
        private static long GetTicksCount(TimeTypeMode mode)
        {
            switch (mode)
            {
                case TimeTypeMode.Seconds:
                    return ((long)(TimeSpan.TicksPerSecond));

                case TimeTypeMode.Minutes:
                    return ((long)(TimeSpan.TicksPerMinute));

                case TimeTypeMode.Hours:
                    return ((long)(TimeSpan.TicksPerHour));

                case TimeTypeMode.Days:
                    return ((long)(TimeSpan.TicksPerDay));

                default:
                    throw new ArgumentOutOfRangeException("mode");
            }
        }


        #endregion Private methods

		#region ICloneable Members

		/// <summary>
		/// Gives a shallow copy. Every field is a value type or a string, so changing the copy's
		/// settings does not affect the original.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}

		#endregion
	}
}
