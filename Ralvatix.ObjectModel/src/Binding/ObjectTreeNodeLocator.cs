/*
 * Locates an ObjectTreeNode in one of two ways: absolutely, by the ids of its project item, tree
 * and node, or relatively, by a dot-separated path worked out against a context node. Most Create
 * overloads construct an instance and then call Initialize, which builds the relative path from
 * the target and the context. The string overload instead stores a ready path directly.
 * FindAbsolute walks from project item to tree to node map by id, while FindRelative rebuilds a
 * full name from the context node and looks it up in the same tree. Both serialization formats
 * write and read the four fields in one fixed order, and Equals and GetHashCode use only the
 * fields of the current path type.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using System.Diagnostics;
using System.Globalization;

namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Указатель на элемент дерева.
	/// </summary>
	[Serializable]
	[ValidLocatorContext(typeof(ObjectTreeNode))]
	public class ObjectTreeNodeLocator: Locator, IObjectTreeNodeLocator
	{
		/// <summary>
		/// Id of the project item that holds the tree; Guid.Empty makes FindAbsolute take the
		/// project item from the context instead of from the project.
		/// </summary>
		private Guid m_projectItemId;

		/// <summary>
		/// Id of the tree inside the project item, passed to GetTreeById.
		/// </summary>
		private Guid m_treeId;

		/// <summary>
		/// Id of the node, used as the key into the tree's NodeMap.
		/// </summary>
		private Guid m_treeNodeId;

		/// <summary>
		/// Path relative to the context node's full name; an empty path means the context node
		/// itself, and it stays null for absolute locators built by the constructors.
		/// </summary>
		private string m_relativePath;

		#region Конструкторы

		/// <summary>
		/// Конструктор с заполнением необходимых данных
		/// </summary>
		protected ObjectTreeNodeLocator(ObjectTreeNode nodeToLocate, PathType pathType): base(pathType)
		{
			// Only absolute locators record ids here; for a relative path type nothing is stored
			// or checked, and Initialize fills in the path afterwards.
			if(pathType == PathType.Absolute)
			{
                if (nodeToLocate == null)
                    throw new ArgumentNullException("nodeToLocate",
                        Strings.ArgumentNull);

                // A node lacking an owner, tree or project item has no complete id triple, so it
                // is rejected instead of being stored with missing ids.
                if (nodeToLocate.Owner == null
                    || nodeToLocate.Tree == null
                    || nodeToLocate.ProjectItem == null)
                    throw new ArgumentException(Ralvatix.ObjectModel.Resources.Strings.Node_not_in_tree,
                        "nodeToLocate");
 
                m_projectItemId = nodeToLocate.ProjectItem.Id;
                m_treeId = nodeToLocate.Tree.Id;
                m_treeNodeId = nodeToLocate.Id;
			}
		}

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="treeNodeId">Id элемента дерева</param>
        protected ObjectTreeNodeLocator(Guid treeNodeId, Guid treeId, Guid projectItemId): base(PathType.Absolute)
        {
            // No checks are made, so any ids are accepted, including Guid.Empty for the project
            // item; they are resolved only later, in FindAbsolute.
            m_projectItemId = projectItemId;
            m_treeId = treeId;
            m_treeNodeId = treeNodeId;
        }

		/// <summary>
		/// Конструктор с одним параметром, относительный путь
		/// </summary>
		protected ObjectTreeNodeLocator(string path): base(PathType.Relative)
		{
			// The path is stored as given; Create(string) validates it with
			// PathUtilities.CheckPath first.
			m_relativePath = path;
		}

		/// <summary>
		/// Конструктор для десериализации
		/// </summary>
        /// <param name="info">Сведения о сериализации</param>
        /// <param name="context">Контекст сериализации</param>
        protected ObjectTreeNodeLocator(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
			if (info == null)
				throw new ArgumentNullException("info", Strings.ArgumentNull);

			// Reads back the values under the same keys that GetObjectData writes; RelativePath
			// may come back null for an absolute locator.
			m_projectItemId = (Guid)info.GetValue("ProjectItemId", typeof(Guid));
			m_treeId = (Guid)info.GetValue("TreeId", typeof(Guid));
            m_treeNodeId = (Guid)info.GetValue("TreeNodeId", typeof(Guid));
			m_relativePath = info.GetString("RelativePath");
		}

        /// <summary>
        /// Читает (десериализует) экземпляр
        /// </summary>
        /// <param name="deserializer">Сериализатор из которого происходит чтение</param>
        /// <returns>Восстановленный объект</returns>
        public static object Load(ICustomDeserializer deserializer)
        {
            // Entry point for the custom binary format: the protected constructor reads the base
            // data and then this type's versioned block.
            ObjectTreeNodeLocator locator =
                new ObjectTreeNodeLocator(deserializer);

            return locator;
        }

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="deserializer">Сериализатор из которого происходит чтение</param>
        protected ObjectTreeNodeLocator(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");

            // Serialize writes version 1, and any other value throws NotImplementedException, so
            // adding a field needs a new version branch here and a matching write.
            int ver = deserializer.ReadInt32();
            if (ver == 1)
            {
                // serialization of IObjectTreeNodeLocator
                m_projectItemId = CustomSerializerHelper.ReadGuid(deserializer);
                m_treeId = CustomSerializerHelper.ReadGuid(deserializer);
                m_treeNodeId = CustomSerializerHelper.ReadGuid(deserializer);
                m_relativePath = deserializer.ReadString();
            }
            else
                throw new NotImplementedException(string.Format(CultureInfo.CurrentUICulture,
                    Strings.UnknownSerializeVersion, ver));

        }
        #endregion

        #region Misc
        /// <summary>
        /// Сериализуются необходимые данные
        /// </summary>
        /// <param name="info">Информация для сериализации</param>
        /// <param name="context">Контекст сериализации</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info,
			StreamingContext context)
		{

			if (info == null)
				throw new ArgumentNullException("info", Strings.ArgumentNull);

			// Base data is added before this type's keys; the deserializing constructor likewise
			// runs the base constructor first.
			base.GetObjectData(info, context);

			info.AddValue("ProjectItemId", m_projectItemId);
			info.AddValue("TreeId", m_treeId);
			info.AddValue("TreeNodeId", m_treeNodeId);
			info.AddValue("RelativePath", m_relativePath);
		}

        /// <summary>
        /// Сериализуем объект в бинарном Ralvatix формате
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");
            // Base data comes before the version marker, matching the deserializing constructor,
            // which reads the version only after the base constructor.
            base.Serialize(serializer);

            // Version marker checked on reading; only 1 is understood.
            serializer.Write(1);

            // serialization of IObjectTreeNodeLocator
            CustomSerializerHelper.WriteGuid(serializer, m_projectItemId);
            CustomSerializerHelper.WriteGuid(serializer, m_treeId);
            CustomSerializerHelper.WriteGuid(serializer, m_treeNodeId);
            serializer.Write(m_relativePath);
        }

        #endregion
		#region Properties

		/// <summary>
		/// The three ids are meaningful only for absolute locators; the relative constructors leave
		/// them as Guid.Empty.
		/// </summary>
		public Guid ProjectItemId
		{
			get { return m_projectItemId; }
		}

		public Guid TreeId
		{
			get { return m_treeId; }
		}

		public Guid TreeNodeId
		{
			get { return m_treeNodeId; }
		}

		#endregion 

        #region ICustomSerializable Members

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Overrides of Locator

		public override Type ValidContextType
		{
			get { return ValidContextTypeForThisType; }
		}

		#endregion

		#region Overrides of Locator

		/// <summary>
		/// Static so that helpers such as GetPreferredPathType can adjust a context to
		/// ObjectTreeNode before any instance exists.
		/// </summary>
		public static Type ValidContextTypeForThisType
		{
			get { return typeof (ObjectTreeNode); }
		}

		#endregion

		#region Static methods

		/// <summary>
		/// Locator of a node by its absolute ids, usable without a context.
		/// </summary>
		public static ObjectTreeNodeLocator Create(ObjectTreeNode nodeToLocate)
		{
			// Absolute creation with no context; it throws if the node is null or not fully placed
			// in a tree.
			return Create(nodeToLocate, null, PathType.Absolute);
		}

		public static ObjectTreeNodeLocator Create(ObjectTreeNode nodeToLocate, object context, PathType pathType)
		{
			// The constructor takes the ids for the absolute case and Initialize then computes the
			// path for the relative case, so a locator needs both steps.
			ObjectTreeNodeLocator locator = new ObjectTreeNodeLocator(nodeToLocate, pathType);

			locator.Initialize(nodeToLocate, context, pathType);

			return locator;
		}


        /// <summary>
        /// Создает локатор на основе идентификаторов.
        /// </summary>
        /// <param name="treeNodeId">Id искомого элемента дерева</param>
        /// <param name="treeId">Id дерева, в котором нужно искать элемент</param>
        /// <param name="projectItemId">Id проекта</param>
        public static ObjectTreeNodeLocator Create(Guid treeNodeId, Guid treeId, Guid projectItemId)
        {
            ObjectTreeNodeLocator locator = new ObjectTreeNodeLocator(treeNodeId, treeId, projectItemId);

            // Initialize runs with no entity and no context; for the absolute path type this class
            // adds nothing beyond the base initialization.
            locator.Initialize(null, null, PathType.Absolute);

            return locator;
        }

		public static ObjectTreeNodeLocator Create(string path)
		{
			// An invalid path throws ArgumentException; Initialize is skipped because the path is
			// already known.
			if (!PathUtilities.CheckPath(path))
				throw new ArgumentException("path");

			ObjectTreeNodeLocator locator = new ObjectTreeNodeLocator(path);

			return locator;
		}

		public static PathType GetPreferredPathType(ObjectTreeNode targetNode, object context)
		{
			// AdjustContext converts the context into an ObjectTreeNode where it can; with no
			// usable context only an absolute path can be resolved, so Absolute is preferred.
			ObjectTreeNode validContext = (ObjectTreeNode)AdjustContext(ValidContextTypeForThisType, context);

			if (validContext == null)
				return PathType.Absolute;

			return validContext.GetPreferredPathType(targetNode);
		}

		public static bool IsPathTypeSupported(ObjectTreeNode targetNode, object context, PathType pathType)
		{
			if (targetNode == null)
				return false;
			
			ObjectTreeNode validContext = (ObjectTreeNode)AdjustContext(ValidContextTypeForThisType, context);

			// Without a usable context, Absolute is the only supported type.
			if (validContext == null)
				return pathType == PathType.Absolute;

			return validContext.IsPathTypeSupported(targetNode, pathType);
		}
		#endregion 

		/// <summary>
		/// Returns itself, while PresentationLocator returns its inner node locator, so
		/// IObjectTreeNodeLocator callers always reach a node locator.
		/// </summary>
		public ObjectTreeNodeLocator BaseLocator
		{
			get { return this; }
		}

		#region Implementation of IObjectLocator

		public override Type GetObjectType(object context)
		{
			return typeof (ObjectTreeNode);
		}

        /// <summary>
        /// Устанавливает <see cref="ProjectItemId"/>в случае, если PathType равен Absolute.
        /// В противном случае ничего не делает. (Для данного типа индекса)
        /// </summary>
        /// <param name="id">Новый id проекта</param>
        /// <returns>Указатель с новым <see cref="ProjectItemId"/></returns>
		public IObjectTreeNodeLocator SetProjectItemId(Guid id)
		{
            // Relative locators carry no project item id and are returned unchanged; for absolute
            // ones the new id is set on the result of Clone and not on this instance.
            if (PathType != PathType.Absolute)
                return this;

			ObjectTreeNodeLocator locator = (ObjectTreeNodeLocator)Clone();
			locator.m_projectItemId = id;
			return locator;
		}

		public override bool Equals(object obj)
		{
            if (obj == null)
                return false;
            
            if (!base.Equals(obj))
				return false;

			// The cast relies on base.Equals having already rejected objects of other types; after
			// it, only the fields for the current path type are compared.
			ObjectTreeNodeLocator locator = (ObjectTreeNodeLocator)obj;

			switch (PathType)
			{
				case PathType.Relative:
					return m_relativePath.Equals(locator.m_relativePath);
				case PathType.Absolute:
					return m_projectItemId == locator.m_projectItemId
						&& m_treeId == locator.m_treeId
						&& m_treeNodeId == locator.m_treeNodeId;
				default:
					// Этого никогда не должно быть
					return false;
			}
		}

		public override int GetHashCode()
		{
			int hashCode = base.GetHashCode();

			// The hash mixes in exactly the fields Equals compares for each path type, so equal
			// locators hash alike.
			if (PathType == PathType.Relative)
				return hashCode ^ m_relativePath.GetHashCode();
			if (PathType == PathType.Absolute)
				return hashCode 
                    ^ m_projectItemId.GetHashCode() 
                    ^ m_treeId.GetHashCode() 
                    ^ m_treeNodeId.GetHashCode();

			return 0;
		}
		#endregion

		#region Overrides of Locator

		protected override void Initialize(object entityToLocate, object context, PathType pathType)
		{
			base.Initialize(entityToLocate, context, pathType);

			// Only relative locators need work here, since absolute ids were already taken in the
			// constructor.
			if (pathType == PathType.Relative)
			{
				// относительный путь вырабатывается на основе context

                // Если контекст не определен
                if (context == null)
                {
                    // Without a context the path is left empty, which FindRelative resolves to the
                    // context node itself.
                    m_relativePath = string.Empty;

                    return;
                }

				// A context that is not a node is converted with AdjustContext; a result that is
				// null or not fully placed in a tree is rejected.
				ObjectTreeNode curContext = context as ObjectTreeNode;
				if (curContext == null)
					curContext = (ObjectTreeNode)AdjustContext(context);

				if (curContext == null
                    || curContext.Owner == null
                    || curContext.Tree == null
                    || curContext.ProjectItem == null)
					throw new ArgumentException(Ralvatix.ObjectModel.Resources.Strings.Node_not_in_tree,
                        "context");

				ObjectTreeNode curTurget = (ObjectTreeNode)entityToLocate;

				// Relative paths work only within one tree; for different trees an error is traced
				// and the path is left empty instead of throwing, so such a locator later resolves
				// to its context node.
				if (curTurget.Tree.Id != curContext.Tree.Id)
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, new ArgumentException(
						Ralvatix.ObjectModel.Resources.Strings.BindingRelative_tree_id_not_equals, "context"));
					m_relativePath = string.Empty;
					return;
				}

				// Builds the path from the context's full name to the target's, using '.' for both
				// the separator and the string argument; FindRelative passes the same arguments to
				// RestoreFromRelative to reverse it.
				m_relativePath = PathUtilities.MakeRelative(curContext.FullName, curTurget.FullName, '.', ".");
			}
		}

		protected override object FindAbsolute(object context)
		{
			IProjectItem item = null;

			// An empty project item id means the item comes from the context: the node's own
			// project item, or the context cast to IProjectItem, which throws for other non-null
			// types and yields null for a null context.
			if (m_projectItemId == Guid.Empty)
			{
				ObjectTreeNode node = context as ObjectTreeNode;

				if (node != null)
					item = node.ProjectItem;
				else
					item = (IProjectItem)context;
			}
			else
			{
                // Otherwise the item is found by id in Project.Instance; with no project instance
                // the result is null.
                Project project = Project.Instance;
                if (project != null)
				    item = project.ProjectItems[m_projectItemId];
			}
			if (item == null)
				return null;

			// Each missing step yields null, and the last lookup is by node id in the tree's
			// NodeMap.
			ObjectTree tree = item.GetTreeById(m_treeId);
			
			if (tree == null)
				return null;
			
			return tree.NodeMap[m_treeNodeId];
		}

		protected override object FindRelative(object context)
		{
			// A context that is not a node throws on this cast; an empty path resolves to the
			// context node itself.
			ObjectTreeNode contextNode = (ObjectTreeNode) context;

			if (contextNode == null)
				return null;

			if (m_relativePath.Length == 0)
				return contextNode;

			if (contextNode.Tree != null)
			{
				// The stored path is turned back into a full name, starting from the context
				// node's full name, and then looked up in the context's tree.
				string pathToFind = PathUtilities.RestoreFromRelative(contextNode.FullName,
					m_relativePath, '.', ".");

                ObjectTreeNode node = contextNode.Tree.GetNodeByFullPath(pathToFind);   
	
				return node;
			}
			else
				return null;
		}


	    /// <summary>
	    /// Конвертация относительного указателя в абсолютный
	    /// заранее подразумевается что указатель является относительным
	    /// </summary>
	    /// <param name="locatedEntity">Объект найденный указателем</param>
	    protected override Locator ConvertToAbsoluteImpl(object locatedEntity, object context)
	    {
		    // Builds a new absolute locator from the node that was found, so its ids reflect where
		    // the node sits now.
		    return Create((ObjectTreeNode)locatedEntity, context, PathType.Absolute);
	    }

	    /// <summary>
	    /// Конвертация абсолютного указателя в относительный
	    /// заранее подразумевается что указатель является абсолютным
	    /// </summary>
	    /// <param name="locatedEntity">Объект найденный указателем</param>
	    protected override Locator ConvertToRelativeImpl(object locatedEntity, object context)
	    {
		    // Builds a new relative locator from the found node, with the path computed against
		    // the given context.
		    return Create((ObjectTreeNode)locatedEntity, context, PathType.Relative);
	    }

        /// <summary>
        /// Получить путь в виде строки по объекту
        /// </summary>
        /// <param name="locatedEntity">
        /// Объект из которого получается строковое представление пути
        /// </param>
        /// <param name="context">
        /// Контекст указателя, если указатель является относительным 
        /// </param>
        public override string GetHintPathFromItem(object locatedEntity, object context)
        {
            // A null entity yields an empty hint; otherwise the hint is the project item name and
            // the node's full name joined by '.', so item "Main" and node "A.B" give "Main.A.B".
            if (locatedEntity == null)
                return string.Empty;

            ObjectTreeNode node = (ObjectTreeNode)locatedEntity;

            return node.ProjectItem.Name
                + '.'
                + node.FullName;
        }


	    #endregion
	}

}
