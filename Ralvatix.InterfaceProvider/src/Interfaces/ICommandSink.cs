using System.Drawing;

namespace Ralvatix.InterfaceProvider.Interfaces {
using Ralvatix.InterfaceProvider.Interfaces;

    /// <summary>
	/// Интерфейс предоставляющий метод на обратный вызов прототипа команд.
	/// </summary>
	public interface ICommandSink
	{
		/// <summary>
		/// Интерпритатор команд.
		/// </summary>
		void OnCommand(Command cmd);
		
		/// <summary>
		/// Проверка действия команды cmd на текущем объекте.
		/// </summary>
		bool CheckCommand(Command cmd);
		
		/// <summary>
		/// Метод позволяющий тактировать команды по условию.
		/// </summary>
		void OnUIUpdate(Command cmd);

        /// <summary>
        /// Событие вызываемое для формированиия контекстных меню.
        /// </summary>
        /// <param name="point">Точка на экране, вызова контекстного меню.</param>
        /// <param name="contextMenuInfo">Контекст.</param>
        /// <returns>true - если для данного объекта было построено меню, иначе false.</returns>
        bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo);
	}
}
