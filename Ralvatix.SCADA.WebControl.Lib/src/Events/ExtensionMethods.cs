namespace Ralvatix.SCADA.WebControl.Lib.Events
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Класс для определения методов расширения проекта
	/// </summary>
	public static class ExtensionMethods
	{
		/// <summary>
		/// Расширяющий метод для IEnumerable*EventsFilterDescriptor*. Вовращает элемент FilterDescriptor с указанным именем или null.
		/// </summary>
		/// <param name="descriptors">Колекция фильтров событий.</param>
		/// <param name="name">Имя фильтра.</param>
		/// <returns>Элемент FilterDescriptor с указанным именем или null.</returns>
		/// <exception cref="ArgumentNullException">Параметр не должен быть равен null.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Параметр не должен быть равен String.Empty.</exception>
		public static EventFilterDescriptor FindDescriptor(this IEnumerable<EventFilterDescriptor> descriptors, string name)
		{
			// The name is checked before the collection, so when both are invalid the name error
			// is the one reported.
			ConstraintUtilities.NotNullOrEmpty(name, "name");
			ConstraintUtilities.NotNull(descriptors, "descriptors");

			foreach (var existingDescriptor in descriptors)
			{
				// String == is an ordinal, case-sensitive comparison. When several descriptors
				// share a name, the first one is returned.
				if (existingDescriptor.Name == name)
				{
					return existingDescriptor;
				}
			}

			// Returns null when nothing matches, including for an empty collection.
			return null;
		}
	}
}
