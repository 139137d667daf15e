/*
 * Holds an immutable snapshot of one tag: id, short name, full name, COM variant type and its
 * attribute list. Equality and hashing use only id and name, so two tags with the same id and name
 * are equal even when their full name, type or attributes differ.
 */
using System;
using System.Runtime.InteropServices;

using DataBase.Tools.WT.Data;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging
{
	internal struct TagInfo : IEquatable<TagInfo>
	{
		#region Private Fields

		private readonly int			m_id;
		private readonly string			m_name;
		private readonly string			m_fullName;
		private readonly VarEnum		m_type;
		private readonly TagAttributeInfo[]m_attributes;

		#endregion

		#region Construction and Destruction

		public TagInfo(int id, string name, string fullName, VarEnum type, TagAttributeInfo[] attributes)
		{
			m_id									= id;
			m_name									= name;
			m_fullName								= fullName;
			m_type									= type;
			// Stores the caller's array itself, and Attributes hands that same array back, so
			// changing its elements changes this tag's attributes.
			m_attributes							= attributes;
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

		public string FullName
		{
			get
			{
				return m_fullName;
			}
		}

		public VarEnum Type
		{
			get
			{
				return m_type;
			}
		}

		public TagAttributeInfo[] Attributes
		{
			get
			{
				return	m_attributes;
			}
		}
		#endregion

		#region IEquatable<TagInfo> Members

		public bool Equals(TagInfo other)
		{
			return m_id==other.m_id && string.Equals(m_name, other.m_name);
		}

		#endregion

		#region Public Methods

		public override int GetHashCode()
		{
			// A null name hashes as 0, matching Equals, which treats two null names as equal.
			return	m_id.GetHashCode() ^ (null == m_name ? 0 : m_name.GetHashCode());
		}

		public override bool Equals(object obj)
		{
			return (obj is TagInfo && Equals((TagInfo)obj));
		}

		public static bool operator ==(TagInfo right, TagInfo left)
		{
			return right.Equals(left);
		}

		public static bool operator !=(TagInfo right, TagInfo left)
		{
			return !right.Equals(left);
		}
		#endregion
	}
}
