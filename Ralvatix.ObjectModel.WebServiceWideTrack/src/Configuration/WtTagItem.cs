using System;
using System.Linq;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Configuration
{
	/// <summary>
	/// WideTrack tag: its id, its name and the path of node names that leads to it (the tag name last).
	/// Two items are equal when their ids are.
	/// </summary>
	public class WtTagItem : IEquatable<WtTagItem>
	{
		/// <summary>
		/// A tag as the browse contract returns it: name only, its path set later.
		/// </summary>
		public WtTagItem(Guid id, string name, bool isReadOnly)
		{
			Id = id;
			IsReadOnly = isReadOnly;
			FullIdParts = new[] { name };
		}

		/// <summary>
		/// A tag known by its id and full path (node names, then the tag name).
		/// </summary>
		public WtTagItem(Guid id, string[] fullIdParts)
		{
			Id = id;
			FullIdParts = fullIdParts;
		}

		public Guid Id { get; private set; }

		public string TagName
		{
			get { return FullIdParts != null && FullIdParts.Length != 0 ? FullIdParts[FullIdParts.Length - 1] : null; }
		}

		public bool IsReadOnly { get; private set; }

		/// <summary>
		/// Node names from the root, the tag name last.
		/// </summary>
		public string[] FullIdParts { get; set; }

		/// <summary>
		/// Full path joined by dots; empty when no path is known.
		/// </summary>
		public string FullId
		{
			get { return FullIdParts == null ? string.Empty : string.Join(".", FullIdParts); }
		}

		/// <summary>
		/// Node names of the path (all but the last part), each followed by the separator.
		/// </summary>
		public string GetPathBySeparator(string separator)
		{
			if (FullIdParts == null || FullIdParts.Length < 2)
				return string.Empty;
			return string.Concat(FullIdParts.Take(FullIdParts.Length - 1).Select(part => part + separator).ToArray());
		}

		public bool Equals(WtTagItem other)
		{
			return !ReferenceEquals(other, null) && Id == other.Id;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as WtTagItem);
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		public override string ToString()
		{
			return FullId;
		}
	}
}
