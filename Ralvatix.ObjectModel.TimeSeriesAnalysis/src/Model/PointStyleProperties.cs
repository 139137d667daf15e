  /*
   * Holds the display settings for chart points: whether dots and value labels are shown, the dot
   * size, a colour for each of three quality levels, and the label font and its colour. Every
   * property setter follows one path: it takes the shared `_sync` lock, returns early if the value
   * is unchanged, and passes the old and new values to `UndoHelper.SetUndoProperty` with a lambda
   * that writes the field. It then calls `NotifyPropertyChanged`, which sets the dirty flag and
   * raises `PropertyChanged`. Read-only state is not stored here but taken from `Owner`, and
   * `Clone` and `OnDeserialization` rebuild the state that must not be shared or serialized.
   */
  using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
	/// <summary>
	/// Класс, хранения параметров точек
	/// </summary>
	[Serializable()]
	[TypeConverter(typeof(ExpandablePropertiesConverter))]
	public sealed class PointStyleProperties : INotifyPropertyChanged , ICloneable, IReadOnlyState, IDeserializationCallback
	{
		#region Закрытые поля

        /// <summary>
        /// индикатор отображения точек на графике
        /// </summary>
        private bool _showDotes;

        /// <summary>
        /// диаметр точек
        /// </summary>
        private Int32 _radius = 7;

        /// <summary>
        /// цвет для качества - хорошее
        /// </summary>
        private Color _goodQuality = Color.Green;

        /// <summary>
        /// цвет для качества - недостоверное
        /// </summary>
        private Color _uncertainQuality = Color.Brown;

        /// <summary>
        /// цвет для качества - плохое
        /// </summary>
        private Color _badQuality = Color.Blue;

        /// <summary>
        /// индикатор отображения значения под точкой
        /// </summary>
        private bool _showValue;

        /// <summary>
        /// шрифт значений под точками
        /// </summary>
        private Font _fontLabel = FontHelper.CreateFont("Arial", 12);

        /// <summary>
        /// цвет шрифта значений под точками
        /// </summary>
        private Color _fontLabelColor = Color.Black;

        /// <summary>
        /// Not serialized, so a deserialized instance starts clean (false) until a setter records a
        /// change.
        /// </summary>
        [NonSerialized]
        private Boolean _isDirty;

        /// <summary>
        /// Not serialized, so after deserialization the owner is null and `IsReadOnly` reports
        /// false until `Owner` is set again.
        /// </summary>
        [NonSerialized] private IReadOnlyState m_owner;

        /// <summary>
        /// Every setter locks on this object, and because it is not serialized it is null after
        /// deserialization until `OnDeserialization` recreates it; locking on null would throw
        /// `ArgumentNullException`.
        /// </summary>
        [NonSerialized] private Object _sync = new Object();

		#endregion

		#region Открытые свойства

		/// <summary>
		/// индикатор отображения точек на графике
		/// </summary>
		[LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_ShowDotes")]
        [LDescription("Limit_Desc_ShowDotes")]
		[TypeConverter(typeof(LBooleanConverter))]
        [DefaultValue(false)]
        [SortIndex(1)]
		public Boolean ShowDotes
        {
            // The getter reads the field without taking `_sync`, so only writers are serialized
            // against each other.
            get { return _showDotes; }
            set
            {
                // `NotifyPropertyChanged` is called inside the lock, so `PropertyChanged` handlers
                // run while `_sync` is held.
                lock (_sync)
                {
                    // An unchanged value returns before undo recording, so no empty undo step and
                    // no change event is produced.
                    if (_showDotes == value)
                        return;
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("ShowDotes", Strings.Limit_Name_ShowDotes, this, _showDotes, value,
                            newValue => _showDotes = newValue);
                    // Runs after the undo helper call, so listeners see the event once the helper
                    // has had the chance to apply the new value through the lambda.
                    NotifyPropertyChanged("ShowDotes");
                }
            }
		}

		/// <summary>
		/// диаметр точек
		/// </summary>
		[LCategory("Category_Basic")]
		[LDisplayName("Limit_Name_Radius")]
        [LDescription("Limit_Desc_Radius")]
        [DefaultValue(7)]
        [SortIndex(2)]
		public Int32 Radius
        {
            get { return _radius; }
            set
            {
                // The setters of `ShowDotes`, `GoodQualityColor`, `UncertainQualityColor`,
                // `BadQualityColor`, `ShowValue` and `FontLabelColor` follow the same sequence as
                // `ShowDotes`; `Radius` differs only in its bounds check.
                lock (_sync)
                {
                    // The range 1..500 is checked only when the value differs. Assigning 7 while
                    // the radius is already 7 returns without validation. Assigning 0 reaches
                    // `CheckBounds` before any undo step is recorded or the field is changed.
                    if (_radius == value)
                        return;
                    else
                        Constraints.CheckBounds(value, 1, 500, "value");
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("Radius", Strings.Limit_Name_Radius, this, _radius, value,
                            newValue => _radius = newValue);
                    NotifyPropertyChanged("Radius");
                }
            }
		}

		/// <summary>
        /// цвет для качества - хорошее
		/// </summary>
		[LCategory("Category_Basic")]
		[LDisplayName("Limit_Name_GoodQualityColor")]
        [LDescription("Limit_Desc_GoodQualityColor")]
		[TypeConverter(typeof(LColorConverter))]
        [SortIndex(3)]
		public Color GoodQualityColor
        {
            get { return _goodQuality; }
            set
            {
                lock (_sync)
                {
                    if (_goodQuality == value)
                        return;
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("GoodQualityColor", Strings.Limit_Name_GoodQualityColor, this, _goodQuality, value,
                            newValue => _goodQuality = newValue);
                    NotifyPropertyChanged("GoodQualityColor");
                }
            }
		}

		/// <summary>
        /// цвет для качества - недостоверное
		/// </summary>
		[LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_UncertainQualityColor")]
        [LDescription("Limit_Desc_UncertainQualityColor")]
		[TypeConverter(typeof(LColorConverter))]
        [SortIndex(4)]
		public Color UncertainQualityColor
        {
            get { return _uncertainQuality; }
            set
            {
                lock (_sync)
                {
                    if (_uncertainQuality == value)
                        return;
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("UncertainQualityColor", Strings.Limit_Name_UncertainQualityColor, this, _uncertainQuality, value,
                            newValue => _uncertainQuality = newValue);
                    NotifyPropertyChanged("UncertainQualityColor");
                }
            }
		}
		/// <summary>
        /// цвет для качества - плохое
		/// </summary>
		[LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_BadQualityColor")]
        [LDescription("Limit_Desc_BadQualityColor")]
		[TypeConverter(typeof(LColorConverter))]
        [SortIndex(5)]
		public Color BadQualityColor
        {
            get { return _badQuality; }
            set
            {
                lock (_sync)
                {
                    if (_badQuality == value)
                        return;
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("BadQualityColor", Strings.Limit_Name_BadQualityColor, this, _badQuality, value,
                            newValue => _badQuality = newValue);
                    NotifyPropertyChanged("BadQualityColor");
                }
            }
		}

		/// <summary>
		/// индикатор отображения значения под точками
		/// </summary>
		[LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_ShowValue")]
        [LDescription("Limit_Desc_ShowValue")]
		[TypeConverter(typeof(LBooleanConverter))]
        [DefaultValue(false)]
        [SortIndex(6)]
		public Boolean ShowValue
        {
            get { return _showValue; }
            set
            {
                lock (_sync)
                {
                    if (_showValue == value)
                        return;
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("ShowValue", Strings.Limit_Name_ShowValue, this, _showValue, value,
                            newValue => _showValue = newValue);
                    NotifyPropertyChanged("ShowValue");
                }
            }
		}

		/// <summary>
		/// шрифт значений под точками
		/// </summary>
		[LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_FontLabel")]
        [LDescription("Limit_Desc_FontLabel")]
		[TypeConverter(typeof(LFontConverter))]
        [SortIndex(7)]
		public Font FontLabel
        {
            get { return _fontLabel; }
            set
            {
                lock (_sync)
                {
                    // Fonts are compared by reference, so a different `Font` instance with
                    // identical settings still counts as a change. A null assignment is ignored
                    // silently and the current font is kept.
                    if (ReferenceEquals(_fontLabel, value) || value is null)
                        return;
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("FontLabel", Strings.Limit_Name_FontLabel, this, _fontLabel, value,
                            newValue => _fontLabel = newValue);
                    NotifyPropertyChanged("FontLabel");
                }
            }
        }

		/// <summary>
		/// цвет шрифта значений под точками
		/// </summary>
		[LCategory("Category_Basic")]
        [LDisplayName("Limit_Name_FontLabelColor")]
        [LDescription("Limit_Desc_FontLabelColor")]
		[TypeConverter(typeof(LColorConverter))]
        [SortIndex(8)]
		public Color FontLabelColor
        {
            get { return _fontLabelColor; }
            set
            {
                lock (_sync)
                {
                    if (_fontLabelColor == value)
                        return;
                    // установить свойство с возможностью отмены
                    UndoHelper.SetUndoProperty("FontLabelColor", Strings.Limit_Name_FontLabelColor, this, _fontLabelColor, value,
                            newValue => _fontLabelColor = newValue);
                    NotifyPropertyChanged("FontLabelColor");
                }
            }
		}

        /// <summary>
        /// Set by every setter that actually changes a value; the public setter lets a caller clear
        /// it once the changes have been handled.
        /// </summary>
        [Browsable(false)]
        public Boolean IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        /// <summary>
        /// Supplies the read-only state; this object does not keep one of its own.
        /// </summary>
        [Browsable(false)]
        public IReadOnlyState Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

		#endregion

		#region Закрытые методы

		/// <summary>
		/// Обработчик события изменения свойства
		/// </summary>
		/// <param name="propertyName">Имя свойства</param>
		private void NotifyPropertyChanged(string propertyName)
        {
            // The flag is raised before handlers run, so a handler that reads `IsDirty` already
            // sees true.
            _isDirty = true;

			// Copying the delegate to a local keeps the null check and the call on the same
			// handler list, even if a subscriber detaches in between.
			var eh = PropertyChanged;
			if (eh != null)
				eh(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Реализация интерфейса INotifyPropertyChanged

		/// <summary>
		/// Событие изменения свойства
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

        #region Кэширование

        /// <summary>
        /// Копирование объекта.
        /// </summary>
        /// <returns>Объект клона.</returns>
        public Object Clone()
        {
            // `MemberwiseClone` copies every field, including `Owner`, the dirty flag and the
            // colour values, so the fields below are replaced where sharing would tie the copy to
            // the original.
            PointStyleProperties lClone = (PointStyleProperties)this.MemberwiseClone();
            // Subscribers of the original are dropped so that changes made to the clone do not
            // notify them.
            lClone.PropertyChanged = null;
            // Gives the clone its own `Font` instance, so disposing or replacing one object's font
            // leaves the other's usable.
            lClone._fontLabel = (Font)_fontLabel.Clone();
            // A fresh lock object keeps the original and the clone from blocking each other's
            // setters.
            lClone._sync = new Object();
            return lClone;
        }

        #endregion

        #region Наследование IReadOnlyState

        /// <summary>
        /// Not serialized; the event is declared to satisfy `IReadOnlyState`.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler IsReadOnlyChanged;

        /// <summary>
        /// Follows `Owner`, so this object is read-only only while it has an owner that is
        /// read-only. With no owner it is always writable.
        /// </summary>
        [Browsable(false)]
        public Boolean IsReadOnly => Owner != null && Owner.IsReadOnly;

        /// <summary>
        /// The property name is not examined, so every property reports the same state as
        /// `IsReadOnly`.
        /// </summary>
        public Boolean GetPropertyReadOnlyState(string propertyName)
        {
            return IsReadOnly;
        }

        #endregion

        /// <summary>
        /// Called after deserialization has completed. The lock object is the only field restored
        /// here; the dirty flag, owner and event subscribers keep their defaults.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            // Without this, the first setter called on a deserialized instance would try to lock
            // on null.
            _sync = new Object();
        }
    }
}
