using System;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.SortFilterSelect;
using Ralvatix.ObjectModel.NotificationManaging;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Сортировка для <see cref="Notification"/> по признаку принадлежности к библиотеке
    /// </summary>
    [Serializable]
    public class NotificationLibrarySortingAction : ActionBase, IChecked
    {
        /// <summary>
        /// Конструктор - создает экземпляр класса <see cref="NotificationLibrarySortingAction"/>
        /// </summary>
        public NotificationLibrarySortingAction()
        {
            IsLibrarian = true;
        }

        /// <summary>
        /// Включен ли признак сортировки библиотечных объектов
        /// </summary>
        public bool IsLibrarian
        {
            get;
            set;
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

        #region ActionBase members

        /// <summary>
        /// Короткое имя действия. Реализация <see cref="Tools.SortFilterSelect.ActionBase.ActionName"/>
        /// </summary>
        public override string ActionName
        {
            get
            {
                return Resources.Strings.NotificationLibrarianSortingAction;
            }
        }

        /// <summary>
        /// Иконка действия. Реализация <see cref="Tools.SortFilterSelect.ActionBase.Icon"/>
        /// </summary>
        public override Icon Icon
        {
            get
            {
                return Resources.LR.GetIcon("LibraryProjectItem.ico");
            }
        }

        public override Control CreateControl()
        {
            return new Design.CheckedControl(this, Resources.Strings.Librarian, Resources.Strings.NotLibrarian);
        }
        #endregion

        #region ISorter override

        /// <summary>
        /// Критерий сортировки.  Реализация <see cref="Ralvatix.Tools.SortFilterSelect.ActionBase.Compare"/>
        /// </summary>
        /// <param name="x">Объект, с которым сравнивают</param>
        /// <param name="y">Объект, которого сравнивают</param>
        /// <returns>
        /// <para>0 если объекты равны </para>
        /// <para>-1 если у меньше чем х </para>
        /// <para>+1 если у больше чем х</para>
        /// </returns>
        public override int Compare(object x, object y)
        {
            if (!Enable)
            {
                return 0;
            }
            Notification xNotification = x as Notification;
            Notification yNotification = y as Notification;
            bool xLinearisation = IsNotificationLibrarian(xNotification);
            bool yLinearisation = IsNotificationLibrarian(yNotification);
            int result = 0;
            if (xLinearisation && yLinearisation)
            {
                result = 0;
            }
            else if (!xLinearisation && !yLinearisation)
            {
                result = 0;
            }
            else if (xLinearisation 
                && !yLinearisation)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }
            if (result == 0)
            {
                return 0;
            }
            if (IsLibrarian)
            {
                return result;
            }
            return -result;
        }

        public bool IsNotificationLibrarian(Notification notification)
        {
            if (notification == null)
            {
                return false;
            }
            return notification.IsLibrary;
        }

        #endregion ISorter override

        #region ICloneable members

        /// <summary>
        /// Клонирует объект
        /// </summary>
        /// <returns>Клон объекта</returns>
        public override object  Clone()
        {
            NotificationLibrarySortingAction clone = (NotificationLibrarySortingAction )base.Clone();
            clone.IsLibrarian = this.IsLibrarian;
            return clone;
        }
        
        #endregion
    }
}
