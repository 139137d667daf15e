using System;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Text;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.TreeWalking;

namespace Ralvatix.ObjectModel.Trees
{ 
	/// <summary>
	/// Base class for object tree node.
	/// This class supports name, description. Example of the class inheritors:
	/// <list type="bullet">
	/// <item> Root node of object tree</item>
	/// <item> Virtual nodes like 'All alarms tree'</item>
	/// <item> Real nodes like metadata tags</item>
	/// <item> Users</item>
	/// </list>
	/// </summary>
	[Serializable]
	public abstract class ObjectTreeNode : ProjectItemBoundObject, INamed, IDeserializationCallback
	{
		public const string NameProperty = "Name";

		/// <summary>
		/// The backing list that the Nodes collection wraps; edits should go through Nodes so the
		/// owner and tree callbacks run.
		/// </summary>
		private IList<ObjectTreeNode> m_nodeList = new List<ObjectTreeNode>();

		/// <summary>
		/// Object tree this object belongs to.
		/// </summary>
		private ObjectTree m_tree = null;

		/// <summary>
		/// An untyped "NodeList" may be present in serialized data; it is held here until
		/// OnDeserialization appends its items to m_nodeList.
		/// </summary>
		private IList m_nodeListForDeserialization = null;

		private ObjectTreeNodeCollection m_nodes;
		/// <summary>
		/// Not serialized, so a deserialized node always has false here, and Initialize builds its
		/// collection with mixed visibility turned off.
		/// </summary>
		[NonSerialized]
		private bool _supportMixedVisibilityChildren;

		private bool m_isFolder = true;

		#region Deserialization
		[SecurityPermission( SecurityAction.Demand, SerializationFormatter = true )]
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			base.GetObjectData( info, context );
			//Checking the arguments.
			Constraints.CheckNotNull( info, "info" );

			// Only the typed list is written, so data written from here always loads through the
			// "NodeListTyped" branch.
			info.AddValue( "NodeListTyped", NodeList );

			info.AddValue("IsFolder", m_isFolder);
		}

		/// <summary>
		/// The constructor to support serialization.
		/// </summary>
		/// <param name="info"> The serialization info passed from the
		/// serialization mechanism.</param>
		/// <param name="context">The streaming context passed from the serialization mechanism.</param>
		protected ObjectTreeNode( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			//Checking the arguments.
			Constraints.CheckNotNull( info, "info" );

			//Deserializing node list.
			if(SerializationUtilities.IsValueExists("NodeList", info))
			{
				m_nodeListForDeserialization = (IList)info.GetValue( "NodeList", typeof( IList ) );
			}

			if (SerializationUtilities.IsValueExists("NodeListTyped", info))
			{
				// When both entries exist, the items from "NodeList" are appended to this typed
				// list in OnDeserialization.
				m_nodeList = (IList<ObjectTreeNode>)info.GetValue("NodeListTyped", typeof(IList<ObjectTreeNode>));
			}

			// GetBoolean throws if "IsFolder" is absent, so serialized data must carry this value.
			m_isFolder = info.GetBoolean("IsFolder");
		}

		internal protected IList<ObjectTreeNode> NodeList
		{
			get
			{
				return m_nodeList;
			}
		} 
		#endregion

		/// <summary>
		/// Gets a value indicating whether the node is a folder.
		/// </summary>
		[ Browsable( false ) ]
		public bool IsFolder
		{
			get
			{
				return m_isFolder;
			}
		}

		/// <summary>
		/// Gets the unique identifier of the node.
		/// </summary>
		/// <value>The unique identifier.</value>
		[ LDisplayName( "Id" ) ]
		[ LCategory( "Basic" ) ]
		[ LDescription( "ObjectTreeNode_id" ) ]
		[ SortIndex( 2 ) ]
		public abstract Guid Id
		{
			get;
		}

