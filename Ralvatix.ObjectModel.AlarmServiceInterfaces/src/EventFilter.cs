using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces.Resources;
namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Ветвь, реализующая правило фильтрации.
    /// </summary>
    [Serializable]
	public abstract class EventFilter
	{
		/// <summary>
		/// Возвращает значение, определяющее соответствует ли переданный объект правилу фильтрации.
		/// </summary>
		/// <param name="userEvent">Объект событий.</param>
		/// <returns>Значение, определяющее соответствует ли переданный объект правилу фильтрации.</returns>
		public abstract bool Filter(UserEvent userEvent);
	}
}
