/*
 * Defines one column of a tabular trend that is bound to a pen's history source. It also holds a
 * second coefficient source and a choice of what each cell shows from a sample. Its state is two
 * PenSourceInfo objects and the value type. That state is written either through ISerializable
 * (GetObjectData with the info constructor) or through the custom Serialize/Deserialize pair, and
 * each pair reads back what it wrote in the same order. The property-grid wrappers are not
 * serialized: they are built on first access over the current sources, and Clone resets them.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Properties;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend
{
    /// <summary>
    /// Колонка табличного тренда, показывающая историю одного пера.
    /// </summary>
    [Serializable]
    public class PenColumn : TableColumn
    {
        /// <summary>
        /// Each constructor and Deserialize assign this source. TabularTrend checks its binding and
        /// opens a reader on it through PenSource.
        /// </summary>
        private PenSourceInfo m_penSource;
        private PenSourceInfo m_coefficientSource;
        /// <summary>
        /// Selects what a cell shows from the nearest sample. TimeStamp shows the sample's own
        /// time, Quality shows its quality code, and any other value shows the converted value.
        /// </summary>
        private ColumnAttributeValueType m_valueType = ColumnAttributeValueType.Value;

        /// <summary>
        /// Not serialized, so both wrappers are null after deserialization or Clone and are rebuilt
        /// by their getters on first access.
        /// </summary>
        [NonSerialized]
        private PenBindingProperties m_penBinding;
        [NonSerialized]
        private PenBindingProperties m_coefficientBinding;

        /// <summary>
        /// Creates empty sources without an owner table; the alignment set by the owner constructor
        /// is left as the base class sets it.
        /// </summary>
        protected PenColumn()
        {
            m_penSource = new PenSourceInfo();
            m_coefficientSource = new PenSourceInfo();
        }

        public PenColumn(Table owner)
            : base(owner)
        {
            m_penSource = new PenSourceInfo();
            m_coefficientSource = new PenSourceInfo();
            base.TextAlign.VerticalAlign = VerticalTextAlign.Middle;
        }

        /// <summary>
        /// The keys read here must match the keys written by GetObjectData.
        /// </summary>
        protected PenColumn(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            m_penSource = (PenSourceInfo)info.GetValue("PenSource", typeof(PenSourceInfo));
            m_coefficientSource = (PenSourceInfo)info.GetValue("CoefficientSource", typeof(PenSourceInfo));
            m_valueType = (ColumnAttributeValueType)info.GetValue("ValueType", typeof(ColumnAttributeValueType));
        }

        #region Serialization

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PenSource", m_penSource);
            info.AddValue("CoefficientSource", m_coefficientSource);
            info.AddValue("ValueType", m_valueType);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            // Format marker written after the base data; Deserialize throws NotSupportedException
            // for any other number.
            serializer.Write(1);
            // Order is pen source, coefficient source, then value type as an int, and Deserialize
            // reads them back in exactly this order.
            m_penSource.Serialize(serializer);
            m_coefficientSource.Serialize(serializer);
            serializer.Write((int)m_valueType);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            if (deserializer.ReadInt32() != 1)
                throw new NotSupportedException();
            // The sources are rebuilt as new objects from the stream rather than filled in place.
            m_penSource = new PenSourceInfo(deserializer);
            m_coefficientSource = new PenSourceInfo(deserializer);
            m_valueType = (ColumnAttributeValueType)deserializer.ReadInt32();
        }

        #endregion Serialization

        /// <summary>
        /// Источник данных пера колонки.
        /// </summary>
        [Browsable(false)]
        public PenSourceInfo PenSource
        {
            // Hidden from the property grid, which edits the binding through PenBinding instead.
            get { return m_penSource; }
        }

        [LCategory("General")]
        [LDisplayName("Property_Pen_Binding")]
        [LDescription("Description_Pen_Binding")]
        [Editor(typeof(PenBindingEditor), typeof(UITypeEditor))]
        [SortIndex(0)]
        public PenBindingProperties PenBinding
        {
            get
            {
                // Built once over m_penSource and cached; Mnemoscheme is copied into the wrapper
                // only at this moment.
                if (m_penBinding == null)
                {
                    m_penBinding = new PenBindingProperties(m_penSource);
                    m_penBinding.Mnemoscheme = Mnemoscheme;
                }
                return m_penBinding;
            }
        }

        [LCategory("General")]
        [LDisplayName("Property_Pen_HistorySettingsGroup")]
        [LDescription("Description_Pen_HistorySettingsGroup")]
        [Editor(typeof(PenHistorySettingsGroupEditor), typeof(UITypeEditor))]
        [SortIndex(1)]
        public string HistorySettingsGroupName
        {
            get
            {
                // Any binding that is not a BindingToAttribute reads as an empty group name.
                BindingToAttribute binding = m_penSource.Binding as BindingToAttribute;
                return binding == null ? string.Empty : binding.HistorySettingsGroupName;
            }
            set
            {
                BindingToAttribute binding = m_penSource.Binding as BindingToAttribute;
                // With no attribute binding the assignment is ignored without error.
                if (binding == null)
                    return;
                // The group is changed by replacing the whole binding with a new
                // BindingToAttribute that keeps the old attribute locator. The undo entry is
                // labelled with the pen binding name.
                SetUndoHoldProperty("HistorySettingsGroupName", Strings.Property_Pen_Binding, HistorySettingsGroupName, value,
                    newValue => m_penSource.Binding = new BindingToAttribute(binding.AttributeLocator, newValue));
            }
        }

        [LCategory("General")]
        [LDisplayName("Property_Coefficient_Binding")]
        [LDescription("Description_Coefficient_Binding")]
        [Editor(typeof(PenColumnCoefficientBindingEditor), typeof(UITypeEditor))]
        [SortIndex(2)]
        public PenBindingProperties CoefficientBinding
        {
            get
            {
                if (m_coefficientBinding == null)
                {
                    // Built once over m_coefficientSource and cached, like PenBinding.
                    m_coefficientBinding = new PenBindingProperties(m_coefficientSource);
                }
                return m_coefficientBinding;
            }
        }

        [LCategory("General")]
        [LDisplayName("Property_PenColumn_ValueType")]
        [LDescription("Description_PenColumn_ValueType")]
        [SortIndex(3)]
        public ColumnAttributeValueType ValueType
        {
            get { return m_valueType; }
            set
            {
                // The change goes through the undo-aware setter with the old value, the new value
                // and a lambda that stores it.
                SetUndoHoldProperty("ValueType", Strings.Property_PenColumn_ValueType, ValueType, value, newValue => m_valueType = newValue);
            }
        }

        public override string ToString()
        {
            return Strings.TabularTrend_PenColumn;
        }

        public override object Clone()
        {
            // The sources are cloned so the copy and the original never share a PenSourceInfo. The
            // wrappers are cleared so the clone builds new ones over its own sources.
            PenColumn clone = (PenColumn)base.Clone();
            clone.m_penSource = (PenSourceInfo)m_penSource.Clone();
            clone.m_coefficientSource = (PenSourceInfo)m_coefficientSource.Clone();
            clone.m_penBinding = null;
            clone.m_coefficientBinding = null;
            return clone;
        }
    }
}
