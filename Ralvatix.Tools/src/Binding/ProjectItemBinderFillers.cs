using System;
using System.Collections;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Класс для регистрации и получения зарегистрированных наполнялок
    /// байндеров.
    /// </summary>
    public static class ProjectItemBinderFillers
    {
        /// <summary>
        /// Добавляет наполнялку для объектов определенного типа.
        /// </summary>
        /// <param name="objectType">Тип объектов, для которой регистрируется наполнялка.</param>
        /// <param name="filler">
        /// Тип, имеющий механизм наполнения байндера свойствами, отображаемыми редактором.
        /// </param>
        public static void Register(Type objectType, Type filler)
        {
            Constraints.CheckNotNull(objectType, "objectType");
            Constraints.CheckNotNull(filler, "filler");

            s_projectItemBinderFillersMap.Add(objectType, filler);
        }

        /// <summary>
        /// Возвращает зарегистрированные наполнялки байндеров.
        /// </summary>
        /// <returns>Массив зарегистрированных наполнялок байндеров.</returns>
        public static IProjectItemBinderFiller[] GetProjectItemBinderFillers()
        {
            var fillers = new ArrayList();

            foreach (DictionaryEntry entry in s_projectItemBinderFillersMap)
            {
                // Each filler type needs a public parameterless constructor, otherwise
                // CreateInstance throws.
                var filler = Activator.CreateInstance((Type)entry.Value) as IProjectItemBinderFiller;
                if (filler != null)
                {
                    fillers.Add(filler);
                }
            }

            return (IProjectItemBinderFiller[])fillers.ToArray(typeof(IProjectItemBinderFiller));
        }

        private static readonly IDictionary s_projectItemBinderFillersMap = new Hashtable();
    }
}
