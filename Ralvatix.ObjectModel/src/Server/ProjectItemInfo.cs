/*
 * Snapshots a project item's Id, name, file name and item type into a serializable value whose
 * equality and hash cover all four fields. The file name is stored after
 * PathMacroses.ProcessPathMacroses runs on it, so comparisons see the processed path rather than
 * the raw one.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Server
{
	[Serializable]
	public struct ProjectItemInfo : IEquatable<ProjectItemInfo>
	{
		#region Fields

		readonly Guid m_id;
		readonly string m_name;
		readonly string m_fileName;
		readonly ProjectItemType m_type;

		#endregion

		#region Constructors

		public ProjectItemInfo(IProjectItem projectItem)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");

			m_id = projectItem.Id;
			m_name = projectItem.Name;
			// Processed once here; the FileName property and equality both use this result, so
			// items whose raw names differ but process to the same path can compare equal.
			m_fileName = PathMacroses.ProcessPathMacroses(projectItem.FileName);
			m_type = projectItem.ProjectItemType;
		}

		#endregion

		#region IEquatable<ProjectItemInfo> Members

		public bool Equals(ProjectItemInfo other)
		{
			return m_id.Equals(other.m_id) &&
				string.Equals(m_name, other.m_name) &&
				string.Equals(m_fileName, other.m_fileName) &&
				m_type == other.m_type;
		}

		#endregion

		#region Object Members

		public override int GetHashCode()
		{
			// Null strings contribute 0, and every field that Equals compares is folded in with
			// XOR.
			return m_id.GetHashCode() ^ (m_name != null ? m_name.GetHashCode() : 0) ^
					(m_fileName != null ? m_fileName.GetHashCode() : 0) ^ m_type.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj is ProjectItemInfo && Equals((ProjectItemInfo)obj);
		}

		#endregion

		#region Operators

		public static bool operator ==(ProjectItemInfo right, ProjectItemInfo left)
		{
			return right.Equals(left);
		}

		public static bool operator !=(ProjectItemInfo right, ProjectItemInfo left)
		{
			return !right.Equals(left);
		}

		#endregion

		#region Properties

		public Guid Id
		{
			get { return m_id; }
		}

		public string Name
		{
			get { return m_name; }
		}

		public string FileName
		{
			get { return m_fileName; }
		}

		public ProjectItemType ProjectItemType
		{
			get { return m_type; }
		}

		#endregion
	}
}
