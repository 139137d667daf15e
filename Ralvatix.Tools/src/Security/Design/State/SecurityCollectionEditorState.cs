using System.Windows.Forms;
using System.Windows.Forms.Design;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.Design.State
{
    /// <summary>
    /// Состояние редактора элементов безопасности
    /// </summary>
    abstract class SecurityCollectionEditorState
    {
        /// <summary>
        ///  Имя используемой cистемы ролей
        /// </summary>
        public abstract string GroupName { get; }
        
        /// <summary>
        /// Текст подсказки кнопки добавления
        /// </summary>
        public abstract string AddButtonToolTipText { get; }
        
        /// <summary>
        /// Текст подсказки кнопки удаления
        /// </summary>
        public abstract string RemoveButtonToolTipText { get; }
        
        /// <summary>
        /// Текст подсказки кнопки изменения
        /// </summary>
        public abstract string EditButtonToolTipText { get; }
        
        /// <summary>
        /// Идентификатор справки
        /// </summary>
        public abstract string HelpId { get; }

        /// <summary>
        /// Инициализирует содержимое списка
        /// </summary>
        /// <param name="listView">список в котором необходимо отобразить элементы</param>
        public abstract void InitDataList(ListView listView);

        /// <summary>
        /// Добавляет новый элемент в список
        /// </summary>
        /// <param name="owner">Владелец диалоговых окон</param>
        /// <returns>Элемент списка, который необходимо добавить</returns>
        public abstract ListViewItem AddItem(IWin32Window owner);
        
        /// <summary>
        /// Изменяет свойства выбранного элемента списка
        /// </summary>
        /// <param name="selectedItem">элементы, который надо изменить</param>
        /// <param name="owner">Владелец диалоговых окон</param>
        /// <returns>Измененный элемент</returns>
        public abstract ProjectSecurityElement EditItem(ListViewItem selectedItem, IWin32Window owner);
        
        /// <summary>
        /// Удаляет выбранный элемент списка
        /// </summary>
        /// <param name="selectedItem">элемент который необходимо удалить</param>
        /// <param name="owner">Владелец диалоговых окон</param>
        public abstract void RemoveItem(ListViewItem selectedItem, IWin32Window owner);

        /// <summary>
        /// Проверяет состояние
        /// </summary>
        /// <param name="message">сообщение проверки</param>
        /// <returns>Состояние системы</returns>
        public virtual bool Validate(out string message)
        {
            // Default for editors that have no rules: always valid, with an empty message.
            message = string.Empty;
            return true;   
        }
    }
}
