/*
 * A table column that shows trend timestamps and adds a TrendTimeFormat setting to TableColumn.
 * The format persists after the base column data, both as the ISerializable entry TimeFormat and,
 * in the custom stream, behind a version tag of 1. The appearance overrides only forward to the
 * base class while making those properties browsable in a fixed order after TimeFormat.
 */
using System;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using System.Drawing;
using System.Runtime.Serialization;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend
{
    [Serializable]
    public class TimeColumn : TableColumn
    {
        private TrendTimeFormat m_timeFormat;

        /// <summary>
        /// Leaves m_timeFormat at the enum's zero value.
        /// </summary>
        protected TimeColumn()
        { }

        public TimeColumn(Table owner)
            : base(owner)
        {
            // New columns center their text vertically.
            base.TextAlign.VerticalAlign = VerticalTextAlign.Middle;
        }

        protected TimeColumn(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_timeFormat = (TrendTimeFormat)info.GetValue("TimeFormat", typeof(TrendTimeFormat));
        }

        #region Serialization

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TimeFormat", m_timeFormat);
        }

        /// <summary>
        /// Base data is written first, then version 1, then the format. Deserialize must read in
        /// this same order.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(1);
            serializer.Write((int)m_timeFormat);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            // Any tag other than 1 is rejected, so a different layout fails loudly instead of
            // misreading the format.
            if (deserializer.ReadInt32() != 1)
                throw new NotSupportedException();
            m_timeFormat = (TrendTimeFormat)deserializer.ReadInt32();
        }

        #endregion Serialization

        /// <summary>
        /// The override only passes through to the base. Its purpose is to set Browsable(true) and
        /// SortIndex, which place the property in the grid.
        /// </summary>
        [Browsable(true)]
        [SortIndex(2)]
        public override Color FillColor
        {
            get
            {
                return base.FillColor;
            }
            set
            {
                base.FillColor = value;
            }
        }

        [Browsable(true)]
        [SortIndex(3)]
        public override Color TextColor
        {
          get
            {
                return base.TextColor;
            }
            set
            {
                base.TextColor = value;
            }
        }

        [SortIndex(4)]
        [Browsable(true)]
        public override Font TextFont
        {
            get
            {
                return base.TextFont;
            }
            set
            {
                base.TextFont = value;
            }
        }

        [SortIndex(5)]
        [Browsable(true)]
        public override TextAlign TextAlign
        {
            get
            {
                return base.TextAlign;
            }
            set
            {
                base.TextAlign = value;
            }
        }

        [LCategory("TabularTrend_TimeFormat")]
        [LDisplayName("Property_TabularTrend_TimeFormat")]
        [LDescription("Description_TabularTrend_TimeFormat")]
        [DefaultValue(TrendTimeFormat.LongDateTime)]
        [SortIndex(0)]
        public virtual TrendTimeFormat TimeFormat
        {
            get { return m_timeFormat; }
            set 
            {
                // When the owning table has undo enabled, the change goes through
                // SetUndoHoldProperty, and the delegate assigns the field. Otherwise the field is
                // set directly and no undo record is made.
                if (Table.UndoEnabled)
                    SetUndoHoldProperty<TrendTimeFormat>("TimeFormat", Strings.Property_TabularTrend_TimeFormat, TimeFormat, value, delegate(TrendTimeFormat newValue)
                    {
                        m_timeFormat = newValue;
                    });
                else
                    m_timeFormat = value;
            }
        }
               
        public override string ToString()
        {
            return Strings.TabularTrend_TimeColumn;
        }

        #region ICloneable Members

        /// <summary>
        /// Returns the base clone cast to TimeColumn.
        /// </summary>
        public override object Clone()
        {
            return (TimeColumn)base.Clone();
        }

        #endregion
    }
}
