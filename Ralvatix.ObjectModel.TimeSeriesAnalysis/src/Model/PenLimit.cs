/*
 * Holds how a tag's limit line is drawn: a line style plus a limit binding, and whether either has
 * changed. The line style's PropertyChanged events are routed through one private handler, which
 * sets the dirty flag and re-raises the event with the original sender, so listeners see child
 * edits as well as property replacements. Both constructors, the LineStyle setter, Clone and
 * Deserialize attach that handler to the current line style. State is saved through ISerializable
 * under "LineStyle" and "LimitBinding" or through the custom serializer, which writes the line
 * style before the binding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using PrimitiveTrend = Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
    /// <summary>
    /// Parameters related with tag's limits presentation.
    /// </summary>
    [Serializable()]
    public sealed class PenLimit : ISerializable, ICustomSerializable, INotifyPropertyChanged, IDisposable, ICloneable
    {
        #region Fields

        /// <summary>
        /// Pen's line style.
        /// </summary>
        private PrimitiveTrend.LineStyle _lineStyle;

        /// <summary>
        /// Stays null after the default constructor until assigned. Edits inside the binding are
        /// not watched; only replacing it through LimitBinding marks this object dirty.
        /// </summary>
        private PenLimitBindingInfo _limitBinding;

        /// <summary>
        /// Not serialized, so a deserialized instance starts with the flag false.
        /// </summary>
        [NonSerialized()]
        private bool _isDirty;
        #endregion

        #region Constructor

        public PenLimit()
        {
            _lineStyle = new PrimitiveTrend.LineStyle();
            // Edits to the style now mark this object dirty and reach this object's
            // PropertyChanged subscribers.
            _lineStyle.PropertyChanged += NotifyPropertyChanged;
        }

        /// <summary>
        /// Reads the same names GetObjectData writes. It does not chain to the default constructor,
        /// so the handler is attached here again.
        /// </summary>
        public PenLimit(SerializationInfo info, StreamingContext context)
        {
            _lineStyle = (PrimitiveTrend.LineStyle)info.GetValue("LineStyle", typeof(PrimitiveTrend.LineStyle));
            _limitBinding = (PenLimitBindingInfo)info.GetValue("LimitBinding", typeof(PenLimitBindingInfo));
            _lineStyle.PropertyChanged += NotifyPropertyChanged;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Tag's limit line style.
        /// </summary>
        public PrimitiveTrend.LineStyle LineStyle
        {
            get { return _lineStyle; }
            set
            {
                // Casting to object compares references and bypasses any overloaded ==, so an
                // equal but distinct style still replaces the old one and raises a notification.
                if ((object)_lineStyle == (object)value)
                {
                    return;
                }
                // Detaching from the old style stops its later edits from marking this object
                // dirty; the null checks allow assigning null.
                if (_lineStyle != null)
                {
                    _lineStyle.PropertyChanged -= NotifyPropertyChanged;
                }
                _lineStyle = value;
                if (_lineStyle != null)
                {
                    _lineStyle.PropertyChanged += NotifyPropertyChanged;
                }
                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LineStyle"));
            }
        }

        public PenLimitBindingInfo LimitBinding
        {
            get { return _limitBinding; }
            set
            {
                if ((object)_limitBinding == (object)value)
                {
                    return;
                }
                _limitBinding = value;
                NotifyPropertyChanged(this, new PropertyChangedEventArgs("LimitBinding"));
            }
        }

        /// <summary>
        /// Indicates if state object was changed.
        /// </summary>
        [Browsable(false)]
        public bool IsDirty
        {
            get
            {
                // If the own flag is false, the line style's flag decides. For example, after a
                // style edit, setting IsDirty to false still returns true while the style reports
                // itself dirty.
                if (!_isDirty)
                {
                    return _lineStyle.IsDirty;
                }
                return _isDirty;
            }
            set
            {
                _isDirty = value;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Capture child's PropertyChanged events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotifyPropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // The flag is set before raising, so handlers that read IsDirty see true; copying the
            // delegate first keeps the null check and call consistent.
            _isDirty = true;
            
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) 
            {
                handler(sender, e);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// The field target keeps subscribers out of the serialized data.
        /// </summary>
        [field: NonSerialized()]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region ISerializable Members
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.ParameterNotNull(info, "info");
            info.AddValue("LineStyle", _lineStyle);
            info.AddValue("LimitBinding", _limitBinding);
        }
        #endregion
        
        /// <summary>
        /// Clonning method.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            //Clone class memebers
            PenLimit clone = (PenLimit)this.MemberwiseClone();
            // MemberwiseClone copies the delegate and the dirty flag; clearing the delegate stops
            // the original's subscribers from hearing about the clone's changes.
            clone.PropertyChanged = null;
            // The children are deep-copied so that edits to the clone's style or binding leave the
            // original unchanged; the clone then listens to its own style.
            clone._limitBinding = (PenLimitBindingInfo)_limitBinding.Clone();
            clone._lineStyle = (PrimitiveTrend.LineStyle)_lineStyle.Clone();
            clone._lineStyle.PropertyChanged += clone.NotifyPropertyChanged;
            return clone;
        }

        #region ICustomSerializabel Members
        
        public void Serialize(ICustomSerializer serializer)
        {
            Constraints.ParameterNotNull(serializer, "serializer");
            // A reader must consume the line style before the binding, in this order.
            _lineStyle.Serialize(serializer);
            _limitBinding.Serialize(serializer);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            // Only reattaches the handler to the existing line style; the deserializer argument is
            // not read here.
            _lineStyle.PropertyChanged += NotifyPropertyChanged;
        }
        #endregion
        
        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            //Unsubscribe from LineStyle PorpertyChanged event
            _lineStyle.PropertyChanged -= NotifyPropertyChanged;
        }
    }
    #endregion
}