		/// <summary>
		/// Gets or sets the name of the object. Thread safe.
		/// </summary>
		/// <value>The name of the node.</value>
		[ LDisplayName( "Name" ) ]
		[ LCategory( "Basic" ) ]
		[ LDescription( "ObjectTreeNode_name" ) ]
		[ UniqueMember ]
		[ SortIndex( 1 ) ]
		public abstract string Name
		{
			get;
			set;
		}
		
		/// <summary>
		/// called when the name have been changed.
		/// </summary>
		protected virtual void OnNameChanged( string oldName )
		{
			IsDirty = true;
			if( PropertyChangedEventHandlerMap.CanInvoke( NameProperty ) )
			{
				PropertyChangedEventHandlerMap.InvokeHandler( NameProperty, this,
					new NameChangedEventArgs( NameProperty, oldName ) );
			}
		}

		/// <summary>
		/// Occurs when the <see cref="Name"/> property changes.
		/// </summary>
		[ Browsable( false ) ]
		public event PropertyChangedEventHandler NameChanged
		{
			add
			{
				PropertyChangedEventHandlerMap.AddHandler( NameProperty, value );
			}
			remove
			{
				PropertyChangedEventHandlerMap.RemoveHandler( NameProperty, value );
			}
		}

		protected ObjectTreeNode()
			: this( false )
		{
		}

		protected ObjectTreeNode( bool supportMixedVisibilityChildren )
		{
			_supportMixedVisibilityChildren = supportMixedVisibilityChildren;
			Initialize();
		}

		/// <summary>
		/// Gets object tree in which this object contained.
		/// </summary>
		/// <returns></returns>
		[ Browsable( false ) ]
		public ObjectTree Tree
		{
			get
			{
				return m_tree;
			}
		}

		/// <summary>
		/// Called before a child node is inserted or removed.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="action"></param>
		protected internal virtual void OnNodesChanging( ObjectTreeNode node, CollectionChangeAction action )
		{
			ObjectTree tree;
			if((tree = m_tree) != null)
			{
				tree.OnNodesChanging( this, node, action );
			}
		}

		/// <summary>
		/// When the node status changing. 
		/// </summary>
		/// <param name="movedNode"></param>
		/// <param name="downNode">Если дочерний узел перемещен вверх, то это узел наверху, если вниз, - внизу.</param>
		/// <param name="action"></param>
		protected internal virtual void OnNodesChanged( ObjectTreeNode movedNode, ObjectTreeNode downNode, CollectionChangeAction action )
		{
			if (action == CollectionChangeAction.Add)
			{
				// The tree is assigned before registering and before the tree callback, so the
				// tree can index the whole subtree of the moved node.
				movedNode.ChangeTree(Tree);
				RegisterChild(movedNode);
			}
			else if (action == CollectionChangeAction.Remove)
			{
				// When a node is removed it is unregistered and loses its tree, so its Parent and
				// Tree no longer point back here.
				UnregisterChild(movedNode, true);
				movedNode.ChangeTree(null);
			}
			
			IsDirty = true;

			ObjectTree tree;
			if((tree = m_tree) != null)
			{
				tree.OnNodesChanged( this, movedNode, downNode, action );
			}
		}

		/// <summary>
		/// Handles the tree assigning.
		/// </summary>
		protected virtual void OnTreeChanged()
		{
			foreach( ObjectTreeNode child in m_nodeList )
			{
				child.ChangeTree( m_tree );
			}
		}

		protected override void OnCompleteLoading( SerializationType loadingType )
		{
			Initialize();
			base.OnCompleteLoading( loadingType );
		}

		/// <summary>
		/// This object is visible in current tag type.
		/// </summary>
		/// <returns></returns>
		[ Browsable( false ) ]
		public virtual bool Visible
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the parent node.
		/// </summary>
		/// <value>The parent.</value>
		[ Browsable( false ) ]
		public ObjectTreeNode Parent
		{
			get
			{
				// The root is owned by the tree, so it has no parent; any other owner is assumed
				// to be a node.
				return ( Owner is ObjectTree ) ? null : ( ObjectTreeNode )Owner;
			}
		}

