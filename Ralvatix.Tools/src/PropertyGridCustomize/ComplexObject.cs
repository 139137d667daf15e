/*
 * Holds its own ArrayList copy of a collection of objects, so later changes to the source
 * collection do not reach it.
 */
using System.Collections;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    public class ComplexObject
    {
        private readonly ArrayList m_objects;

        public ComplexObject()
            : this(new object[0])
        {
        }

        public ComplexObject(ICollection objects)
        {
            // A null collection is rejected here; the parameterless constructor passes an empty
            // array instead.
            Constraints.CheckNotNull(objects, "objects");
            m_objects = new ArrayList(objects);
        }

        public ArrayList Objects
        {
            // Returns the live list, not a copy, so callers can add or remove objects.
            get { return m_objects; }
        }
    }
}
