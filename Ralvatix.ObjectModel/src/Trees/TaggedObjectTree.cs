using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;
namespace Ralvatix.ObjectModel.Trees
{
	/// <summary>
	/// Abstract tree whose nodes each carry a tagged stored object. Event fields are not
	/// serialized, so a deserialized tree starts with no subscribers.
	/// </summary>
	[Serializable]
	[ValidChild(typeof (TaggedObject))]
	public abstract class TaggedObjectTree : ObjectTree
	{
		#region Events

		/// <summary>
		/// Представляет метод, обрабатывающий события перезагрузки состояния одной из нод иерархии объектов.
		/// </summary>
		[field: NonSerialized]
		[Browsable(false)]
		public event EventHandler<TaggedObjectEventArgs> TaggedObjectReloading;

		/// <summary>
		/// Представляет метод, обрабатывающий события загрузки состояния одной из нод иерархии объектов.
		/// </summary>
		[field: NonSerialized]
		[Browsable(false)]
		public event EventHandler<TaggedObjectEventArgs> TaggedObjectReloaded;

		/// <summary>
		/// Представляет метод, обрабатывающий события перезагрузки иерархии объектов.
		/// </summary>
		[field: NonSerialized]
		[Browsable(false)]
		public event EventHandler<TaggedObjectEventArgs> Reloading;

		/// <summary>
		/// Представляет метод, обрабатывающий события загрузки иерархии объектов.
		/// </summary>
		[field: NonSerialized]
		[Browsable(false)]
		public event EventHandler<TaggedObjectEventArgs> Reloaded;

		/// <summary>
		/// Представляет метод, обрабатывающий нулевые события провала перезагрузки иерархии объектов.
		/// </summary>
		[field: NonSerialized]
		[Browsable(false)]
		public event EventHandler ReloadFailed;

		#endregion

