/*
 * Holds a pen's color, width and dash pattern as an editable, observable value that the property
 * grid shows as expandable sub-properties. Each setter takes the instance lock and ignores a value
 * equal to the current one; otherwise it stores the value, marks the object dirty and raises
 * PropertyChanged. There are two persistence paths. Standard ISerializable writes three named
 * values. The custom serializer writes a version number and then color, width and dash style in a
 * fixed order, which the ICustomDeserializer constructor reads back. Neither path writes the
 * owner, the dirty flag or subscribers, and Clone gives the copy no subscribers and its own lock.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Globalization;

using DisplayNameAttribute = Ralvatix.ObjectModel.HistoricalService.Resources.LDisplayNameAttribute;
using DescriptionAttribute = Ralvatix.ObjectModel.HistoricalService.Resources.LDescriptionAttribute;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing;
using Ralvatix.GraphicEngine;
using System.ComponentModel.Design;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
    /// <summary>
    /// Стиль линии
    /// </summary>
    [TypeConverter(typeof(ExpandablePropertiesConverter))]
    [Serializable]
    public class LineStyle : ISerializable, ICustomSerializable, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public LineStyle()
        {
            // Defaults are black, width 1 and solid, which are the same width and pattern the
            // single-color constructor passes.
            _color = Color.Black;
            _width = 1;
            _dashStyle = DashStyle.Solid;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="color">Цвет</param>
        public LineStyle(Color color) : this(color, 1, DashStyle.Solid) { }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="color">Цвет</param>
        /// <param name="width">Ширина линии</param>
        /// <param name="dashStyle">Стиль линии</param>
        public LineStyle(Color color, float width, DashStyle dashStyle)
        {
            _color = color;
            _width = width;
            _dashStyle = dashStyle;
        }

        /// <summary>
        /// Конструктор сериализации
        /// </summary>
        /// <param name="info">Информация о сериализации</param>
        /// <param name="context">Контекст сериализации</param>
        protected LineStyle(SerializationInfo info, StreamingContext context)
        {
            // These names must match the ones GetObjectData writes; a name missing from the stream
            // makes SerializationInfo throw.
            _color = (Color)info.GetValue("Color", typeof(Color));
            _width = info.GetSingle("Width");
            _dashStyle = (DashStyle)info.GetValue("DashStyle", typeof(DashStyle));
        }

        /// <summary>
        /// Конструктор кастомной десериализации
        /// </summary>
        /// <param name="deserializer">Десериализатор</param>
        public LineStyle(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            // Version 1 stored the width as an integer, version 2 as a float.
            int version = deserializer.ReadInt32();
            Constraints.CheckNotNull(version, "version");

            _color = CustomSerializerHelper.ReadColor(deserializer);
            // A version 1 width is read as an int and widened to float, so a stored 3 becomes
            // 3.0f; any higher version reads a float. All reads must follow the order Serialize
            // writes.
            _width = version > 1 ? deserializer.ReadSingle() : deserializer.ReadInt32();
            _dashStyle = (DashStyle)deserializer.ReadInt32();
        }

        #region ISerializable Members
        /// <summary>См. описание интерфейса <see cref="ISerializable"/>.</summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            // Only these three values are written, so a deserialized instance starts with no
            // owner, IsDirty false and no handlers.
            info.AddValue("Color", _color);
            info.AddValue("Width", _width);
            info.AddValue("DashStyle", _dashStyle);
        }
        #endregion

        #region ICustomSerializable Members
        /// <summary>
        /// См. описание интерфейса <see cref="ICustomSerializable"/>
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            // The version is always written as 2, so the width goes out as a float; the
            // deserializing constructor chooses its width read by this number.
            const int version = 2;
            serializer.Write(version);

            // Color, then width, then dash style as an int must stay in step with the reads in the
            // ICustomDeserializer constructor.
            CustomSerializerHelper.WriteColor(serializer, _color);
            serializer.Write(_width);
            serializer.Write((int)_dashStyle);
        }

        /// <summary>
        /// См. описание интерфейса <see cref="ICustomSerializable"/>
        /// </summary>
        public void Deserialize(ICustomDeserializer deserializer)
        {
            // An existing object cannot be refilled in place; instances are restored only through
            // the constructor that takes an ICustomDeserializer.
            throw new NotSupportedException();
        }
        #endregion

        #region ICloneable Members

        /// <summary>См. описание интерфейса <see cref="ICloneable"/>.</summary>
        public object Clone()
        {
            // MemberwiseClone copies color, width, dash style, owner and the dirty flag. The event
            // and lock are then reset, so the copy has none of the original's subscribers and does
            // not share its lock.
            LineStyle penStyle = (LineStyle)this.MemberwiseClone();
            penStyle._event = null;
            penStyle._sync = new object();
            return penStyle;
        }
        #endregion

        #region Public Properties
        /// <summary>Цвет.</summary>
        [DisplayName("LineStyle_Name_Color")]
        [Description("LineStyle_Desc_Color")]
        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                // Setters serialize on _sync while getters read without it. The notification also
                // runs inside the lock, so handlers execute while it is held.
                lock (_sync)
                {
                    // An equal value returns before NotifyPropertyChange, so assigning the current
                    // color neither raises PropertyChanged nor sets IsDirty.
                    if (_color == value)
                    {
                        return;
                    }
                    _color = value;
                    NotifyPropertyChange("Color");
                }
            }
        }

        /// <summary>Толщина линии.</summary>
        [Description("LineStyle_Desc_Width")]
        [DisplayName("LineStyle_Name_Width")]
        public float Width
        {
            get
            {
                return _width;
            }
            set
            {
                lock (_sync)
                {
                    // The comparison is exact: only an exactly equal width is skipped, so 1.0
                    // followed by 1.0000001 counts as a change.
                    if (_width == value)
                    {
                        return;
                    }

                    _width = value;
                    NotifyPropertyChange("Width");
                }
            }
        }

        /// <summary>Стиль линии.</summary>
        [TypeConverter(typeof(DashStyleTypeConverter)),
        Editor(typeof(UIDashStyleTypeEditor), typeof(UITypeEditor))]
        [Description("LineStyle_Desc_DashStyle")]
        [DisplayName("LineStyle_Name_DashStyle")]
        public DashStyle DashStyle
        {
            get
            {
                return _dashStyle;
            }
            set
            {
                lock (_sync)
                {
                    if (_dashStyle == value)
                    {
                        return;
                    }

                    _dashStyle = value;
                    NotifyPropertyChange("DashStyle");
                }
            }
        }

        /// <summary>Владелец стиля (перо, пределы которого рисуются этим стилем).</summary>
        [Browsable(false)]
        public object Owner
        {
            // No constructor sets this, so it is null after construction or deserialization until
            // assigned; Clone copies the reference.
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>Флаг измененности.</summary>
        [Browsable(false)]
        public bool IsDirty
        {
            // Every effective property change sets this to true; within this class only this
            // setter clears it.
            get { return _isDirty; }
            set { _isDirty = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>Переопределен.</summary>
        public override string ToString()
        {
            // Invariant culture keeps the decimal separator a period, giving Width=1.5 even under
            // a culture that writes 1,5.
            return String.Format(CultureInfo.InvariantCulture, "Color={0}, Width={1}, DashStyle={2}", _color, _width, _dashStyle);
        }
        #endregion

        #region Private Methods
        private void NotifyPropertyChange(string propertyName)
        {
            // The dirty flag is set before handlers run, so a handler already sees IsDirty as
            // true.
            _isDirty = true;

            // The delegate is copied to a local first, so a handler removed on another thread
            // between the check and the call cannot turn the invocation into a null call.
            PropertyChangedEventHandler ev = _event;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Public Events
        /// <summary>См. описание интерфейса <see cref="INotifyPropertyChanged"/></summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized add and remove lock on the instance itself, not on _sync, so
            // subscription changes and property setters use different locks.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _event += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _event -= value;
            }
        }
        #endregion

        /// <summary>
        /// This initializer runs for every constructor path, including both deserialization
        /// constructors, so each instance gets its own lock object.
        /// </summary>
        private object _sync = new object();
        private Color _color;
        private float _width;
        private DashStyle _dashStyle;

        [NonSerialized]
        private object _owner;
        [NonSerialized]
        private bool _isDirty;
        [NonSerialized]
        PropertyChangedEventHandler _event;

    }
}
