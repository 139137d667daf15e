// Missing from the first commit: the collections of reactions and animations of a dynamic primitive.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Ralvatix.GraphicEngine.Algorithms.Reactions;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Adding to this collection sets no owner; DynamicPrimitive.OnDeserialization sets each
	/// transformation's Client itself.
	/// </summary>
	[Serializable]
	public class TransformationCollection : Collection<Transformation>
	{
	}
}

namespace Ralvatix.GraphicEngine.Algorithms.Reactions
{
	/// <summary>
	/// Holds reactions.
	/// </summary>
	public interface IReactionContainer
	{
		ReactionCollection Reactions { get; }

		Ralvatix.GraphicEngine.Algorithms.Reactions.EventCollection EventTypes { get; }
	}

	/// <summary>
	/// Reactions of one container; adding sets the reaction's container.
	/// </summary>
	[Serializable]
	public class ReactionCollection : Collection<Reaction>
	{
		/// <summary>
		/// The owner is not serialized, so a deserialized collection has a null owner until
		/// SetOwner is called, as DynamicPrimitive.OnDeserialization does.
		/// </summary>
		[NonSerialized]
		private IReactionContainer m_owner;

		[field: NonSerialized]
		public event CollectionChangeEventHandler Changed;

		public ReactionCollection(IReactionContainer owner)
		{
			m_owner = owner;
		}

		internal void SetOwner(IReactionContainer owner)
		{
			// Reassigns the owner and points every reaction already held at it.
			m_owner = owner;
			foreach (Reaction reaction in this)
			{
				reaction.ReactionContainer = owner;
			}
		}

		protected override void InsertItem(int index, Reaction item)
		{
			// The container is set before the item joins the list, so Changed handlers see it
			// already set.
			item.ReactionContainer = m_owner;
			base.InsertItem(index, item);
			OnChanged(CollectionChangeAction.Add, item);
		}

		protected override void RemoveItem(int index)
		{
			// The item is read before removal so the Remove event can carry it.
			Reaction item = this[index];
			base.RemoveItem(index);
			OnChanged(CollectionChangeAction.Remove, item);
		}

		private void OnChanged(CollectionChangeAction action, Reaction item)
		{
			if (Changed != null)
			{
				Changed(this, new CollectionChangeEventArgs(action, item));
			}
		}
	}
}
