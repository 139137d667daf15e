using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.NotificationManaging;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Фильтр по принадлежности объекта типа Notification к библиотеке
    /// </summary>
    [Serializable]
    public class NotificationLibrarianFilter : ActionBase, IChecked
    {
        /// <summary>
        /// Включен ли признак фильтрации библиотечных объектов
        /// </summary>
        public bool IsLibrarian
        {
            get;
            set;
        }

        public bool Match(Notification notification)
        {
            if (!Enable)
            {
                return true;
            }
            if (IsLibrarian)
            {
                return notification.IsLibrary;
            }
            else
            {
                return !notification.IsLibrary;
            }
        }

        /// <summary>
        /// Иконка действия. Реализация интерфейса <see cref="Ralvatix.Tools.SortFilterSelect.ActionBase.Icon"/>
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return Resources.LR.GetIcon("LibraryProjectItem.ico");
            }
        }

        public override string ActionName
        {
            get
            {
                return Resources.Strings.NotificationLibrarianFilterActionName;
            }
        }

        /// <summary>
        /// Создать контрол, позволяющий конфигурировать действие. Реализация 
        /// <see cref="Ralvatix.Tools.SortFilterSelect.ActionBase.CreateControl"/>
        /// </summary>
        /// <returns>
        /// <para>Объект - контрол, позволяющий конфигурировать действие </para>
        /// </returns>
        public override Control CreateControl()
        {
            return new Design.CheckedControl(this, Resources.Strings.ScriptIsLibrarian, Resources.Strings.ScriptIsNotLibrarian);
        }

        #region IChecked Members

        /// <summary>
        /// Хэлпер для управления свойством <see cref="IsLibrarian"/>
        /// </summary>
        public bool Checked
        {
            get
            {
                return IsLibrarian;
            }
            set
            {
                IsLibrarian = value;
            }
        }

        #endregion IChecked Members

        #region ICloneable members

        /// <summary>
        /// Глоубкий клон объекта
        /// </summary>
        /// <returns>Клон объекта</returns>
        public override object Clone()
        {
            NotificationLibrarianFilter clone = (NotificationLibrarianFilter)MemberwiseClone();
            clone.IsLibrarian = IsLibrarian;
            return clone;
        }

        #endregion
    }
}
