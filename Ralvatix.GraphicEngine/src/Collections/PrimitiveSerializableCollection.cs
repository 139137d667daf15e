using System;
using System.Collections.Generic;

namespace Ralvatix.GraphicEngine.Collections
{
	/// <summary>
	/// Missing from the first commit: the list a diagram is stored in when its presentation is
	/// serialized with a BinaryFormatter (clipboard, remoting) instead of the custom serializer.
	/// </summary>
	[Serializable]
	public class PrimitiveSerializableCollection : List<Primitive>
	{
		/// <summary>
		/// Called by the owner once the whole graph is read: links every primitive's children back
		/// to it.
		/// </summary>
		public void InitAfterDeserialize()
		{
			foreach (Primitive item in this)
			{
				item.OnDeserialization(this);
			}
		}
	}
}
