using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.Trees
{
    /// <summary>
    /// Многоцелевой помощник для поиска объектов в достаточно сложных зависимых структурах.
    /// </summary>
    public class TagDescriptorFindHelper : IFindHelper
    {
        #region Fields

        /// <summary>
        /// Дескриптор запроса.
        /// </summary>
        public TagDescriptor m_tagDescriptor;

        #endregion

        #region Constructors.

        /// <summary>
        ///  Инициализирующий конструктор.
        /// </summary>
        /// <param name="startObject">Объект сцены</param>
        /// <param name="findTypes">Типы для поиска</param>
        /// <param name="descriptor">Дескриптор запроса</param>
        public TagDescriptorFindHelper(object startObject, List<FindTypeInfo> findTypes, TagDescriptor descriptor)
        {
            // This keeps FindTypes non-null when the caller passes null, so the loop on line 69
            // does not throw. That holds unless the property is later set to null.
            FindTypes = new List<FindTypeInfo>();

            if (findTypes != null)
                FindTypes = findTypes;

            if (startObject != null)
                StartObject = startObject;

            if (descriptor != null)
                m_tagDescriptor = descriptor;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Найти объекты.
        /// Возвращает список дескрипторов, ссылающихся на дескриптор запроса.
        /// </summary>
        /// <param name="types">Требуемый типы искомых объектов</param>
        public List<object> FindObjects(IList<Type> types)
        {
            SimpleTreeWalkerVisitor visitor = new SimpleTreeWalkerVisitor(VisitorWalkDirection.FromCoverToSubdued);

            // The types argument only decides whether the search runs. It must be non-null and
            // non-empty. The visitor's target types come from FindTypes, not from this argument.
            if (StartObject != null && types != null && types.Count > 0)
            {
                IVisitable visitableStartObject = StartObject as IVisitable;
                  
                // A start object that is not IVisitable gives null, not an empty list. Callers
                // must handle null here and on line 91.
                if (visitableStartObject == null)
                    return null;

                // With an empty FindTypes, the visitor receives no target types.
                foreach (var findType in FindTypes)
                    visitor.TargetTypes.Add(findType.Type);
             
                visitableStartObject.AcceptVisitor(visitor);

                // A search that runs returns a list, which may be empty, never null.
                List<object> findResult = new List<object>();
                
                foreach (object element in visitor.TreeElements)
                {
                    TagDescriptor currentTagDescriptor = element as TagDescriptor;

                    // The query descriptor itself is skipped, and only descriptors whose binder
                    // has a locator are checked. A descriptor is kept only when its locator's Find
                    // result, cast to TagDescriptor, compares equal with == to the query
                    // descriptor.
                    if (currentTagDescriptor != null && m_tagDescriptor != currentTagDescriptor 
                        && currentTagDescriptor.TagBinder != null && currentTagDescriptor.TagBinder.Locator != null) // Есть необходимость регистрировать только привязанные локаторы 
                    {                       
                        // Если все совпали, то добавляем результат поиска
                        if (currentTagDescriptor.TagBinder.Locator.Find(currentTagDescriptor) as TagDescriptor == m_tagDescriptor)
                            findResult.Add(currentTagDescriptor);
                    }                   
                }

                return findResult;
            }
            return null;
        }

        #endregion

        #region IFindHelper Members

        /// <summary>
        /// Объект с которого начинается поиск.
        /// </summary>
        public object StartObject { get; set;}

        /// <summary>
        /// Типы для поиска.
        /// </summary>
        public List<FindTypeInfo> FindTypes { get; set; }

        #endregion
    }
}
