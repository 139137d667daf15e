using System;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Server
{
	/// <summary>
	/// Immutable snapshot of a tree node. A default instance has an empty Guid and null names, so
	/// every member must accept null strings.
	/// </summary>
	[Serializable]
	public struct ObjectTreeNodeInfo : IEquatable<ObjectTreeNodeInfo>
	{
		readonly Guid m_id;
		readonly bool m_isFolder;
		readonly string m_name;
		readonly string m_fullName;

		public ObjectTreeNodeInfo(ObjectTreeNode node)
		{
			// The node's values are copied once here, so later changes to the node never show in
			// this snapshot.
			Constraints.CheckNotNull(node, "node");
			m_id = node.Id;
			m_isFolder = node.IsFolder;
			m_name = node.Name;
			m_fullName = node.FullName;
		}

		public Guid Id
		{ get { return m_id; } }

		public bool IsFolder
		{ get { return m_isFolder; } }

		public string Name
		{ get { return m_name; } }

		public string FullName
		{ get { return m_fullName; } }

		/// <summary>
		///   Вычисление хэш-кода для инстанса структуры объекта.
		/// </summary>	
		/// <returns> Хэш-код для инстанса. </returns>
		public override int GetHashCode()
		{
			// Hashes the same four fields that Equals compares, so equal values always hash equal.
			// Null names add 0.
			return m_id.GetHashCode() ^ (m_name != null ? m_name.GetHashCode() : 0) ^ 
				(m_fullName != null ? m_fullName.GetHashCode() : 0) ^ m_isFolder.GetHashCode();
		}

		/// <summary>
		///   Проверяет равенство текущего инстанса объекта указанному.
		/// </summary>
		/// <param name="obj"> Сравниваемый объект. </param>
		/// <returns> Истина, если значения инстансов идентичны. </returns>
		public override bool Equals(object obj)
		{
			// Null or any other type gives false.
			return obj is ObjectTreeNodeInfo && Equals((ObjectTreeNodeInfo) obj);
		}

		/// <summary>
		///   Проверяет равенство текущего инстанса объекта указанному.
		/// </summary>
		/// <param name="other"> Сравниваемый объект. </param>
		/// <returns> Истина, если значения инстансов идентичны. </returns>
		public bool Equals(ObjectTreeNodeInfo other)
		{
			// Static string.Equals treats two nulls as equal and compares ordinally.
			return m_id.Equals(other.m_id) && string.Equals(m_name, other.m_name) && string.Equals(m_fullName, other.m_fullName) && m_isFolder == other.m_isFolder;
		}

		/// <summary>
		///   Проверяет равенство между двумя инстансами ObjectTreeNodeInfo.
		/// </summary>
		/// <param name="right"> Первый инстанс. </param>
		/// <param name="left"> Второй инстанс. </param>
		/// <returns> Истина, если правый инстанс равен левому. </returns>
		public static bool operator ==(ObjectTreeNodeInfo right, ObjectTreeNodeInfo left)
		{
			return right.Equals(left);
		}

		/// <summary>
		///   Проверяет неравенство между двумя инстансами ObjectTreeNodeInfo.
		/// </summary>
		/// <param name="right"> Первый инстанс. </param>
		/// <param name="left"> Второй инстанс. </param>
		/// <returns> Истина, если правый инстанс не равен левому. </returns>
		public static bool operator !=(ObjectTreeNodeInfo right, ObjectTreeNodeInfo left)
		{
			return !right.Equals(left);
		}
	}
}
