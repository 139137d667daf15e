using System.Collections.Generic;

namespace Ralvatix.InterfaceProvider.Interfaces {
using Ralvatix.InterfaceProvider.Interfaces;

    /// <summary>
    /// Dispatches commands to subscribed sinks; Sinks is read-only, so subscription changes must go
    /// through Advise and UnAdvise.
    /// </summary>
    public interface ICommandSender
    {
        /// <summary>
        /// Получает коллекцию подписчиков, будьте внимательны, коллекция доступна только для чтения, изменить
        /// ее содержимое не получится - методы Advise и UnAdvise - созданы для этих целей.
        /// </summary>
        IEnumerable<ICommandSink> Sinks { get; }

        /// <summary>
        /// Подписывает объект с интерфейсом ICommandSink на события комманд Command.
        /// </summary>
        /// <param name="sink">Добавляемый обработчик сообщений.</param>
        void Advise(ICommandSink sink);

        /// <summary>
        /// Отписывает объект подписанный на получение событий комманд Command.
        /// </summary>
        /// <param name="sink">Удаляемый обработчик сообщений.</param>
        void UnAdvise(ICommandSink sink);

        /// <summary>
        /// Вызывает метод OnCommand у всех подписанных обработчиков, очередность обработки может быть
        /// любой, метод не оббеспигивает последовательного вызова у всех обработчиков.
        /// </summary>
        /// <param name="command">Вызываемая команда.</param>
        void OnCommand(Command command);

        /// <summary>
        /// Метод определяющий доступность команды.
        /// </summary>
        /// <param name="command">Определяемая команда.</param>
        /// <returns>true - команда разрешена к использованию(нормальное состояние),
        /// false - команда не разрешена к использованию.</returns>
        bool OnUIUpdate(Command command);
    }
}
