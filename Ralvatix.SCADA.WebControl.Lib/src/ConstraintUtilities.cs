namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;

	/// <summary>
	/// Проверки аргументов, общие для веб-цепочки.
	/// </summary>
	public static class ConstraintUtilities
	{
		/// <summary>
		/// Значение не должно быть равно null.
		/// </summary>
		/// <exception cref="ArgumentNullException">Значение равно null.</exception>
		public static void NotNull(object value, string name)
		{
			if (value == null)
			{
				throw new ArgumentNullException(name);
			}
		}

		/// <summary>
		/// Строка не должна быть равна null или String.Empty.
		/// </summary>
		/// <exception cref="ArgumentNullException">Строка равна null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Строка пуста.</exception>
		public static void NotNullOrEmpty(string value, string name)
		{
			NotNull(value, name);
			if (value.Length == 0)
			{
				throw new ArgumentOutOfRangeException(name);
			}
		}

		/// <summary>
		/// Идентификатор не должен быть равен Guid.Empty.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Идентификатор пуст.</exception>
		public static void GuidNotEmpty(Guid value, string name)
		{
			if (value == Guid.Empty)
			{
				throw new ArgumentOutOfRangeException(name);
			}
		}

		/// <summary>
		/// Значение должно быть заданного типа.
		/// </summary>
		/// <exception cref="ArgumentException">Тип значения не совпадает.</exception>
		public static void CheckOfType(object value, Type type)
		{
			NotNull(value, "value");
			if (!type.IsInstanceOfType(value))
			{
				throw new ArgumentException(type.FullName, "value");
			}
		}

		/// <summary>
		/// Значение должно быть числом или строкой (типы, которые вводятся в текстовом поле).
		/// </summary>
		/// <exception cref="ArgumentException">Тип значения не поддерживается.</exception>
		public static void CheckOfSupportedTypes(object value)
		{
			NotNull(value, "value");
			Type type = value.GetType();
			if (type != typeof(byte) && type != typeof(short) && type != typeof(int) && type != typeof(long) &&
				type != typeof(float) && type != typeof(double) && type != typeof(decimal) && type != typeof(string))
			{
				throw new ArgumentException(type.FullName, "value");
			}
		}
	}
}
