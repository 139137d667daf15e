/*
 * A single shared registry that describes which types take part in security.
 * RegisterSecurityAction maps each unique action name to a protected type, a display name and an
 * icon, and also records that type as protected. RegisterChildTypes records which child types a
 * protected type contains. GetChildTypes walks these child links and returns every registered
 * protected type that the starting type or any of its reachable children can be assigned to. The
 * display and icon lookups read the action map by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
    public class ProtectedTypesMap
    {
        /// <summary>
        /// The field is volatile so that the double-checked lock in Instance publishes a fully
        /// built object.
        /// </summary>
        private static volatile ProtectedTypesMap m_instance;
        private static readonly object m_sync = new Object();
        private readonly Dictionary<Type, List<Type>> m_childTypesMap;
        private readonly List<Type> m_protectedTypesMap;
        private readonly Dictionary<string, SecurityAction> m_typeActionsMap;

        protected ProtectedTypesMap()
        {
            m_typeActionsMap = new Dictionary<string, SecurityAction>();
            m_childTypesMap = new Dictionary<Type, List<Type>>();
            m_protectedTypesMap = new List<Type>();
        }

        public static ProtectedTypesMap Instance
        {
            get
            {
                // Checked once outside the lock for speed and once inside it, so that two threads
                // racing here cannot create two instances.
                if (m_instance == null)
                {
                    lock (m_sync)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new ProtectedTypesMap();
                        }
                    }
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Получить типы свойств защищенного класса. Для ProjectFolder, FileSystemObject => ProjectFile.
        /// </summary>
        /// <param name="type">Тип защищенного класса.</param>
        /// <returns>Типы свойств защищенного класса.</returns>
        public Type[] GetChildTypes(Type type)
        {
            // Все дочерние типы и текущий тип
            var types = new List<Type>(GetChildrenTypesRec(type));
            // The starting type is put first so that the protected types it matches come ahead of
            // those found through its children.
            types.Insert(0, type);

            var protect = new List<Type>();
            foreach (var chType in types)
            {
                foreach (var protectType in m_protectedTypesMap)
                {
                    // Matches by assignability rather than by equality. For example, with
                    // protected types [P, F], a Folder deriving from P, and Folder registered with
                    // child File deriving from F, the list [Folder, File] gives [P, F]. The
                    // Contains check stops a type from being added twice when several children
                    // match it.
                    if (protectType.IsAssignableFrom(chType) && !protect.Contains(protectType))
                    {
                        protect.Add(protectType);
                    }
                }
            }
            return protect.ToArray();
        }

        /// <summary>
        /// Получить отображаемое имя типа.
        /// </summary>
        /// <param name="name">Системное имя типа.</param>
        /// <returns>Отображаемое имя типа.</returns>
        public string GetDisplayName(string name)
        {
            // The indexer throws KeyNotFoundException for a name that was never registered.
            return m_typeActionsMap[name].DisplayName;
        }

        /// <summary>
        /// Получить иконку типа.
        /// </summary>
        /// <param name="name">Системное имя типа.</param>
        /// <returns>Иконка типа.</returns>
        public Icon GetIcon(string name)
        {
            return m_typeActionsMap[name].Icon;
        }

        /// <summary>
        /// Получить системные имена типов свойств защищаемого класса.
        /// </summary>
        /// <param name="type">Защищаемый тип.</param>
        /// <returns>Системные имена типов свойств защищаемого класса</returns>
        public string[] GetActionNames(Type type)
        {
            var names = new List<string>();
            foreach (var key in m_typeActionsMap.Keys)
            {
                // An exact type match, so a derived type gets none of the actions registered for
                // its base type.
                if (m_typeActionsMap[key].Type == type)
                {
                    names.Add(key);
                }
            }

            return names.ToArray();
        }

        /// <summary>
        /// Регистрирует дочерние типы защищаемого класса.
        /// </summary>
        /// <param name="protectedType">Защищаемый тип.</param>
        /// <param name="childTypes">Дочерние типы защищаемого класса.</param>
        public void RegisterChildTypes(Type protectedType, IEnumerable<Type> childTypes)
        {
            Constraints.CheckNotNull(protectedType, "protectedType");
            Constraints.CheckNotNull(childTypes, "childTypes");
            // Dictionary.Add throws ArgumentException if this protected type already has children
            // registered. The child sequence is copied, so later changes to the caller's sequence
            // are not seen.
            m_childTypesMap.Add(protectedType, new List<Type>(childTypes));
        }

        /// <summary>
        /// Регистрирует тип свойства защищаемого класса.
        /// </summary>
        /// <param name="name">Имя свойства.</param>
        /// <param name="protectedType">Защищаемый тип.</param>
        /// <param name="displayName">Отображаемое имя.</param>
        /// <param name="icon">Иконка.</param>
        public void RegisterSecurityAction(string name, Type protectedType, string displayName, Icon icon)
        {
            Constraints.CheckNotNull(protectedType, "protectedType");
            // Action names must be unique across all types. A repeated name is rejected before
            // either map is changed.
            if (m_typeActionsMap.ContainsKey(name))
            {
                throw new ArgumentException("Name not unique");
            }
            m_typeActionsMap.Add(name, new SecurityAction(protectedType, displayName, icon));

            // A type gains many actions but is listed only once among the protected types.
            if (!m_protectedTypesMap.Contains(protectedType))
            {
                m_protectedTypesMap.Add(protectedType);
            }
        }

        private IEnumerable<Type> GetChildrenTypesRec(Type type)
        {
            // Starts the walk with an empty visited set.
            return GetChildrenTypesRec(type, new HashSet<Type>());
        }

        private IEnumerable<Type> GetChildrenTypesRec(Type type, HashSet<Type> visited)
        {
            List<Type> childTypes;
            // A type is expanded only the first time it is reached, so cycles in the child map end
            // instead of recursing forever. A single child may still be yielded more than once,
            // and GetChildTypes removes those duplicates.
            if (visited.Add(type) && m_childTypesMap.TryGetValue(type, out childTypes))
            {
                foreach (var chaildType in childTypes)
                {
                    yield return chaildType;
                    // The recursion continues from every registered key that the child accepts,
                    // meaning the child type itself or a type derived from it, so children
                    // registered for subclasses are included too.
                    var types = GetAssignableTypes(chaildType, m_childTypesMap.Keys);
                    foreach (var assignableType in types)
                    {
                        var subTypes = GetChildrenTypesRec(assignableType, visited);
                        foreach (var subType in subTypes)
                        {
                            yield return subType;
                        }
                    }
                }
            }
        }

        private static IEnumerable<Type> GetAssignableTypes(Type currentType, IEnumerable<Type> types)
        {
            foreach (var type in types)
            {
                // Keeps each key that equals currentType or derives from or implements it.
                if (currentType.IsAssignableFrom(type))
                {
                    yield return type;
                }
            }
        }

        #region Nested type: SecurityAction

        /// <summary>
        /// An immutable record of one action: the protected type it belongs to, its display name
        /// and its icon.
        /// </summary>
        private class SecurityAction
        {
            private readonly string m_displayName;
            private readonly Icon m_icon;
            private readonly Type m_type;

            public SecurityAction(Type type, string displayName, Icon icon)
            {
                m_type = type;
                m_displayName = displayName;
                m_icon = icon;
            }

            public Type Type
            {
                get { return m_type; }
            }

            public string DisplayName
            {
                get { return m_displayName; }
            }

            public Icon Icon
            {
                get { return m_icon; }
            }
        }

        #endregion
    }
}
