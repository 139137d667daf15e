  using System;
using System.Drawing;
using Ralvatix.Tools.Utilities;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Model
{
	/// <summary>
	/// Класс, хранящий параметры ползунка и шкалы прокрутки графика
	/// </summary>
	[Serializable()]
	internal class Scrollbar : INotifyPropertyChanged , ICloneable
	{
		#region Закрытые поля

		/// <summary>
		/// размер шкалы прокрутки
		/// </summary>
		private int m_size = 14;

		/// <summary>
		/// цвет фона шкалы прокрутки
		/// </summary>
		private Color m_backColor = Color.Empty;

		/// <summary>
		/// цвет кнопок шкалы прокрутки
		/// </summary>
		private Color m_buttonsColor = Color.Empty;

		/// <summary>
		/// цвет линий шкалы прокрутки
		/// </summary>
		private Color m_lineColor = Color.Empty;

		/// <summary>
		/// показывать кнопку изменения масштаба графика
		/// </summary>
		private bool m_showResetButton = true;

		/// <summary>
		/// показывать кнопки, при нажатии на которые график сементируется на малую величину
		/// </summary>
		private bool m_showSmallScrollButton = true;

		/// <summary>
		/// позиция шкалы прокрутки- внутри или снаружи
		/// </summary>
		private bool m_positionInside = true;

        /// <summary>
        /// Not serialized, so a deserialized instance starts clean. Every change notification sets
        /// it; only assigning IsDirty clears it.
        /// </summary>
        [NonSerialized]
        private bool _isDirty;

		#endregion

		#region Открытые свойства

		/// <summary>
		/// размер шкалы прокрутки
		/// </summary>
		public int Size
        {
            get { return m_size; }
            // Unlike the point settings, these setters take no lock and record no undo step.
            set
            {
                // An unchanged value returns before the bounds check, so assigning the current
                // size skips the 5..20 check and raises no notification.
                if (m_size == value)
                    return;
                // The check runs before the field is written and before any notification.
                Constraints.CheckBounds(value, 5, 20, "Size");
                m_size = value;
                NotifyPropertyChanged("Size");
            }
        }

		/// <summary>
		/// цвет фона шкалы прокрутки
		/// </summary>
		public Color BackColor
        {
            get { return m_backColor; }
            set
            {
                // Color equality also compares how the colour was made. Color.Empty and a
                // transparent Color.FromArgb(0, 0, 0, 0) differ, and so do a named colour and the
                // same ARGB.
                if (m_backColor == value)
                    return;
                m_backColor = value;
                NotifyPropertyChanged("BackColor");
            }
        }

		/// <summary>
		/// цвет кнопок шкалы прокрутки
		/// </summary>
		public Color ButtonsColor
        {
            get { return m_buttonsColor; }
            set
            {
                if (m_buttonsColor == value)
                    return;
                m_buttonsColor = value;
                NotifyPropertyChanged("ButtonsColor");
            }
        }

		/// <summary>
		/// цвет линий шкалы прокрутки
		/// </summary>
		public Color LineColor
        {
            get { return m_lineColor; }
            set
            {
                if (m_lineColor == value)
                    return;
                m_lineColor = value;
                NotifyPropertyChanged("LineColor");
            }
        }

		/// <summary>
		/// показывать кнопку изменения масштаба графика
		/// </summary>
		public bool ShowResetButton
        {
            get { return m_showResetButton; }
            set
            {
                if (m_showResetButton == value)
                    return;
                m_showResetButton = value;
                NotifyPropertyChanged("ShowResetButton");
            }
        }

		/// <summary>
		/// показывать кнопки, при нажатии на которые график сементируется на малую величину
		/// </summary>
		public bool ShowSmallScrollButton
        {
            get { return m_showSmallScrollButton; }
            set
            {
                if (m_showSmallScrollButton == value)
                    return;
                m_showSmallScrollButton = value;
                NotifyPropertyChanged("ShowSmallScrollButton");
            }
        }

		/// <summary>
		/// позиция шкалы прокрутки- внутри или снаружи
		/// </summary>
		public bool PositionInside
        {
            get { return m_positionInside; }
            set
            {
                if (m_positionInside == value)
                    return;
                m_positionInside = value;
                NotifyPropertyChanged("PositionInside");
            }
        }

        [Browsable(false)]
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

		#endregion

		#region Закрытые методы

		/// <summary>
		/// обработчик события вызова метода NotifyPropertyChanged
		/// </summary>
		/// <param name="propertyName">Имя свойства</param>
		protected void NotifyPropertyChanged(string propertyName)
        {
            // IsDirty is set before the handlers run, so they already see it as true.
            _isDirty = true;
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
            // Every field is a value type, so the shallow copy does not share state with the
            // source. The dirty flag is copied as well.
            Scrollbar lClone = (Scrollbar)this.MemberwiseClone();
            // Subscribers of the source are not carried over to the copy.
            lClone.PropertyChanged = null;
            return lClone;
        }

        #endregion
	}
}
