#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
#endregion

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable {

    /// <summary>
    /// Represents the kind of bounds ( Actually Pen Style ).
    /// </summary>
    [Serializable, TypeConverter(typeof(TableBoundsConverter))]
    [Editor(typeof (TableBoundsEditor), typeof (System.Drawing.Design.UITypeEditor))]
    public class TableBounds : ICloneable, ICustomSerializable {

        #region Fields

        private TableBoundStyle m_top;
        private TableBoundStyle m_left;
        private TableBoundStyle m_bottom;
        private TableBoundStyle m_right;
        private TableBoundStyle m_horz;
        private TableBoundStyle m_vert;

        #endregion



        #region .ctor

        /// <summary>
        /// Create new instance of TableBounds.
        /// </summary>
        public TableBounds()
            : this(TableBoundStyle.Thin, TableBoundStyle.Thin, TableBoundStyle.Thin, TableBoundStyle.Thin, TableBoundStyle.Thin, TableBoundStyle.Thin) {}
        /// <summary>
        /// Create new instance of TableBounds.
        /// </summary>
        /// <param name="top">Top bound style.</param>
        /// <param name="left">Left bound style.</param>
        /// <param name="bottom">Bottom bound style.</param>
        /// <param name="right">Right bound style.</param>
        public TableBounds(TableBoundStyle top, TableBoundStyle left, TableBoundStyle bottom, TableBoundStyle right)
            : this(top, left, bottom, right, TableBoundStyle.Thin, TableBoundStyle.Thin) { }

        /// <summary>
        /// Create new instance of TableBounds.
        /// </summary>
        /// <param name="top">Top bound style.</param>
        /// <param name="left">Left bound style.</param>
        /// <param name="bottom">Bottom bound style.</param>
        /// <param name="right">Right bound style.</param>
        /// <param name="horz">Horizontal bound style.</param>
        /// <param name="vert">Vertical bound style.</param>
        public TableBounds(
            TableBoundStyle top,
            TableBoundStyle left,
            TableBoundStyle bottom,
            TableBoundStyle right,
            TableBoundStyle horz,
            TableBoundStyle vert) {
            m_top = top;
            m_left = left;
            m_bottom = bottom;
            m_right = right;
            m_horz = horz;
            m_vert = vert;
        }

        #endregion



        #region ICustomSerializable Members

        /// <summary>
        /// Serialize only public properties.
        /// </summary>
        /// <param name="serializer"></param>
        public virtual void Serialize(ICustomSerializer serializer) {
            // Format version; Deserialize accepts only 1 and throws on anything else, so any
            // change to the field layout needs a new number.
            serializer.Write(1);

            // The written order is top, bottom, left, right, horz, vert, which differs from the
            // constructor order; Deserialize must read in exactly this order.
            serializer.Write((int)m_top);
            serializer.Write((int)m_bottom);
            serializer.Write((int)m_left);
            serializer.Write((int)m_right);
            serializer.Write((int)m_horz);
            serializer.Write((int)m_vert);
        }

        /// <summary>
        /// Deserialize only public properties.
        /// </summary>
        /// <param name="deserializer"></param>
        public virtual void Deserialize(ICustomDeserializer deserializer) {
            int version = deserializer.ReadInt32();
            if (version == 1) {
                // Values are cast without range checks, so a stream can yield a style outside the
                // defined enum members.
                m_top = (TableBoundStyle)deserializer.ReadInt32();
                m_bottom = (TableBoundStyle)deserializer.ReadInt32();
                m_left = (TableBoundStyle)deserializer.ReadInt32();
                m_right = (TableBoundStyle)deserializer.ReadInt32();
                m_horz = (TableBoundStyle)deserializer.ReadInt32();
                m_vert = (TableBoundStyle)deserializer.ReadInt32();
            }
            else {
                throw new NotSupportedException();
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone() {
            // A shallow copy is enough because every field is an enum value.
            return MemberwiseClone();
        }

        #endregion



        #region Properties

        /// <summary>
        /// Top bound style.
        /// </summary>
        public virtual TableBoundStyle Top => m_top;

        /// <summary>
        /// Left bound style.
        /// </summary>
        public virtual TableBoundStyle Left => m_left;

        /// <summary>
        /// Bottom bound style.
        /// </summary>
        public virtual TableBoundStyle Bottom => m_bottom;

        /// <summary>
        /// Right bound style.
        /// </summary>
        public virtual TableBoundStyle Right => m_right;

        /// <summary>
        /// Horizontal bound style.
        /// </summary>
        public virtual TableBoundStyle Horz => m_horz;

        /// <summary>
        /// Vertical bound style.
        /// </summary>
        public virtual TableBoundStyle Vert => m_vert;

        #endregion

        #region Object Members

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check makes a derived instance never equal a plain TableBounds, even
            // when all six styles match.
            if (obj.GetType() != GetType()) return false;
            return Equals((TableBounds)obj);
        }
        public bool Equals(TableBounds other) {
            if (null == other) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.m_top == m_top && other.m_left == m_left && other.m_bottom == m_bottom && other.m_right == m_right && other.m_horz == m_horz && other.m_vert == m_vert;
        }

        public override int GetHashCode() {
            unchecked {
                int result = m_top.GetHashCode();
                // Combines all six styles with 397 as the multiplier, the same fields Equals
                // compares; unchecked lets the product wrap instead of throwing.
                result = (result * 397) ^ m_left.GetHashCode();
                result = (result * 397) ^ m_bottom.GetHashCode();
                result = (result * 397) ^ m_right.GetHashCode();
                result = (result * 397) ^ m_horz.GetHashCode();
                result = (result * 397) ^ m_vert.GetHashCode();
                return result;
            }
        }

        #endregion

    }
}
