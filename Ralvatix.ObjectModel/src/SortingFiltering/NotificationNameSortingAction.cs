using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.SortFilterSelect;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Сортировка для <see cref="Notification"/> по имени объекта
    /// </summary>
    [Serializable]
    public class NotificationNameSortingAction : TextSortingAction
    {
        public override Icon Icon
        {
            get
            {
                return Resources.LR.GetIcon("EditMask.ico");
            }
        }

        /// <summary>
        /// Критерий сортировки для имени элементов дерева <see cref="Notification"/>
        /// </summary>
        /// <param name="x">приоретет первый объект</param>
        /// <param name="y">приоретет второй объект</param>
        public override int Compare(object x, object y)
        {
            Notification xNotification = x as Notification;
            Notification yNotification = y as Notification;
            if (xNotification == null
                && yNotification == null)
            {
                return 0;
            }
            if (xNotification == null)
            {
                return -1;
            }
            if (yNotification == null)
            {
                return 1;
            }

            return base.Compare(xNotification.Name, yNotification.Name);
        }
    }
}
