using System;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Определяет фильтр по полному имени для объектов типа TaggedObject
    /// </summary>
    [Serializable]
    public class ObjectFullNameFilterStrategy : TextFilterAction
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