		/// <summary>
		/// Gets the first child node.
		/// </summary>
		/// <value>The first child node.</value>
		[ Browsable( false ) ]
		public ObjectTreeNode FirstNode
		{
			get
			{
				return ( m_nodeList.Count > 0 ) ? m_nodeList[ 0 ] : null;
			}
		}

		/// <summary>
		/// Gets the last child node.
		/// </summary>
		/// <value>The last child node.</value>
		[ Browsable( false ) ]
		public ObjectTreeNode LastNode
		{
			get
			{
				return ( m_nodeList.Count > 0 ) ? m_nodeList[ m_nodeList.Count - 1 ] : null;
			}
		}

		/// <summary>
		/// Gets the collection of the child nodes.
		/// </summary>
		/// <value>The nodes.</value>
		[ Browsable( false ) ]
		public ObjectTreeNodeCollection Nodes
		{
			get
			{
				return m_nodes;
			}
		}

		/// <summary>
		/// Gets the full name.
		/// </summary>
		/// <value>The full name.</value>
		[ Browsable( false ) ]
		public string FullName
		{
			get
			{
				// The root's name is left out of the path, so for a child "Pump" under "Zone1"
				// under the root the result is "Zone1.Pump", and the root itself gives an empty
				// string.
				ObjectTreeNode node = this;
				StringBuilder result = new StringBuilder();
				while( node.Parent != null )
				{
					bool separatePartsNeeded = result.Length != 0;
					if( separatePartsNeeded )
					{
						result.Insert( 0, ObjectTree.PathSeparator );
					}
					result.Insert( 0, node.Name );
					node = node.Parent;
				}
				return result.ToString();
			}
		}

		protected bool SupportMixedVisibilityChildren
		{
			get { return _supportMixedVisibilityChildren; }
			set { _supportMixedVisibilityChildren = value; }
		}

