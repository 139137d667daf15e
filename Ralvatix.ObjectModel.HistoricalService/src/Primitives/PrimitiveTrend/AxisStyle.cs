/*
 * Holds the display settings of a trend axis: scale adjustment mode, gridline and label counts,
 * and label color, font and alignment. These settings travel through two serialization paths. The
 * standard .NET path writes named values in GetObjectData and reads them back by the same names in
 * the protected constructor. The custom path writes a version number 1 and then the fields in a
 * fixed order in Serialize, and the ICustomDeserializer constructor reads them back in that same
 * order. Clone gives each copy its own Font instance.
 */
namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
    using Ralvatix.Tools;
    using Ralvatix.Tools.CustomSerialize;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Стиль оси.
    /// </summary>
    [Serializable]
    internal class AxisStyle : ISerializable, ICustomSerializable, ICloneable
    {
        /// <summary>
        /// Defaults are manual scale adjustment, three gridlines, three labels and black Arial
        /// labels at size 12 with single-sided alignment.
        /// </summary>
        public AxisStyle()
        {
            m_scaleAdjustment = DefaultScaleAdjustment;
            m_gridlineCount = 3;
            m_labelCount = 3;
            m_labelColor = Color.Black;
            m_labelFont = FontHelper.CreateFont("Arial", 12f);
            m_labelAlignment = DefaultLabelAlignment;
        }

        /// <summary>
        /// The formatter calls this during standard deserialization; every key must match one
        /// written in GetObjectData, or the read fails.
        /// </summary>
        protected AxisStyle(SerializationInfo info, StreamingContext context)
        {
            m_scaleAdjustment = (AxisScaleAdjustment)info.GetValue("ScaleAdjustment", typeof(AxisScaleAdjustment));
            m_gridlineCount = info.GetInt32("GridlineCount");
            m_labelCount = info.GetInt32("LabelCount");
            m_labelColor = (Color)info.GetValue("LabelColor", typeof(Color));
            m_labelFont = (Font)info.GetValue("LabelFont", typeof(Font));
            m_labelAlignment = (AxisLabelAlignments)info.GetValue("LabelAlignment", typeof(AxisLabelAlignments));
        }

        public AxisStyle(ICustomDeserializer deserializer)
        {
            // The leading value is a format version: only 1, as written by Serialize, is accepted,
            // and any other value throws before a field is read.
            if (deserializer.ReadInt32() != 1)
            {
                throw new System.NotSupportedException();
            }
            // The reads follow the exact write order of Serialize; reordering either side shifts
            // every later field.
            m_scaleAdjustment = (AxisScaleAdjustment)deserializer.ReadInt32();
            m_gridlineCount = deserializer.ReadInt32();
            m_labelCount = deserializer.ReadInt32();
            m_labelColor = CustomSerializerHelper.ReadColor(deserializer);
            // A font that cannot be read is replaced by FontHelper.DefaultFont and a warning is
            // traced, so a bad font does not fail the whole axis style.
            try
            {
                m_labelFont = CustomSerializerHelper.ReadFont(deserializer);
            }
            catch (Exception e)
            {
                m_labelFont = FontHelper.DefaultFont;
                if (HistoricalServiceLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, string.Format("Ошибка чтения при десериализации: {1} {0}", e, this));
            }
            m_labelAlignment = (AxisLabelAlignments)deserializer.ReadInt32();
        }

        /// <summary>
        /// Callers need serialization formatter permission before the field values are exposed.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("ScaleAdjustment", m_scaleAdjustment);
            info.AddValue("GridlineCount", m_gridlineCount);
            info.AddValue("LabelCount", m_labelCount);
            info.AddValue("LabelColor", m_labelColor);
            info.AddValue("LabelFont", m_labelFont);
            info.AddValue("LabelAlignment", m_labelAlignment);
        }

        public void Serialize(ICustomSerializer serializer)
        {
            if (serializer == null)
            {
                throw new ArgumentNullException("serializer");
            }
            // This version marker must stay in step with the check in the ICustomDeserializer
            // constructor.
            serializer.Write(1);
            // Enums are stored as their int values, so renumbering AxisScaleAdjustment or
            // AxisLabelAlignments changes how stored data is read back.
            serializer.Write((int)m_scaleAdjustment);
            serializer.Write(m_gridlineCount);
            serializer.Write(m_labelCount);
            CustomSerializerHelper.WriteColor(serializer, m_labelColor);
            CustomSerializerHelper.WriteFont(serializer, m_labelFont);
            serializer.Write((int)m_labelAlignment);
        }

        /// <summary>
        /// This type is only read through the ICustomDeserializer constructor; this method throws.
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotSupportedException();
        }

        public object Clone()
        {
            // MemberwiseClone copies the references as they are, so without the next line both
            // copies would share one Font object.
            AxisStyle  ret = (AxisStyle)MemberwiseClone();
            ret.m_labelFont = (Font)m_labelFont.Clone();
            return ret;
        }

        #region Properties 

        public AxisScaleAdjustment ScaleAdjustment
        {
            get
            {
                return m_scaleAdjustment;
            }
            set
            {
                m_scaleAdjustment = value;
            }
        }

        /// <summary>
        /// There is no range check: any int, including zero or a negative value, is stored and
        /// serialized unchanged.
        /// </summary>
        public int GridlineCount
        {
            get
            {
                return m_gridlineCount;
            }
            set
            {
                m_gridlineCount = value;
            }
        }

        public int LabelCount
        {
            get
            {
                return m_labelCount;
            }
            set
            {
                m_labelCount = value;
            }
        }

        public Color LabelColor
        {
            get
            {
                return m_labelColor;
            }
            set
            {
                m_labelColor = value;
            }
        }

        /// <summary>
        /// The getter and setter pass the Font instance itself with no copy; only Clone creates a
        /// separate Font.
        /// </summary>
        public Font LabelFont
        {
            get
            {
                return m_labelFont;
            }
            set
            {
                m_labelFont = value;
            }
        }

        public AxisLabelAlignments LabelAlignment
        {
            get
            {
                return m_labelAlignment;
            }
            set
            {
                m_labelAlignment = value;
            }
        }

        #endregion Properties 

        #region Constants 

        /// <summary>
        /// These constants supply the defaults used by the parameterless constructor.
        /// </summary>
        public const AxisScaleAdjustment DefaultScaleAdjustment = AxisScaleAdjustment.Manual;

        public const AxisLabelAlignments DefaultLabelAlignment = AxisLabelAlignments.SingleSidedA;

        #endregion Constants 

        #region Fields 

        private AxisScaleAdjustment m_scaleAdjustment;

        private int m_gridlineCount;

        private int m_labelCount;

        private Color m_labelColor;

        private Font m_labelFont;

        private AxisLabelAlignments m_labelAlignment;

        #endregion Fields 

    }
}
