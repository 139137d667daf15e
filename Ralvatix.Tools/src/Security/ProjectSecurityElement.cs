/*
 * Represents a named, described security item identified by a Guid, and only that Guid decides
 * equality and hashing. The Guid is read-only through Id and excluded from XML, while Id_Str
 * carries it as text so XML serialization can write and restore it.
 */
using System;
using System.Xml.Serialization;

namespace Ralvatix.Tools.Security
{
	#region Project Security Element
	[Serializable]
	public class ProjectSecurityElement : ICloneable
	{
		string m_name;
		string m_description;
		Guid m_id;

		public ProjectSecurityElement(Guid id, string name, string description)
		{
			m_id = id;
			m_name = name;
			m_description = description;
		}

		/// <summary>
		/// Leaves every field at its default so a serializer can create the object and then fill it
		/// through Id_Str, Name and Description.
		/// </summary>
		public ProjectSecurityElement()
		{
		}

        [XmlIgnore]
        public Guid Id
		{
			get { return m_id; }
		}

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Id_Str
		{
			get { return m_id.ToString(); }
			// A null or badly formatted string throws here instead of leaving a partial id.
			set { m_id = new Guid(value); }
		}

        public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

        public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		public override string ToString()
		{
			return m_name;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			ProjectSecurityElement o = obj as ProjectSecurityElement;
			// This compares through the overloaded operator, whose Object.Equals call returns true
			// for two nulls without calling Equals again.
			if (o == (ProjectSecurityElement)null)
				return false;

			return o.m_id == m_id;
		}

		public override int GetHashCode()
		{
			return m_id.GetHashCode();
		}

		public static bool operator == (ProjectSecurityElement element1, ProjectSecurityElement element2)
		{
			return Object.Equals(element1, element2);
		}

		public static bool operator != (ProjectSecurityElement element1, ProjectSecurityElement element2)
		{
			return !Object.Equals(element1, element2);
		}

		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
	}
	#endregion
}