		#region Construction

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="TaggedObjectTree"/>.
		/// </summary>
		protected TaggedObjectTree() { }

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="TaggedObjectTree"/> с указанным идентификатором уникальности экземпляра.
		/// </summary>
		/// <param name="id">
		/// Идентификатор уникальности экземпляра.
		/// </param>
		protected TaggedObjectTree(Guid id) : base(id) { }

		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="TaggedObjectTree"/> как реплику указанного экземпляра.
		/// </summary>
		/// <param name="info">
		/// Объект <see cref="SerializationInfo"/>, содержащий данные для десериализации.
		/// </param>
		/// <param name="context">
		/// Контекст потока данных <see cref="StreamingContext"/>, содержащий источник, назначение и состояние потока данных.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="info"/> является пустой ссылкой.
		/// </exception>
		protected TaggedObjectTree(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		/// <summary>
		/// Создает новую ноду иерархии объектов указанного имени.
		/// </summary>
		/// <param name="name">
		/// Имя ноды.
		/// </param>
		/// <returns>
		/// Создаваемая нода.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="name"/> является пустой ссылкой.
		/// </exception>
		public ObjectTreeNode CreateNode(String name)
		{
			// A node created without a stored object is skipped by the type check in DemandAdd.
			return CreateNode(name, null);
		}

		/// <summary>
		/// Создает новую ноду иерархии объектов указанного имени и сохраняемого объекта.
		/// </summary>
		/// <param name="name">
		/// Имя ноды иерархии объектов.
		/// </param>
		/// <param name="storedItem">
		/// Сохраняемый объект тематической ноды иерархии объектов.
		/// </param>
		/// <returns>
		/// Создаваемая нода.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// Аргумент <paramref name="name"/> является пустой ссылкой.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// Тип значения <paramref name="storedItem"/> не соответствует типу значения <see cref="ObjectTree.StoredType"/> иерархии объектов.
		/// </exception>
		public abstract ObjectTreeNode CreateNode(String name, ProjectItemBoundObject storedItem);

		#endregion

		/// <summary>
		/// Every node reached here must implement ITaggedObjectTreeNode, or the casts throw
		/// InvalidCastException.
		/// </summary>
		protected virtual void DemandAdd(ObjectTreeNode parent, ObjectTreeNode node)
		{
			ObjectTreeNode indexNode = parent;
			// Walks from the parent upward, including the topmost node with no Parent, so every
			// ancestor's stored object is compared with the child's.
			while (indexNode != null)
			{
				Object parentItem = ((ITaggedObjectTreeNode)indexNode).StoredObject;
				Object childItem = ((ITaggedObjectTreeNode)node).StoredObject;
				// The check runs only when both objects are non-null, so an empty node on either
				// side passes.
				if (childItem != null && parentItem != null && !ObjectModelConsistency.IsValidChild(parentItem.GetType(), childItem.GetType()))
				{
					throw new ArgumentException(Strings.Invalid_child_object, "node");
				}
				indexNode = indexNode.Parent;
			}
		}

		protected virtual void DemandRemove(ObjectTreeNode node)
		{
			foreach (ObjectTreeNode subNode in node.Nodes)
			{
				DemandRemove(subNode);
			}
		}

		/// <summary>
		/// Tag state is captured before the base move and written back afterwards. The restore is
		/// keyed by node Id, so every node in the branch must keep its Id through the move.
		/// </summary>
		public override void MoveNode(ObjectTreeNode node, ObjectTreeNode newParent, Int32 position)
		{
			Dictionary<Guid, TaggedObjectState> taggedObjectStore = SaveNodeStateRecursive(node);
			base.MoveNode(node, newParent, position);
			LoadNodeStateRecursive(node, taggedObjectStore);
		}

		private static Dictionary<Guid, TaggedObjectState> SaveNodeStateRecursive(ObjectTreeNode node)
		{
			// The root's state is stored first. The loop below then adds descendants
			// breadth-first, so for root A with children B and C, the order is A, B, C, then their
			// children.
			Constraints.ParameterNotNull(node, "node");

			Queue<ObjectTreeNode> queue = new Queue<ObjectTreeNode>();

			Dictionary<Guid, TaggedObjectState> taggedObjectStore = new Dictionary<Guid, TaggedObjectState>
			{
				{ node.Id, TaggedObjectHolderTreeNodeHelper.SaveState(node) }
			};

			queue.Enqueue(node);

			while (queue.Count > 0)
			{
				ObjectTreeNode indexNode = queue.Dequeue();

				foreach (ObjectTreeNode subNode in indexNode.Nodes)
				{
					// Dictionary.Add throws ArgumentException if two nodes in the branch share an
					// Id.
					taggedObjectStore.Add(subNode.Id, TaggedObjectHolderTreeNodeHelper.SaveState(subNode));

					queue.Enqueue(subNode);
				}
			}

			return taggedObjectStore;
		}

		private static void LoadNodeStateRecursive(ObjectTreeNode node, Dictionary<Guid, TaggedObjectState> store)
		{
			Constraints.ParameterNotNull(node, "node");
			Constraints.ParameterNotNull(store, "store");

			// The store indexer throws KeyNotFoundException for any node that was not present when
			// the state was saved.
			TaggedObjectHolderTreeNodeHelper.LoadState(node, store[node.Id]);

			Queue<ObjectTreeNode> queue = new Queue<ObjectTreeNode>();

			queue.Enqueue(node);

			while (queue.Count > 0)
			{
				ObjectTreeNode indexNode = queue.Dequeue();

				foreach (ObjectTreeNode subNode in indexNode.Nodes)
				{
					TaggedObjectHolderTreeNodeHelper.LoadState(subNode, store[subNode.Id]);

					queue.Enqueue(subNode);
				}
			}
		}

		/// <summary>
		/// Создает копию иерархии объектов.
		/// </summary>
		/// <returns>
		/// Копия иерархии объектов.
		/// </returns>
		public override Object Clone()
		{
			// A copy must not notify subscribers of the source tree, so handlers copied by the
			// base clone are dropped.
			TaggedObjectTree clone = (TaggedObjectTree) base.Clone();

			clone.TaggedObjectReloading = null;
			clone.TaggedObjectReloaded = null;
			clone.Reloading = null;
			clone.Reloaded = null;
			clone.ReloadFailed = null;

			return clone;
		}

		/// <seealso cref="ObjectTree.OnNodesChanging"/>
		protected internal override void OnNodesChanging(ObjectTreeNode parent, ObjectTreeNode node, CollectionChangeAction action)
		{
			// The checks run before the base call, so a throwing DemandAdd or DemandRemove stops
			// the change before the base sees it. Other actions, such as Refresh, pass through
			// unchecked.
			if (action == CollectionChangeAction.Add)
			{
				DemandAdd(parent, node);
			}
			else if (action == CollectionChangeAction.Remove)
			{
				DemandRemove(node);
			}

			base.OnNodesChanging(parent, node, action);
		}

		/// <summary>
		/// Вызывает событие обработчиков перезагрузки состояния одной из нод иерархии объектов.
		/// </summary>
		/// <param name="node">
		/// Нода, в состояние которой было выполнено внедрение.
		/// </param>
		/// <param name="storedObject">
		/// Объект, в состоянии которого было выполнено внедрение.
		/// </param>
		internal protected virtual void OnTaggedObjectReloading(ObjectTreeNode node, TaggedObject storedObject)
		{
			// With no subscribers the field is null, so nothing is raised and no event arguments
			// are allocated.
			if (this.TaggedObjectReloading != null)
			{
				this.TaggedObjectReloading(this, new TaggedObjectEventArgs(node, storedObject));
			}
		}

		/// <summary>
		/// Вызывает событие обработчиков загрузки состояния одной из нод иерархии объектов.
		/// </summary>
		/// <param name="node">
		/// Нода, в состояние которой было выполнено внедрение.
		/// </param>
		/// <param name="storedObject">
		/// Объект, в состоянии которого было выполнено внедрение.
		/// </param>
		internal protected virtual void OnTaggedObjectReloaded(ObjectTreeNode node, TaggedObject storedObject)
		{
			if (this.TaggedObjectReloaded != null)
			{
				this.TaggedObjectReloaded(this, new TaggedObjectEventArgs(node, storedObject));
			}
		}

		/// <summary>
		/// Вызывает событие обработчиков перезагрузки иерархии объектов.
		/// </summary>
		/// <param name="node">
		/// Нода, в состояние которой было выполнено внедрение.
		/// </param>
		/// <param name="storedObject">
		/// Объект, в состоянии которого было выполнено внедрение.
		/// </param>
		internal protected virtual void OnReloading(ObjectTreeNode node, TaggedObject storedObject)
		{
			if (this.Reloading != null)
			{
				this.Reloading(this, new TaggedObjectEventArgs(node, storedObject));
			}
		}

		/// <summary>
		/// Вызывает событие обработчиков загрузки иерархии объектов.
		/// </summary>
		/// <param name="node">
		/// Нода, в состояние которой было выполнено внедрение.
		/// </param>
		/// <param name="storedObject">
		/// Объект, в состоянии которого было выполнено внедрение.
		/// </param>
		internal protected virtual void OnReloaded(ObjectTreeNode node, TaggedObject storedObject)
		{
			if (this.Reloaded != null)
			{
				this.Reloaded(this, new TaggedObjectEventArgs(node, storedObject));
			}
		}

		/// <summary>
		/// Вызывает событие обработчиков провала перезагрузки иерархии объектов.
		/// </summary>
		internal protected virtual void OnReloadFailed()
		{
			if (this.ReloadFailed != null)
			{
				// This event carries no node or object, so it is raised with EventArgs.Empty.
				this.ReloadFailed(this, EventArgs.Empty);
			}
		}
	}
}
