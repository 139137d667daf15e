using System.Collections.Generic;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.ObjectModel.Wizards
{
    /// <summary>
    /// Олицетворяет визард объекта <see cref="Ralvatix.ObjectModel.NotificationManaging.Notification"/>.
    /// </summary>
    public abstract class NewNotificationWizard : WizardBase, ITemplateSupportWizard
    {
        /// <summary>
        /// Категория визардов объекта <see cref="Ralvatix.ObjectModel.NotificationManaging.Notification"/>.
        /// </summary>
        public const string WizardCategory = "NewNotificationWizard";

        /// <summary>
        /// Основной конструктор класса <see cref="Ralvatix.ObjectModel.Wizards.NewNotificationWizard"/>.
        /// </summary>
        public NewNotificationWizard()
        {
            // Default batch limit. The library object control copies it into the template panel as
            // the maximum quantity.
            MaxQuantity = 10;
        }

        /// <summary>
        /// Максимально возможное количество объектов <see cref="Ralvatix.ObjectModel.NamedItems.NamedItem"/>,
        /// создаваемых одновременно.
        /// </summary>
        public int MaxQuantity { get; set; }

        /// <summary>
        /// Запускает визард для создания нового объекта <see cref="Ralvatix.ObjectModel.NotificationManaging.Notification"/>.
        /// </summary>
        /// <param name="name">Имя нового объекта.</param>
        /// <param name="parent">
        /// Родительский (поддерживающий механизм оповещения) элемент <see cref="Ralvatix.ObjectModel.ITaggedObject"/>.
        /// </param>
        public abstract void Activate(string name, ITaggedObject parent);

        /// <summary>
        /// Запускает визард для создания нового объекта <see cref="Ralvatix.ObjectModel.NotificationManaging.Notification"/> по шаблону.
        /// </summary>
        /// <param name="name">Имя нового объекта.</param>
        /// <param name="parentObject">Родительский объект.</param>
        /// <param name="quantity">Кол-во создаваемых объектов.</param>
        /// <param name="template">Шаблон именования создаваемых объектов.</param>
        public abstract void Activate(string name, object parentObject, int quantity, Template template);

        /// <summary>
        /// Добавляет в коллекцию родительского объекта <paramref name="parentObject"/> новый объект <see cref="Ralvatix.ObjectModel.NotificationManaging.Notification"/>.
        /// </summary>
        /// <param name="name">Имя нового объекта.</param>
        /// <param name="parentObject">Родительский объект.</param>
        /// <param name="optionalParams">Дополнительные параметры.</param>
        /// <returns>Созданный объект.</returns>
        public abstract object AddItem(string name, object parentObject, params object[] optionalParams);

        /// <summary>
        /// Возвращает имена существующих объектов в родительском объекта <paramref name="parentObject"/>.
        /// </summary>
        /// <param name="parentObject">Родительский объект.</param>
        /// <returns>Список имен объектов.</returns>
        public abstract List<string> GetOwnerItemsNames(object parentObject);
    }
}
