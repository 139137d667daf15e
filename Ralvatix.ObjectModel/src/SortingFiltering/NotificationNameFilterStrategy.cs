using System;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Определяет фильтр по имени для объектов типа Notification
    /// </summary>
    [Serializable]
    public class NotificationNameFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get
            {
                return Resources.Strings.TagNameFiltering;
            }
        }
    }
}
