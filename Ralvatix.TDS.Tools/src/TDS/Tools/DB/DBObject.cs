using System;

namespace Ralvatix.TDS.Tools.DB
{
	/// <summary>
	/// Базовый класс ван
	/// </summary>
	public class DBObject<IDType>
	{
		/// <summary>
		/// Идентификатор.
		/// </summary>
		private IDType _id;

		/// <summary>
		/// Gets or sets id
		/// </summary>
		/// <exception cref="ArgumentNullException">if value is null</exception>
		public IDType ID
		{
			get
			{
				return _id;
			}
			set
			{
				// Null is rejected before CheckValue runs, so overrides never see null; a value
				// that CheckValue refuses is dropped silently with no exception.
				if (value == null) throw new ArgumentNullException("value");
				if (CheckValue(value))
					_id = value;
			}
		}

		/// <summary>
		/// Метод для переопределения условий ввода данных.
		/// </summary>
		/// <param name="value">Value.</param>
		/// <returns>Value is valid.</returns>
		protected virtual bool CheckValue(IDType value)
		{
			// The default rule accepts only a value different from the current one, so assigning
			// the same ID is a silent no-op.
			return !value.Equals(_id);
		}
	}
}
