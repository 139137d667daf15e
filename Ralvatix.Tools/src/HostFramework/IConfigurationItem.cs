using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Интерфейс объекта конфигурционной иерархии проекта.
    /// </summary>
    public interface IConfigurationItem: IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// Полное имя объекта.
        /// </summary>
        string FullName {get;}

        /// <summary>
        /// Значок объекта.
        /// </summary>
        Icon Icon {get;}

        /// <summary>
        /// Создать редактор, отображающий состояние объекта.
        /// </summary>
        /// <returns>объект интерфейса <see cref="Control"/>.</returns>
        Control CreateEditor();

        /// <summary>
        /// Проверка корректности конфигурации объекта.
        /// </summary>
        /// <param name="message">Сообщение в случае отрицательного результата проверки.</param>
        /// <returns><c>true</c> если проверка прошла удачно.</returns>
        bool Validate(out string message);

        /// <summary>
        /// Метод применяет последние сделанные изменения.
        /// </summary>
        void ApplyChanges();
    }
}
