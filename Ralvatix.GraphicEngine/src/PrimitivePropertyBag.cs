/*
 * Collects pairs of a Primitive and a property name in two parallel lists, so index i in
 * GetPrimitive and GetProperty refers to the same pair. Add and Clear always change both lists
 * together to keep them aligned.
 */
using System.Collections;

namespace Ralvatix.GraphicEngine
{
	public class PrimitivePropertyBag
	{
		public PrimitivePropertyBag(Primitive primitive, string property)
		{
			Add(primitive, property);
		}

		public PrimitivePropertyBag()
		{
		}

		public void Add(Primitive primitive, string property)
		{
			m_primitives.Add(primitive);
			m_properties.Add(property);
		}

		public int Count { get { return m_primitives.Count; } }

		public Primitive GetPrimitive(int index)
		{
			return (Primitive)m_primitives[index];
		}
		public string GetProperty(int index)
		{
			return (string)m_properties[index];
		}

		public void Clear()
		{
			m_primitives.Clear();
			m_properties.Clear();
		}

		private IList m_primitives = new ArrayList();
		private IList m_properties = new ArrayList();
	}
	
}
