using System;
using System.ComponentModel;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Представляет данные для <see cref="INotifyPropertyChanging.PropertyChanging"/> события, который имеет возможность отменить
	/// изменение свойства.
	/// </summary>
	public class CancelablePropertyChangingEventArgs : PropertyChangingEventArgs
	{
		/// <summary>
		///  Инициализирует новый экземпляр класса <see cref="CancelablePropertyChangingEventArgs"/>.
		/// </summary>
		public CancelablePropertyChangingEventArgs(String propertyName) :
			base(propertyName)
		{
		}

		/// <summary>
		/// Возвращает или задает значение, указывающее на необходимость отмены события.
		/// </summary>
		public Boolean Cancel
		{
			// Starts as false. All handlers share this one instance, so the last handler to write
			// the value decides it.
			get;
			set;
		}
	}
}
