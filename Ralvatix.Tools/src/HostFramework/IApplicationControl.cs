using System;
using System.Windows.Forms;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Базовый интерфейс управления приложением (<see cref="IApplicationControl"/>) и его свойств.
    /// </summary>
    public interface IApplicationControl: IDisposable
    {
        /// <summary>
        /// Уникальное имя не позволяющее запускать одновременно два одинаковых приложения.
        /// </summary>
        string SingleInstanceName { get; }

        /// <summary>
        /// Начать инициализацию приложения.
        /// </summary>
        IOperationProgressCallback BeginInit();

        /// <summary>
        /// Закончить инициализацию приложения.
        /// </summary>
        void EndInit();

        /// <summary>
        /// Запуск приложения.
        /// </summary>
        void Run();

        /// <summary>
        /// Выход из приложения.
        /// </summary>
        void Exit();

        /// <summary>
        /// Отправить сообщение в окно приложения.
        /// </summary>
        void SendMessage(string message);
    }

    /// <summary>
    /// Интерфейс используется для удаленного доступа к приложению и управления приложением.
    /// </summary>
    public interface IApplicationControl2: IApplicationControl
    {
        /// <summary>
        /// Отобразить сообщение об истекших лицензионных ключах.
        /// </summary>
        void ShowNoKeyMessage();

        /// <summary>
        /// Обновить сообщение об истекших лицензионных ключах.
        /// </summary>
        void UpdateNoKeyMessage(TimeSpan shutdown);

        /// <summary>
        /// Скрыть сообщение об истекших лицензионных ключах.
        /// </summary>
        void HideNoKeyMessage();
    }

    /// <summary>
    /// Интерфейс обработки командной строки.
    /// </summary>
    public interface ICommandLineControl
    {
        /// <summary>
        /// Передать командную строку.
        /// </summary>
        /// <param name="commandLine">Параметры командной строки. Нулевой элемент массива содержит путь к исполняемому модулю.</param>
        bool SendCommandLine(string[] commandLine);
    }
}
