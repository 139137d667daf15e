using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// A collection of strings equal to another one holding the same strings in the same order.
	/// </summary>
	public interface IEquatableStringCollection : ICollection<string>, IEquatable<IEquatableStringCollection>
	{
	}

	public class EquatableStringList : List<string>, IEquatableStringCollection
	{
		public EquatableStringList()
		{
		}

		public EquatableStringList(IEnumerable<string> items)
			: base(items)
		{
		}

		public bool Equals(IEquatableStringCollection other)
		{
			return other != null && this.SequenceEqual(other);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as IEquatableStringCollection);
		}

		public override int GetHashCode()
		{
			return Count;
		}
	}
}
