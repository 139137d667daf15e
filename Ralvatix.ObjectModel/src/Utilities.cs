using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Ralvatix.DataBase;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel
{
	/// <summary>
	/// Общие операции объектной модели: проверка имён, библиотека типов тегов, выгрузка и загрузка
	/// базы данных времени выполнения (RTDB).
	/// </summary>
	public static class Utilities
	{
		/// <summary>
		/// Наибольшая длина имени тега или атрибута: имена становятся именами колонок базы данных.
		/// </summary>
		public const int MaxNameLength = 128;

		/// <summary>
		/// Расширение файла выгруженной базы данных времени выполнения.
		/// </summary>
		public const string RtdbFileExtension = ".rtdb";

		/// <summary>
		/// Проверяет, что имя не длиннее <see cref="MaxNameLength"/>.
		/// </summary>
		public static void CheckNameLengthLessMax(string name, string paramName)
		{
			if (name != null && name.Length > MaxNameLength)
				throw new ArgumentException(StringUtilities.Format(Strings.NameTooLong, MaxNameLength), paramName);
		}

		/// <summary>
		/// Укорачивает имя до <see cref="MaxNameLength"/>.
		/// </summary>
		public static string CreateNameWithRequireLength(string name)
		{
			Constraints.CheckNotNull(name, "name");
			return name.Length > MaxNameLength ? name.Substring(0, MaxNameLength) : name;
		}

		public static KeyValuePair<TKey, TValue>[] DictionaryToKeyValuePairArray<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
		{
			Constraints.CheckNotNull(dictionary, "dictionary");
			return dictionary.ToArray();
		}

		#region Tag descriptor type library
		/// <summary>
		/// Возвращает тип тега из библиотеки проекта, равный данному; если такого нет, добавляет
		/// данный тип в библиотеку.
		/// </summary>
		public static TagDescriptorType EnsureTagDescriptorTypeExistsInLib(IProjectItem projectItem, TagDescriptorType type)
		{
			return EnsureTagDescriptorTypeExistsInLib(projectItem, type, null, false);
		}

		/// <summary>
		/// Возвращает тип тега из папки <paramref name="folderName"/> библиотеки, равный данному;
		/// если такого нет, добавляет данный тип в эту папку.
		/// </summary>
		/// <param name="projectItem">Элемент проекта, которому нужен тип.</param>
		/// <param name="type">Тип тега.</param>
		/// <param name="folderName">Папка библиотеки (null - корень).</param>
		/// <param name="isReplace">Заменить отличающийся тип папки на данный, а не добавлять новый.</param>
		public static TagDescriptorType EnsureTagDescriptorTypeExistsInLib(this IProjectItem projectItem, TagDescriptorType type,
			string folderName, bool isReplace)
		{
			Constraints.CheckNotNull(type, "type");
			if (type.Owner is TagDescriptorTypeTreeNode)
				return type;

			TagDescriptorTypeTree tree = FindTagDescriptorTypeTree(projectItem);
			if (tree == null)
				throw new ObjectModelException(Strings.TypeOfTagNotFoundInLibrary);

			ObjectTreeNode parent = tree.RootNode;
			if (!string.IsNullOrEmpty(folderName))
			{
				ObjectTreeNode folder = parent.Nodes[folderName];
				if (folder == null)
				{
					folder = new TagDescriptorTypeTreeNode(folderName);
					parent.Nodes.Add(folder);
				}
				parent = folder;
			}

			TagDescriptorTypeTreeNode existing = string.IsNullOrEmpty(folderName)
				? FindEqualType(tree.RootNode, type, true)
				: FindEqualType(parent, type, false);
			if (existing != null)
				return existing.StoredObject;

			if (isReplace)
			{
				foreach (TagDescriptorTypeTreeNode node in parent.Nodes.OfType<TagDescriptorTypeTreeNode>().Where(n => !n.IsFolder).ToArray())
					parent.Nodes.Remove(node);
			}

			string name = ArrayUtilities.CreateUniqueName(parent.Nodes, string.IsNullOrEmpty(folderName) ? Strings.DefaultTagTypeName : folderName);
			parent.Nodes.Add(new TagDescriptorTypeTreeNode(name, type));
			return type;
		}

		private static TagDescriptorTypeTree FindTagDescriptorTypeTree(IProjectItem projectItem)
		{
			TagDescriptorTypeTree tree = projectItem == null ? null : projectItem.GetTreeByTreeId(TagDescriptorTypeTree.TreeId) as TagDescriptorTypeTree;
			if (tree != null || Project.Instance == null)
				return tree;

			foreach (IProjectItem item in Project.Instance.ProjectItems)
			{
				if (item.IsLocal && item.ProjectItemType == ProjectItemType.Library)
				{
					tree = item.GetTreeByTreeId(TagDescriptorTypeTree.TreeId) as TagDescriptorTypeTree;
					if (tree != null)
						return tree;
				}
			}
			return null;
		}

		private static TagDescriptorTypeTreeNode FindEqualType(ObjectTreeNode parent, TagDescriptorType type, bool isRecursive)
		{
			foreach (ObjectTreeNode node in parent.Nodes)
			{
				TagDescriptorTypeTreeNode typeNode = node as TagDescriptorTypeTreeNode;
				if (typeNode == null)
					continue;
				if (typeNode.StoredObject != null && IsEqual(typeNode.StoredObject, type))
					return typeNode;
				if (isRecursive && node.IsFolder)
				{
					TagDescriptorTypeTreeNode found = FindEqualType(node, type, true);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		private static bool IsEqual(TagDescriptorType first, TagDescriptorType second)
		{
			if (first.AttributeDescriptors.Count != second.AttributeDescriptors.Count)
				return false;
			foreach (AttributeDescriptor attribute in second.AttributeDescriptors)
			{
				AttributeDescriptor other = first.AttributeDescriptors[attribute.Name];
				if (other == null || other.ValueType != attribute.ValueType)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Переводит тег объекта, получившего (новый) элемент проекта, на тип тега из библиотеки
		/// этого элемента (добавляет тип туда, если его там нет).
		/// </summary>
		public static void UpdateTagDescriptorTypeAfterProjectItemChanged(TagDescriptor descriptor, IProjectItem projectItem)
		{
			Constraints.CheckNotNull(descriptor, "descriptor");
			TagDescriptorType type = EnsureTagDescriptorTypeExistsInLib(projectItem, descriptor.TagDescriptorType);
			descriptor.TagDescriptorTypeLocator = Binding.ObjectTreeNodeLocator.Create((ObjectTreeNode)type.Owner);
		}
		#endregion Tag descriptor type library

		#region RTDB import and export
		/// <summary>
		/// Выгружает базу данных элемента проекта в файл RTDB рядом с файлом элемента.
		/// </summary>
		public static void ExportRtdb(LocalProjectItem projectItem)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");
			RuntimeDataBasePersistence persistence = new RuntimeDataBasePersistence(GetRtdbFileName(projectItem));
			// Written from a copy: the item saves its store in sections changed since its last save, so
			// the store itself would leave the rest of a new file empty, and it keeps its own changes.
			using (Storage storage = persistence.CreateNew())
			{
				projectItem.DataStore.SaveStructure(storage, true);
			}
			DataStore copy = persistence.LoadDataStore();
			foreach (Table table in copy.Tables)
				table.ImportData(projectItem.DataStore.Tables[table.Name]);
			persistence.SaveAll(copy);
		}

		/// <summary>
		/// Переносит в файл RTDB значения тегов указанных объектов.
		/// </summary>
		public static void ExportRtdb(LocalProjectItem projectItem, IEnumerable<Guid> objectIds)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");
			Constraints.CheckNotNull(objectIds, "objectIds");
			RuntimeDataBasePersistence persistence = new RuntimeDataBasePersistence(GetRtdbFileName(projectItem));
			if (!persistence.Exists)
			{
				ExportRtdb(projectItem);
				return;
			}

			DataStore target = persistence.LoadDataStore();
			target.ImportTagData(projectItem.DataStore, objectIds, true);
			persistence.SaveAll(target);
		}

		/// <summary>
		/// Загружает базу данных элемента проекта из файла RTDB.
		/// </summary>
		public static void ImportRtdb(LocalProjectItem projectItem)
		{
			ImportRtdb(projectItem, null);
		}

		/// <summary>
		/// Загружает из файла RTDB значения тегов указанных объектов (все объекты, если null).
		/// </summary>
		public static void ImportRtdb(LocalProjectItem projectItem, IEnumerable<Guid> objectIds)
		{
			Constraints.CheckNotNull(projectItem, "projectItem");
			RuntimeDataBasePersistence persistence = new RuntimeDataBasePersistence(GetRtdbFileName(projectItem));
			if (!persistence.Exists)
				throw new FileNotFoundException(StringUtilities.Format(Strings.FileNotFound, GetRtdbFileName(projectItem)));

			DataStore source = persistence.LoadDataStore();
			IEnumerable<Guid> ids = objectIds ?? GetObjectIds(projectItem);
			projectItem.DataStore.ImportTagData(source, ids, true);
			projectItem.DataStore.IsDirty = true;
		}

		private static IEnumerable<Guid> GetObjectIds(LocalProjectItem projectItem)
		{
			ObjectTree tree = projectItem.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
			return tree == null ? Enumerable.Empty<Guid>() : tree.NodeMap.Keys.Cast<Guid>();
		}

		private static string GetRtdbFileName(LocalProjectItem projectItem)
		{
			return Path.ChangeExtension(projectItem.GetFullFileName(), RtdbFileExtension);
		}
		#endregion RTDB import and export
	}
}
