using System;

namespace Ralvatix.ObjectModel.SortingFiltering
{
    /// <summary>
    /// Определяет фильтр по имени для объектов типа TaggedObject
    /// </summary>
    [Serializable]
    public class ObjectNameFilterStrategy : TextFilterAction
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
