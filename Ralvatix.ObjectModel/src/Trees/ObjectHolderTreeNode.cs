using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Trees
{
	/// <summary>
	/// Given a <c>TreeNode</c> that represent an object in the Ralvatix heriaricy, 
	/// the <c>ObjectHolderTreeNode</c> holds the object's id and name.
	/// </summary>
	[Serializable()]
	public class ObjectHolderTreeNode : ObjectTreeNode
	{
		/// <summary>
		/// For the serialization framework, the constructor should be private 
		/// but because of inheritance it needs to be protected. Eacn class 
		/// that inherits from this class must also have a constructor that
		/// accepts a <c>SerializationInfo</c> (which can just call this 
		/// constructor).
		/// </summary>
		protected	ObjectHolderTreeNode(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");

			// The keys "Id" and NameProperty must match those written in GetObjectData.
			this.m_id            = (Guid)  info.GetValue("Id", typeof(Guid));
			this.m_name          =         info.GetString(   ObjectHolderTreeNode.NameProperty);
		}


		/// <summary>
		/// Gets the id of the node.
		/// </summary>
		[LCategory("Basic")]
		[LDisplayName("Id")]
		[LDescription("ObjectTreeNode_id")]
		public override Guid Id
		{
			get
			{
				return this.m_id;
			}
		}


		/// <summary>
		/// Gets or sets the name of the node.
		/// </summary>
		[LCategory("Basic")]
		[LDisplayName("Name")]
		[LDescription("ObjectTreeNode_name")]
		public override string Name
		{
			get
			{
				return this.m_name;
			}
			set
			{
				Constraints.CheckNotIsReadOnly(this.IsReadOnly);
				Constraints.CheckOPCPathPart(value, ObjectHolderTreeNode.NameProperty);

				// Returning here before the sibling check matters: the parent's Nodes include this
				// node, so its own unchanged name would otherwise count as a duplicate.
				if(this.m_name.Equals(value))
				{
					return;
				}

				Constraints.CheckNameNotExist(value, (this.Parent != null ? this.Parent.Nodes : null), ObjectHolderTreeNode.NameProperty);
				
				// Kept so OnNameChanged receives the previous name after m_name is overwritten.
				string oldName = this.m_name;

				// The undo record is given the current name, captured before the assignment below.
				// A null transaction still lets the rename happen, just without an undo step.
				using(Transaction transaction = PropertyCommand<string>.CreateTransaction(this.UndoPolicy, StringUtilities.Format(Strings.ObjectTreeNode_name_changed, value), this, ObjectHolderTreeNode.NameProperty, this.m_name))
				{
					this.m_name = value;
					this.OnNameChanged(oldName);
				
					if(transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}


		/// <summary>
		/// Adds the id and the name of the node to the serialization data.
		/// </summary>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter=true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			Constraints.CheckNotNull(info, "info");

			info.AddValue("Id",                              this.m_id);
			info.AddValue(ObjectHolderTreeNode.NameProperty, this.m_name);
		}


		protected ObjectHolderTreeNode(string name) : this(name, false)
		{
		}


		protected ObjectHolderTreeNode(string name, bool supportMixedVisibilityChildren) : base(supportMixedVisibilityChildren)
		{
			// The name is checked for a valid path part only; siblings are not checked here.
			Constraints.CheckOPCPathPart(name, "name");

			this.m_id   = Guid.NewGuid();
			this.m_name = name;
		}


		#region ICloneable Members

		/// <summary>
		/// Makes a deep copy of hierarchy below this node (including all 
		/// descendant nodes).
		/// <remarks>
		/// Calls <c>ObjectTreeNode.Clone()</c> and then creates a new 
		/// <c>Guid</c> for the cloned node.
		/// </remarks>
		/// </summary>
		/// <returns>The object that is the clone.</returns>
		public override object Clone()
		{
			ObjectHolderTreeNode clone = (ObjectHolderTreeNode) base.Clone();

			// Only the id is renewed, so the clone keeps the original's name and never shares its
			// id.
			clone.m_id = Guid.NewGuid();

			return(clone);
		}
		#endregion


		/// <summary>
		/// Sets the id of the node.
		/// </summary>
		public void SetId(Guid id)
		{
			// Guid.Empty is rejected, so an id is never the empty Guid.
			Constraints.CheckNotNullOrEmptyGuid(id, "id");
			this.m_id = id;
		}


		private          Guid   m_id;
		private          string m_name;
	}
}
