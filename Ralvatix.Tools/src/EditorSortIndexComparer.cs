/*
 * Orders objects, or Type instances themselves, by the number in their EditorSortIndex attribute.
 * Classes without the attribute count as -1.
 */
using System;
using System.Collections.Generic;

namespace Ralvatix.Tools
{
    public class EditorSortIndexComparer<T> : IComparer<T> where T : class
    {
        public int Compare(T x, T y)
        {
            // Either argument being null makes the pair compare as equal.
            if (x == null)
                return 0;

            if (y == null)
                return 0;

            // Indexes 2 and 5 give -3, so x sorts first.
            return GetIndex(x) - GetIndex(y);
        }

        private static int GetIndex(T t)
        {
            // A Type argument is inspected directly, not its runtime type System.Type.
            Type type = t as Type ?? t.GetType();

            object[] attributes = type.GetCustomAttributes(typeof (EditorSortIndex), false);

            return attributes.Length > 0 ? ((EditorSortIndex) attributes[0]).SortIndex : -1;
        }
    }

    [Serializable, AttributeUsage(AttributeTargets.Class)]
    public sealed class EditorSortIndex : Attribute
    {
        private readonly int m_index;

        public EditorSortIndex(int index)
        {
            m_index = index;
        }

        public int SortIndex
        {
            get { return m_index; }
        }
    }
}
