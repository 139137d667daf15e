using System;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Определяет фильтр по полному имени для объектов типа Notification
    /// </summary>
    [Serializable]
    public class NotificationFullNameFilterStrategy : TextFilterAction
    {
        public override string ActionName
        {
            get
            {
                return Resources.Strings.TagFullNameFilterActionName;
            }
        }
    }
}