		/// <summary>
		/// Gets the child node by name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Returns child node by name.</returns>
		public ObjectTreeNode GetChildNodeByName( string name )
		{
			foreach( ObjectTreeNode node in Nodes )
			{
				// Matching is ordinal and case-sensitive; the first child with the name wins.
				if( node.Name.Equals( name ) )
				{
					return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Определяет, является ли объект указанного сверхобъектом.
		/// </summary>
		/// <param name="node"></param>
		/// <returns>True, если объект - сверхобъект</returns>
		public bool IsSuperNode( ObjectTreeNode node )
		{
			// Only strict ancestors are checked, so a node is not its own super node.
			for( ObjectTreeNode superNode = Parent; superNode != null; superNode = superNode.Parent )
			{
				if( ReferenceEquals( node, superNode ) )
				{
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Converts <paramref name="targetNode"/> (copy, move or link, as <paramref name="action"/> says) into a child
        /// of this node named <paramref name="newName"/> and returns the new child. Nodes that hold no children of
        /// that kind do not support it.
        /// </summary>
        public virtual ObjectTreeNode ConvertNodeAndAddAsChild(ObjectTreeNode targetNode, DragDropEffects action, string newName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines preffered type of path to specified object
        /// from the current object which contains this path property.
        /// </summary>
		public virtual PathType GetPreferredPathType( ObjectTreeNode targetNode )
		{
			if( ObjectTree.CheckIfObjectInGroup( targetNode, this ) )
				return PathType.Relative;
			else
				return PathType.Absolute;
		}

		/// <summary>
		/// To make the forming of the path objec to this ojbect
		/// only if the supported path type is avaible.
		/// </summary>
		public virtual bool IsPathTypeSupported( ObjectTreeNode targetNode, PathType pathType )
		{
			if (targetNode == null)
				throw new ArgumentNullException( "targetNode", Strings.ArgumentNull );

			// A Relative path is possible only within one tree, and only when the two nodes share
			// a non-folder ancestor; any other path type is always supported.
			if (pathType == PathType.Relative)
				if (Tree == null || !ReferenceEquals(Tree, targetNode.Tree))
					return false;

			if (pathType == PathType.Relative && ObjectTree.CheckIfObjectInGroup(targetNode, this))
				return true;

			return pathType != PathType.Relative;
		}

		protected void ChangeIsFolder(bool isFolder)
		{
			m_isFolder = isFolder;
		}

		/// <summary>
		/// Changes the collection.
		/// </summary>
		/// <param name="owner">The owner.</param>
		protected internal void ChangeTree( ObjectTree owner )
		{
			m_tree = owner;
			OnTreeChanged();
		}

		/// <summary>
		/// Creates the child nodes collection.
		/// </summary>
		/// <param name="nodes">The collection of nodes for constructor.</param>
		protected virtual ObjectTreeNodeCollection CreateNodesCollection( IList<ObjectTreeNode> nodes )
		{
			return new ObjectTreeNodeCollection( this, nodes, _supportMixedVisibilityChildren );
		}

		/// <summary>
		/// Unlike FullName, this includes the root's name, so the path above would be
		/// "Root.Zone1.Pump".
		/// </summary>
		internal string GetFullName2()
		{
			StringBuilder result = new StringBuilder();
			ObjectTreeNode node = Parent;
			result.Append( Name );
			for( ; node != null; node = node.Parent )
			{
				result.Insert( 0, ObjectTree.PathSeparator );
				result.Insert( 0, node.Name );
			}
			return result.ToString();
		}

		[ Browsable( false ) ]
		public bool IsVisibleName
		{
			get
			{
				return Parent != null;
			}
		}

		/// <summary>
		/// Creates a copy of the object.
		/// </summary>
		/// <returns>The object copy.</returns>
		public override object Clone()
		{
			ObjectTreeNode result = ( ObjectTreeNode )base.Clone();

			// The copy starts outside any tree and gets new child collections over deep-copied
			// children, so changing it does not affect the original.
			result.m_tree = null;
			result.m_nodeList = ArrayUtilities.DeepClone( m_nodeList );
			result.Initialize();

			return result;
		}

		public virtual void OnDeserialization( object sender )
		{
			if( m_nodeListForDeserialization != null )
			{
				// Items are appended after any already loaded from "NodeListTyped", and the
				// temporary list is then cleared so a second call adds nothing.
				for( int i = 0; i < m_nodeListForDeserialization.Count; i++ )
				{
					m_nodeList.Add( ( ObjectTreeNode )m_nodeListForDeserialization[ i ] );
				}
				m_nodeListForDeserialization = null;
			}
		}

		public override void AcceptVisitor( Visitor visitor )
		{
			visitor.Visit( this, visitor.IsGoChild() ? Nodes.ToArray() : new object[] { Owner } );
		}

		private void Initialize()
		{
			// The collection is rebuilt over the current list and every child is registered again,
			// so this must run again whenever m_nodeList is replaced.
			m_nodes = CreateNodesCollection( m_nodeList );
			foreach( ObjectTreeNode node in m_nodeList )
			{
				RegisterChild( node );
			}
		}
	}

	internal sealed class TagDescriptorTypeTreeNodeCollection : ObjectTreeNodeCollection
	{
		public TagDescriptorTypeTreeNodeCollection( ObjectTreeNode owner, IList<ObjectTreeNode> items, bool mixedVisibilitySupported )
			: base( owner, items, mixedVisibilitySupported )
		{
		}

		protected override void InsertItem( int index, ObjectTreeNode item )
		{
			Constraints.ParameterNotNull(item, "item");
			// A child whose name is already present is silently skipped instead of raising an
			// error, so names stay unique among siblings.
			if (IndexByName(item.Name) == -1)
			{
				base.InsertItem( index, item );
			}
		}
	}
}
