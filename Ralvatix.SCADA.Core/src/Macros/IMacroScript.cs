using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.SCADA.Core.Macros
{
	/// <summary>
	/// Интерфейс макроса
	/// </summary>
	public interface IMacroScript
	{
		/// <summary>
		/// Вызывается при изменении значения атрибутов, используемых макросом
		/// </summary>
		void OnAttributeChanged(BoundValue sender);

		/// <summary>
		/// Вызывается при инициализации макроса
		/// </summary>
		void InitializeScript(IProjectItem item);

		/// <summary>
		/// Установка параметров потока, который выполняет макрос, на завершение
		/// </summary>
		void PendStop();
	}
}
