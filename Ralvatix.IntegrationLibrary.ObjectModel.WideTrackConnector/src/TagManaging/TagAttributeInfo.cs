/*
 * Describes one attribute of a tag as an immutable value: an id, a name, a type and an IsValue
 * flag. It can be built from a KeeperValueType, which the static converter maps onto
 * TagAttributeType, or directly from a TagAttributeType. Equality, hashing and both operators
 * compare id, name and type only, so two instances that differ only in IsValue count as equal.
 */
using System;

using DataBase.Tools.WT.Data;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging
{
	internal struct TagAttributeInfo : IEquatable<TagAttributeInfo>
	{
		#region Private Fields

		private readonly int			m_id;
		private readonly string			m_name;
		private readonly TagAttributeType	m_type;
		private readonly bool			m_isValue;

		#endregion

		#region Construction and Destruction

		public TagAttributeInfo(int id, string name, KeeperValueType type, bool isValue)
		{
			m_id									= id;
			m_name									= name;
			// The converter throws ArgumentOutOfRangeException for any KeeperValueType it does not
			// map, so such an attribute cannot be constructed through this overload.
			m_type									= ConvertFromKeeperValueTypeToTagAttributeType(type);
			m_isValue								= isValue;
		}

		public TagAttributeInfo(int id, string name, TagAttributeType type, bool isValue)
		{
			m_id									= id;
			m_name								= name;
			m_type								= type;
			m_isValue								= isValue;
		}

		#endregion

		#region Public Properties

		public int Id
		{
			get
			{
				return m_id;
			}
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public TagAttributeType Type
		{
			get
			{
				return m_type;
			}
		}

		public bool IsValue
		{
			get
			{
				return m_isValue;
			}
		}
		#endregion

		#region IEquatable<TagAttributeInfo> Members

		public bool Equals(TagAttributeInfo other)
		{
			// string.Equals compares names ordinally and case-sensitively, and two null names
			// count as equal.
			return m_id==other.m_id && string.Equals(m_name, other.m_name) && m_type==other.m_type;
		}

		#endregion

		#region Public Methods

		public override int GetHashCode()
		{
			// Uses the same three fields as Equals so equal instances hash alike; a null name
			// contributes 0.
			return m_id.GetHashCode() ^ (null == m_name ? 0 : m_name.GetHashCode()) ^ m_type.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return (obj is TagAttributeInfo && Equals((TagAttributeInfo)obj));
		}

		public static bool operator ==(TagAttributeInfo right, TagAttributeInfo left)
		{
			return right.Equals(left);
		}

		public static bool operator !=(TagAttributeInfo right, TagAttributeInfo left)
		{
			return !right.Equals(left);
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Maps Int, Float, String and DateTime one-to-one onto TagAttributeType; every other value
		/// throws.
		/// </summary>
		public static TagAttributeType ConvertFromKeeperValueTypeToTagAttributeType(KeeperValueType type)
		{
			switch (type)
			{
					case KeeperValueType.Int: return TagAttributeType.Integer;
					case KeeperValueType.Float: return TagAttributeType.Float;
					case KeeperValueType.String: return TagAttributeType.String;
					case KeeperValueType.DateTime: return TagAttributeType.DateTime;
				default:
					throw new ArgumentOutOfRangeException("type");
			}
		}

		#endregion
	}
}
