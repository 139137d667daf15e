/*
 * Holds the settings of one slider: the primitive it follows, its script binding, scale and layout
 * direction, alignment, and its position and value ranges. Each setter ignores a value equal to
 * the current one, stores the new one and then raises Changed. The Direction setter first moves
 * Align to a side that fits the new direction and raises NeedRefresh. Clone gives a copy with no
 * subscribers, and Serialize and Deserialize write and read a versioned record whose field order
 * must stay in step.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.Primitives.Resources;
using System;
using System.ComponentModel;

namespace Ralvatix.GraphicEngine.Primitives.Algorithms
{
    [Serializable]
    public class SliderInfo : ICloneable, ICustomSerializable
    {
        /// <summary>
        /// Starts non-null, labelled with the SliderPathInfoNone string; Clone calls Clone on it,
        /// so it must not be set to null.
        /// </summary>
        private SliderPathInfo _pathInfo = new SliderPathInfo(Guid.Empty, Strings.SliderPathInfoNone);

        /// <summary>
        /// Subscribers are excluded from serialization, so a restored object has no listeners until
        /// they subscribe again.
        /// </summary>
        [NonSerialized]
        private EventHandler _needRefresh;

        [NonSerialized]
        private EventHandler _changed;

        private ScaleDirection _scaleDirection;

        private SliderDirection _direction;

        /// <summary>
        /// Defaults to Centre, which neither branch of the Direction setter replaces.
        /// </summary>
        private SliderAlign _align = SliderAlign.Centre;

        private string _nameForScript = String.Empty;

        private int _minPosition;

        private int _maxPosition;

        private int _minValue;

        private int _maxValue;

        [SortIndex(0)]
        [LDisplayName("SliderPathInfo")]
        [TypeConverter(typeof(SliderPathInfoTypeConverter))]
        public SliderPathInfo PathInfo
        {
            get
            {
                return _pathInfo;
            }
            set
            {
                // Compares by reference, so assigning a different instance with the same ID and
                // name still raises Changed.
                if (ReferenceEquals(_pathInfo, value)) { return; }

                _pathInfo = value;

                RaiseChanged();
            }
        }

        [SortIndex(1)]
        [LDisplayName("SliderBinding")]
        [TypeConverter(typeof(NameForScriptTypeConverter))]
        public string NameForScript
        {
            get
            {
                return _nameForScript;
            }
            set
            {
                // String equality compares contents, so assigning the same text again raises
                // nothing.
                if ((_nameForScript == value)) { return; }

                _nameForScript = value;

                RaiseChanged();
            }
        }
        
        [SortIndex(2)]
        [LDisplayName("ScaleDirection")]
        [TypeConverter(typeof(ScaleDirectionTypeConverter))]
        public ScaleDirection ScaleDirection
        {
            get
            {
                return _scaleDirection;
            }
            set
            {
                if (_scaleDirection == value) { return; }

                _scaleDirection = value;

                RaiseChanged();
            }
        }

        [SortIndex(3)]
        [LDisplayName("SliderDirection")]
        [TypeConverter(typeof(SliderDirectionTypeConverter))]
        [Browsable(false)]
        public SliderDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                if (_direction == value) { return; }

                _direction = value;

                // Align is kept on a side valid for the new direction: Down becomes Left when
                // switching to Horizontal, and Right becomes Up when switching to Vertical, while
                // Centre is kept in both cases. The field is set directly, so no separate Changed
                // fires for Align.
                if (_direction == SliderDirection.Horizontal)
                {
                    if (_align == SliderAlign.Up || _align == SliderAlign.Down) 
                    { 
                        _align = SliderAlign.Left; 
                    }
                    RaiseNeedRefresh();
                }
                else
                {
                    if (_align == SliderAlign.Left || _align == SliderAlign.Right) 
                    {
                        _align = SliderAlign.Up;
                    }
                    RaiseNeedRefresh();
                }

                // Both events fire after Align has been adjusted, with NeedRefresh first.
                RaiseChanged();
            }
        }

        [SortIndex(4)]
        [LDisplayName("SliderAlign")]
        [TypeConverter(typeof(SliderAlignTypeConverter))]
        [Browsable(false)]
        public SliderAlign Align
        {
            get
            {
                return _align;
            }
            set
            {
                if (_align == value) { return; }

                _align = value;

                RaiseChanged();
            }
        }

        [SortIndex(5)]
        [LDisplayName("SliderMinPosition")]
        [Browsable(false)]
        public int MinPosition
        {
            get
            {
                return _minPosition;
            }
            set
            {
                // No check ties MinPosition to MaxPosition; either may be set above the other.
                if (_minPosition == value) { return; }

                _minPosition = value;

                RaiseChanged();
            }
        }

        [SortIndex(6)]
        [LDisplayName("SliderMaxPosition")]
        [Browsable(false)]
        public int MaxPosition
        {
            get
            {
                return _maxPosition;
            }
            set
            {
                if (_maxPosition == value) { return; }

                _maxPosition = value;

                RaiseChanged();
            }
        }

        [SortIndex(7)]
        [LDisplayName("SliderMinValue")]
        public int MinValue
        {
            get
            {
                return _minValue;
            }
            set
            {
                // As with positions, MinValue is not checked against MaxValue.
                if (_minValue == value) { return; }

                _minValue = value;

                RaiseChanged();
            }
        }

        [SortIndex(8)]
        [LDisplayName("SliderMaxValue")]
        public int MaxValue
        {
            get
            {
                return _maxValue;
            }
            set
            {
                if (_maxValue == value) { return; }

                _maxValue = value;

                RaiseChanged();
            }
        }

        /// <summary>
        /// Custom accessors route subscriptions into the NonSerialized field.
        /// </summary>
        public event EventHandler NeedRefresh
        {
            add
            {
                _needRefresh += value;
            }
            remove
            {
                _needRefresh -= value;
            }
        }
        public event EventHandler Changed
        {
            add
            {
                _changed += value;
            }
            remove
            {
                _changed -= value;
            }
        }
        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone also copies the delegate fields, so they are cleared below;
            // otherwise edits to the copy would notify the original's listeners. The path is
            // cloned so the copy does not share it.
            SliderInfo result = (SliderInfo) MemberwiseClone();
            result._pathInfo = (SliderPathInfo) _pathInfo.Clone();
            result._needRefresh = null;
            result._changed = null;
            return result;
        }

        #endregion

        #region ICustomSerializable Members

        /// <summary>
        /// Writes the version number 1 first, then the fields in a fixed order that Deserialize
        /// reads back in the same order. Enums are stored as their int values, so renumbering an
        /// enum member changes what saved data means.
        /// </summary>
        public void Serialize(ICustomSerializer serializer)
        {
            // версионирование
            serializer.Write((int)1);

            CustomSerializerHelper.WriteObject(serializer, _pathInfo);

            serializer.Write(_nameForScript);
            
            serializer.Write((int)_scaleDirection);
            serializer.Write((int)_direction);
            serializer.Write((int)_align);
            serializer.Write(_minPosition);
            serializer.Write(_maxPosition);
            serializer.Write(_minValue);
            serializer.Write(_maxValue);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            int version = deserializer.ReadInt32();

            // Fields are assigned directly, so loading raises neither Changed nor NeedRefresh.
            if (version == 1)
            {
                // Passes the existing _pathInfo instead of assigning a new object.
                CustomSerializerHelper.ReadObject(deserializer, _pathInfo);

                _nameForScript = deserializer.ReadString();
                
                // Ints are cast back without range checks, so an unknown number yields an enum
                // value outside the named members.
                _scaleDirection = (ScaleDirection)deserializer.ReadInt32();
                _direction = (SliderDirection)deserializer.ReadInt32();
                _align = (SliderAlign)deserializer.ReadInt32();
                _minPosition = deserializer.ReadInt32();
                _maxPosition = deserializer.ReadInt32();
                _minValue = deserializer.ReadInt32();
                _maxValue = deserializer.ReadInt32();
            }
            else
            {
                // Any version other than 1 is rejected with NotImplementedException.
                throw new NotImplementedException();
            }
        }

        #endregion

        #region Helpers

        private void RaiseNeedRefresh()
        {
            if (_needRefresh != null)
            {
                _needRefresh(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every setter that stores a new value ends here; nothing is raised when no one has
        /// subscribed.
        /// </summary>
        private void RaiseChanged()
        {
            if (_changed != null)
            {
                _changed(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
