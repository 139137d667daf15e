using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.Trees
{
	/// <summary>
	/// Base class for tree object. 
	/// </summary>
	/// <example>The types of object trees:
	/// <list type="bullet">
	/// <item>Metadata tree</item> 
	/// <item>Type tree</item> 
	/// <item>Current alarm tree</item> 
	/// <item>All alarms</item> 
	/// </list> 
	/// </example>
	[Serializable]
	public abstract class ObjectTree : ProjectItemBoundObject
	{
		private Guid m_Id;

		/// <summary>
		/// Path separator.
		/// </summary>
		public const char PathSeparator = '.';

		/// <summary>
		/// Path up marker.
		/// </summary>
		public const string PathUpMarker = ".";

		/// <summary>
		/// Gets the tree type.
		/// </summary>
		/// <value>The tree type.</value>
		[ Browsable( false ) ]
		public abstract Guid TypeId
		{
			get;
		}

		/// <summary>
		/// The root object of the tree.
		/// </summary>
		private ObjectTreeNode m_rootNode;

		#region Deserialization
		/// <summary>
		/// Populates the serialization info with the data needed to serialize the object.
		/// </summary>
		[SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
			//Checking the arguments.
			Constraints.CheckNotNull( info, "info" );

			//Serializing the local fields.
			info.AddValue( "Id", m_Id );
			info.AddValue( "RootNode", m_rootNode );
		}

		/// <summary>
		/// The constructor to support serialization.
		/// </summary>
		/// <param name="info"> The serialization info passed from the
		/// serialization mechanism.</param>
		/// <param name="context">The streaming context passed from the serialization mechanism.</param>
		protected ObjectTree( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			//Checking the arguments.
			Constraints.CheckNotNull( info, "info" );

			//Deserializing fields
			m_Id = (Guid)info.GetValue( "Id", typeof( Guid ) );
			m_rootNode = (ObjectTreeNode)info.GetValue( "RootNode", typeof( ObjectTreeNode ) );
		} 
		#endregion

        /// <summary>
        /// Tag CRUD.
        /// </summary>
        [Browsable( false )]
        public event CollectionChangeEventHandler NodesChanged;

        /// <summary>
        /// Tag CRUD.
        /// </summary>
        [ Browsable( false ) ]
        public event CollectionChangeEventHandler NodesRecursivelyChanged;

		/// <summary>
		/// Gets the unique identifier.
		/// </summary>
		/// <value>The id.</value>
		[ Browsable( false ) ]
		public Guid Id
		{
			get
			{
				return m_Id;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectTree"/> class.
		/// </summary>
		protected ObjectTree()
			: this( Guid.NewGuid() )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ObjectTree"/> class.
		/// </summary>
		/// <param name="id">The id.</param>
		protected ObjectTree( Guid id )
		{
			m_Id = id;
		}

		/// <summary>
		/// Gets the root node.
		/// </summary>
		/// <value>The root node.</value>
		[ Browsable( false ) ]
		public ObjectTreeNode RootNode
		{
			get
			{
				return m_rootNode;
			}
		}
		/// <summary>
		/// Creates the root node.
		/// </summary>
		/// <returns></returns>
		protected abstract ObjectTreeNode CreateRootNode();

		/// <summary>
		/// Dictionary of all the object in a tree. 
		/// </summary>
		private Dictionary<Guid, ObjectTreeNode> m_nodeMap = new Dictionary<Guid, ObjectTreeNode>();

		/// <summary>
		/// Gets the node map.
		/// </summary>
		/// <value>The node map.</value>
		[ Browsable( false ) ]
		public IDictionary NodeMap
		{
			get
			{
				return m_nodeMap;
			}
		}

		/// <summary>
		/// Gets the node by full path.
		/// </summary>
		/// <param name="fullPath">The full path.</param>
		/// <returns></returns>
		public ObjectTreeNode GetNodeByFullPath( string fullPath )
		{
			// A null path is an error, but an empty path simply finds nothing.
			if( fullPath == null )
			{
				throw new ArgumentNullException( "fullPath", Strings.NameEmpty );
			}

			//Checking for empty string.
			if( fullPath.Length == 0 )
			{
				return null;
			}

			//Getting the path tree.
			ObjectTreeNode currentNode = RootNode;
			// A path such as "Alarms.Zone1.Pump" is split into three names and resolved one level
			// at a time from the root; any missing name ends the walk with null.
			string[] names = fullPath.Split( PathSeparator );
			for( int i = 0; i < names.Length; i++ )
			{
				currentNode = currentNode.GetChildNodeByName( names[ i ] );
				if( currentNode == null )
				{
					return null;
				}
			}

			//If current node is root, return null: path is wrong.
			return object.ReferenceEquals( currentNode, RootNode ) ? null : currentNode;
		}

		/// <summary>
		/// Checks whether the parent chains of the two nodes share a node that is not a folder.
		/// </summary>
		public static bool CheckIfObjectInGroup(ObjectTreeNode first, ObjectTreeNode second)
		{
			// The same node counts as its own group, even when it is a folder.
			if (object.ReferenceEquals(first, second))
				return true;

			// The two nested scans cover the same pairs of nodes, so the second one finds a match
			// only if the first did; the result is true when both chains pass through a common
			// node that is not a folder.
			bool isInGroup = false;

			for (ObjectTreeNode i = first; i != null; i = i.Parent)
			{
				for (ObjectTreeNode j = second; j != null; j = j.Parent)
				{
					if (object.ReferenceEquals(i, j) && !i.IsFolder)
					{
						isInGroup = true;
						break;
					}
				}
		
				if (isInGroup)
					break;
			}

			for (ObjectTreeNode j = second; j != null; j = j.Parent)
			{
				for (ObjectTreeNode i = first; i != null; i = i.Parent)
				{
					if (object.ReferenceEquals(j, i) && !i.IsFolder)
					{
						isInGroup = true;
						break;
					}
				}
			
				if (isInGroup)
					break;
			}

			return isInGroup;
		}

		/// <summary>
		/// Performs an explicit conversion from <see cref="Ralvatix.ObjectModel.Trees.ObjectTree"/> to <see cref="Ralvatix.ObjectModel.Trees.ObjectTreeNode"/>.
		/// </summary>
		/// <param name="tree">The tree.</param>
		/// <returns>The result of the conversion.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="tree"/> is null.</exception>
		public static explicit operator ObjectTreeNode( ObjectTree tree )
		{
			if( tree == null )
			{
				throw new ArgumentNullException( "tree", Strings.ArgumentNull );
			}
			return tree.RootNode;
		}

		/// <summary>
		/// Performs an implicit conversion from <see cref="Ralvatix.ObjectModel.Trees.ObjectTreeNode"/> to <see cref="Ralvatix.ObjectModel.Trees.ObjectTree"/>.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>The result of the conversion.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="node"/> is null.</exception>
		public static implicit operator ObjectTree( ObjectTreeNode node )
		{
			if( node == null )
			{
				throw new ArgumentNullException( "node", Strings.ArgumentNull );
			}
			return node.Tree;
		}

		/// <summary>
		/// Processes the post create tasks.
		/// </summary>
		protected virtual void AfterCreate()
		{
			// The root must be registered as a child before ChangeTree, so its Owner is this tree
			// and its Parent reads as null.
			m_rootNode = CreateRootNode();
			Initialize();

			m_rootNode.ChangeTree( this );
			// Rebuilds the identifier index for the whole new root subtree, overwriting entries
			// without a duplicate check.
			AddToNodeMapRecursive( m_rootNode );
		}

		/// <summary>
		/// Sets the object root.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="node"/> is null.</exception>
		protected void SetRootNode( ObjectTreeNode node )
		{
			if( node == null )
			{
				throw new ArgumentNullException( "node", Strings.ArgumentNull );
			}

			// The old root is detached and unowned before the replacement is taken, and its
			// entries are cleared from the node map.
			if( m_rootNode != null )
			{
				UnregisterChild( m_rootNode, true );
				m_rootNode.ChangeTree( null );
				m_nodeMap.Clear();
			}

			m_rootNode = node;
			Initialize();

			m_rootNode.ChangeTree( this );
			AddToNodeMapRecursive( m_rootNode );
		}

		public virtual void MoveNode( ObjectTreeNode node, ObjectTreeNode newParent, int position)
		{
			if (node == null)
			{
				throw new ArgumentNullException( "node", Strings.ArgumentNull );
			}

			if (newParent == null)
			{
				throw new ArgumentNullException( "newParent", Strings.ArgumentNull );
			}

			if (node.IsReadOnly)
			{
				throw new InvalidOperationException( Strings.NotSupported_ReadOnly );
			}
			if (newParent.IsReadOnly)
			{
				throw new InvalidOperationException( Strings.NotSupported_ReadOnly );
			}

			// Removal fires a Remove notification that drops the node and its subtree from the
			// node map; the Insert then re-adds them, so a moved node keeps its identifier and
			// passes the duplicate check.
			node.Parent.Nodes.Remove( node );
			// The position is an index into the new parent's list as it stands after the removal.
			newParent.Nodes.Insert( position, node );
		}

		/// <summary>
		/// Gets a copy of the object with the same fields.
		/// </summary>
		/// <returns>The copy of the object.</returns>
		public override object Clone()
		{
			// The clone gets a deep copy of the root and no event subscribers, so handlers on the
			// original never hear about changes to the copy.
			ObjectTree result = (ObjectTree)base.Clone();
			result.m_rootNode = (ObjectTreeNode)m_rootNode.Clone();
			result.m_nodeMap = new Dictionary<Guid, ObjectTreeNode>();

			result.NodesChanged = null;
			result.NodesRecursivelyChanged = null;

			result.Initialize();
			// The clone's node map is filled here, since the copied root arrives without a tree.
			result.AddToNodeMapRecursive( result.m_rootNode );

			return result;
		}

		/// <summary>
		/// Accepts the visitor to the object structure implementing the <see cref="TreeWalking.IVisitable.AcceptVisitor"/> method.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		public override void AcceptVisitor( Visitor visitor )
		{
			// When walking down, only the root is visited; when walking up, the walk goes to the
			// owner.
			visitor.Visit( this, visitor.IsGoChild() ? new object[] { RootNode } : new object[] { Owner } );
		}

		/// <summary>
		/// Called before a node is inserted to or removed from the collection.
		/// </summary>
		/// <param name="parent">The node which collection is going to be changed.</param>
		/// <param name="node">The node that is going to be inserted or removed.</param>
		/// <param name="action">The action of the collection changing.</param>
		protected internal virtual void OnNodesChanging( ObjectTreeNode parent, ObjectTreeNode node, CollectionChangeAction action )
		{
			// A node whose identifier is already indexed anywhere in the tree is rejected before
			// the collection changes, not only within the same parent.
			if( action == CollectionChangeAction.Add && m_nodeMap.ContainsKey( node.Id ) )
			{
				throw new ArgumentReusingException("node", Strings.TaggedObject_already_exists);
			}
		}

		/// <summary>
		/// Called after a node is inserted to or removed from the collection.
		/// </summary>
		/// <param name="parent">The node which collection has been changed.</param>
		/// <param name="movedNode">The node that has been moved in the collection.</param>
		/// <param name="downNode">The node which was under inserting or removing node.</param>
		/// <param name="action">The action of collection changing.</param>
		protected internal virtual void OnNodesChanged( ObjectTreeNode parent, ObjectTreeNode movedNode, ObjectTreeNode downNode, CollectionChangeAction action )
		{
			if (action == CollectionChangeAction.Add)
			{
				// The map is updated before NodesChanged fires, so handlers already see the new
				// node or the removal in NodeMap.
				AddNodeToMapAndNotify(movedNode);
			}
			else if (action == CollectionChangeAction.Remove)
			{
				RemoveNodeFromMapAndNotify(movedNode);
			}

			if (NodesChanged != null)
			{
				NodesChanged(this, new CollectionRefreshEventArgs(action, movedNode, downNode));
			}
		}

		protected internal virtual void OnNodesRecursivelyChanged( ObjectTreeNode node, CollectionChangeAction action )
		{
			if( NodesRecursivelyChanged != null )
			{
				NodesRecursivelyChanged( this, new CollectionChangeEventArgs( action, node ) );
			}
		}

		protected override void OnCompleteLoading( SerializationType loadingType )
		{
			// The root is registered again after loading, then gets its tree back and has its
			// subtree indexed, since the node map and tree links are not serialized.
			Initialize();

			base.OnCompleteLoading( loadingType );

			m_rootNode.ChangeTree( this );
			AddToNodeMapRecursive( m_rootNode );
		}

		private void AddNodeToMapAndNotify(ObjectTreeNode node)
		{
			// The same check runs again for every descendant, so an identifier repeated inside the
			// added subtree throws partway, leaving the nodes handled so far in the map.
			if( m_nodeMap.ContainsKey( node.Id ) )
			{
				throw new ArgumentReusingException("node", Strings.TaggedObject_already_exists);
			}

			m_nodeMap[ node.Id ] = node;
			// Listeners hear about a parent before its children when nodes are added.
			OnNodesRecursivelyChanged( node, CollectionChangeAction.Add );

			foreach( ObjectTreeNode child in node.Nodes )
			{
				AddNodeToMapAndNotify( child );
			}
		}

		private void RemoveNodeFromMapAndNotify( ObjectTreeNode node )
		{
			// When nodes are removed, the notification is raised while the node is still in the
			// map, and a parent is handled before its children.
			OnNodesRecursivelyChanged( node, CollectionChangeAction.Remove );
			m_nodeMap.Remove( node.Id );

			foreach( ObjectTreeNode child in node.Nodes )
			{
				RemoveNodeFromMapAndNotify( child );
			}
		}

		/// <summary>
		/// Unlike AddNodeToMapAndNotify, this raises no events and overwrites duplicates silently;
		/// it is used only for bulk rebuilds.
		/// </summary>
		private void AddToNodeMapRecursive( ObjectTreeNode node )
		{
			m_nodeMap[ node.Id ] = node;
			foreach( ObjectTreeNode child in node.Nodes )
			{
				AddToNodeMapRecursive( child );
			}
		}

		private void Initialize()
		{
			RegisterChild( m_rootNode );
		}
	}
}
