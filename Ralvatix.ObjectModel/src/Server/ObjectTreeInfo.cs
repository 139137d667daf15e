/*
 * Captures a tree's Id and TypeId into a serializable value that compares by both Guids, so two
 * snapshots of one tree compare equal without holding the ObjectTree itself.
 */
using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Server
{
	[Serializable]
	public struct ObjectTreeInfo : IEquatable<ObjectTreeInfo>
	{
		#region Fields

		readonly Guid m_id;
		/// <summary>
		/// Filled from tree.TypeId, not from a separate tree identifier, and exposed as TreeId.
		/// </summary>
		readonly Guid m_treeId;

		#endregion

		#region Constructors

		public ObjectTreeInfo(ObjectTree tree)
		{
			Constraints.CheckNotNull(tree, "tree");

			m_id = tree.Id;
			m_treeId = tree.TypeId;
		}

		#endregion

		#region IEquatable<ObjectTreeInfo> Members

		public bool Equals(ObjectTreeInfo other)
		{
			return m_id.Equals(other.m_id) && m_treeId.Equals(other.m_treeId);
		}

		#endregion

		#region Object Members

		public override int GetHashCode()
		{
			// XOR of both Guid hashes; equal values hash alike because Equals compares the same
			// two fields.
			return m_id.GetHashCode() ^ m_treeId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return obj is ObjectTreeInfo && Equals((ObjectTreeInfo)obj);
		}

		#endregion

		#region Operators

		public static bool operator ==(ObjectTreeInfo right, ObjectTreeInfo left)
		{
			return right.Equals(left);
		}

		public static bool operator !=(ObjectTreeInfo right, ObjectTreeInfo left)
		{
			return !right.Equals(left);
		}

		#endregion

		#region Properties

		public Guid Id
		{
			get { return m_id; }
		}

		public Guid TreeId
		{
			get { return m_treeId; }
		}

		#endregion
	}
}
