namespace Ralvatix.Tools.Scripting.Arguments
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Ralvatix.Tools.Collections;
    using Ralvatix.Tools.UndoServices;

    /// <summary>
    ///   Внутренний интерфейс коллекции аргументов
    ///   </summary>
    public interface IArgumentCollection : IList<Argument>, INamedItemCollection, IReorderingCollection
    {
        /// <summary>
        /// The query names for scripts.
        /// </summary>
        /// <returns>
        /// The <see cref="string[]"/>.
        /// </returns>
        string[] QueryNamesForScripts();

        /// <summary>
        /// This looks up the position of an argument by its Guid, which stays stable when arguments
        /// are renamed or reordered. The result is meant for list operations such as reordering.
        /// </summary>
        int IndexById(Guid id);
    }

    /// <summary>
    /// Внутренний интрфейс для экстенсора, расширяющего функциональность аргументов скрипта
    /// </summary>
    public interface IArgumentEngine : ICloneable
    {
        /// <summary>
        /// The arguments changed.
        /// </summary>
        [Browsable(false)]
        event CollectionChangeEventHandler ArgumentsChanged;

        /// <summary>
        /// Коллекция аргументов скрипт
        /// </summary>
        IArgumentCollection Arguments { get; }

        /// <summary>
        /// Скриптовый модуль клиента
        /// </summary>
        ScriptModule ScriptModule
        {
            // This is the script module that generated constructor and class body code is placed
            // into. Its arguments are defined by this engine.
            get;
        }

        /// <summary>
        /// Фабрика политик undo/redo для добавления контролов
        /// </summary>
        UndoPolicy UndoPolicy
        {
            // Argument additions and edits should go through this policy so they can be undone and
            // redone together with other edits in the editor.
            get;
        }


        /// <summary>
        /// Получает аргумент по идентификатору
        /// </summary>
        /// <param name="nameForScript">
        /// Имя аргумента.
        /// </param>
        /// <returns>
        /// Аргумент
        /// </returns>
        [Obsolete("Устаревшее, в свежем коде использовать GetArgument(Guid guid)")]
        Argument GetArgument(string nameForScript);

        /// <summary>
        /// Получает аргумент по идентификатору
        /// </summary>
        /// <param name="id">
        /// Идентификатор аргумента
        /// </param>
        /// <returns>
        /// Аргумент
        /// </returns>
        Argument GetArgument(Guid id);

        /// <summary>
        /// Генерирует код конструктора
        /// </summary>
        /// <returns>
        /// Сгенерированный код
        /// </returns>
        string GenerateConstructorCode();

        /// <summary>
        /// Генерирует код тела класса
        /// </summary>
        /// <returns>
        /// Сгенерированный код
        /// </returns>
        string GenerateClassBodyCode();

        /// <summary>
        /// Выполняет метод перед запуском БП
        /// </summary>
        void BeforeRun();

        /// <summary>
        /// Выполняет метод после остановки БП
        /// </summary>
        void AfterStop();

        /// <summary>
        /// Перезагружает аргументы
        /// </summary>
        void ReloadArguments(IList<Argument> arguments);
    }
}
