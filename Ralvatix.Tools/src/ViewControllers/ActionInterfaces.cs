using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;

namespace Ralvatix.Tools.ViewControllers
{
	#region class CustomActionBase

	/// <summary>
	/// Base for a drop handler registered for a parent and child type pair. Subclasses add the real
	/// work in the single-child DoAction; both batch overloads filter the children, settle their
	/// names and then call it once per created item inside one undo transaction.
	/// </summary>
	public abstract class CustomActionBase
	{
		#region fields

		/// <summary>
		/// Parent's type that will be accepted by this action.
		/// </summary>
		private Type _parentType;

		private Type _childType;
		#endregion

		#region methods

		/// <summary>
		/// Tells whether this action applies to parent and child.
		/// </summary>
		/// <param name="parent">Parent object.</param>
		/// <param name="child">Child object.</param>
		public virtual bool CheckAction(Object parent, Object child)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");

			IReadOnlyState ros = parent as IReadOnlyState;
			// A read-only parent refuses every drop, before any type check is made.
			if (ros != null && ros.IsReadOnly)
			{
				return false;
			}

			// A null ChildType or ParentType means the action accepts any type on that side.
			if (ChildType != null)
			{
				Constraints.CheckInheritance(child.GetType(), "child", ChildType);
			}
			if (ParentType != null)
			{
				Constraints.CheckInheritance(parent.GetType(), "parent", ParentType);
			}

			return true;
		}

		/// <summary>
		/// Performs a drag and drop operation with one child.
		/// </summary>
		/// <param name="parent">Parent object.</param>
		/// <param name="child">Child object to apply action to.</param>
		/// <param name="newName">Newly created object's name.</param>
		public virtual void DoAction(Object parent, Object child, String newName)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(child, "child");

			if (ChildType != null)
			{
				Constraints.CheckInheritance(child.GetType(), "child", ChildType);
			}
			if (ParentType != null)
			{
				Constraints.CheckInheritance(parent.GetType(), "parent", ParentType);
			}

			// The name is checked only after the type checks, so a wrong type is reported before a
			// missing name.
			Constraints.CheckNotNull(newName, "newName");
		}

		/// <summary>
		/// Performs a drag and drop operation with a collection of children.
		/// </summary>
		/// <param name="parent">Parent object.</param>
		/// <param name="children">Children collection.</param>
		/// <param name="undoPolicy"><see cref="UndoPolicy"/> to perform Undo.</param>
		public virtual void DoAction(Object parent, IList children, UndoPolicy undoPolicy)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(children, "children");
			Constraints.CheckNotNull(undoPolicy, "undoPolicy");

			if (ChildType != null)
			{
				for (int i = 0; i < children.Count; i++)
				{
					Constraints.CheckInheritance(
						children[i].GetType(),
						String.Format("children[{0}]", i),
						ChildType);
				}
			}

			Object undo = null;
			// With no undo support the batch runs without a transaction, and nothing is rolled
			// back if it fails.
			if (undoPolicy.CanUndo())
			{
				undo = undoPolicy.BeginTransactionSequence(OperationName);
			}

			List<ViewController> childViewControllers = new List<ViewController>();

			try
			{
				ViewController parentViewController = ViewController.GetViewController(parent);
				
				//Filter out unsupported types
				foreach (Object child in children)
				{
					if (CheckAction(parent, child))
					{
						// Inserting at the front reverses the drag order, so children are named,
						// and colliding names reported, from the last dragged to the first.
						childViewControllers.Insert(0, ViewController.GetViewController(child));
					}
				}

				// Each colliding child maps to the names it must avoid; the dialog offers new
				// names only for these children.
				Dictionary<INamed, StringCollection> collisions = new Dictionary<INamed, StringCollection>();
				StringCollection tempNames = new StringCollection();

				foreach (ViewController childViewController in childViewControllers)
				{
					StringCollection taken = parentViewController.GetExistingChildNames(childViewController);
					foreach (string name in taken)
					{
						// tempNames keeps every name already under the parent plus the names of
						// children handled earlier in this batch. A later child that repeats an
						// earlier child's name is therefore reported as a collision even if the
						// parent has no such name.
						if (!tempNames.Contains(name))
						{
							tempNames.Add(name);
						}
					}

					//tempNames shows if there is a repeating name
					if (tempNames.Contains(childViewController.Name))
					{
						//Some of the names are in the ToBeDragged list but have not been dragged yet
						//Collision's name dialog should be aware of this
						foreach (ViewController childController in childViewControllers)
						{
							// Other dragged items of the same model type are added to the names to
							// avoid, so a chosen name cannot clash with an item that has not been
							// dropped yet.
							if (childViewController.ModelItem.GetType() == childController.ModelItem.GetType() && childViewController != childController)
							{
								taken.Add(childController.Name);
							}
						}

						collisions.Add(childViewController, taken);
					}
					else
					{
						tempNames.Add(childViewController.Name);
					}
				}

				IDictionary<INamed, String> result = null;
				if (collisions.Count > 0)
				{
					using (CollisionNamesDialog dlg = new CollisionNamesDialog(collisions))
					{
						dlg.ShowDialog();

						// Cancelling the dialog stops the whole batch, so no child is added.
						if (collisions.Count > 0 && dlg.DialogResult != DialogResult.OK)
						{
							if (undo != null)
							{
								undoPolicy.RollbackTransactionSequence(undo);
							}
							return;
						}

						result = dlg.QueryResult();
					}
				}

				foreach (ViewController child in childViewControllers)
				{
					String resolvedName = null;
					if (result != null && result.ContainsKey(child))
					{
						resolvedName = result[child];
					}

					// A child that did not collide, or got no answer from the dialog, keeps its
					// own name.
					DoAction(parent, child.ModelItem, resolvedName ?? child.Name);
				}
			}
			catch (Exception e)
			{
				if (undo != null)
				{
					undoPolicy.RollbackTransactionSequence(undo);
				}

				Log.TraceWarning(Log.System, e, null);
				return;
			}
			finally
			{
				// The controllers were created here for this call only, so they are disposed on
				// every exit path, including an early return.
				foreach (ViewController childController in childViewControllers)
				{
					if (childController != null)
					{
						childController.Dispose();
					}
				}
			}

			// The transaction is committed only when the try block ends normally; both return
			// paths skip this.
			if (undo != null)
			{
				undoPolicy.CommitTransactionSequence(undo);
			}
		}

		/// <summary>
		/// Performs a drag and drop operation with a collection of children.
		/// </summary>
		/// <param name="parent">Parent object.</param>
		/// <param name="children">Children collection.</param>
		/// <param name="undoPolicy"><see cref="UndoPolicy"/> to perform Undo.</param>
		/// <param name="quantity">Number of times children has to be added.</param>
		/// <param name="nameTemplate"><see cref="Template"/> for the new objects' names.</param>
		public virtual void DoAction(Object parent, IList children, UndoPolicy undoPolicy, Int32 quantity, Template nameTemplate, out Boolean result)
		{
			// Result stays false on every path except a full successful generation.
			result = false;
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(children, "children");
			Constraints.CheckNotNull(undoPolicy, "undoPolicy");
			Constraints.CheckNotNull(undoPolicy, "nameTemplate");

			if (ChildType != null)
			{

				for (Int32 i = 0; i < children.Count; i++)
				{
					Constraints.CheckInheritance(
						children[i].GetType(),
						String.Format("children[{0}]", i),
						ChildType);
				}
			}

			Object undo = null;
			if (undoPolicy.CanUndo())
			{
				undo = undoPolicy.BeginTransactionSequence(OperationName);
			}

			// Unlike the collision overload, this keeps the drag order, so generated names are
			// given out in that order.
			List<ViewController> childViewControllers = new List<ViewController>();

			try
			{
				ViewController parentViewController = ViewController.GetViewController(parent);
				foreach (Object child in children)
				{
					if (CheckAction(parent, child))
					{
						childViewControllers.Add(ViewController.GetViewController(child));
					}
				}

				List<String> exisitingNamesList = new List<String>();
				foreach (ViewController childViewController in childViewControllers)
				{
					StringCollection existingNames = parentViewController.GetExistingChildNames(childViewController);
					foreach (String name in existingNames)
					{
						if (!exisitingNamesList.Contains(name))
						{
							exisitingNamesList.Add(name);
						}
					}
				}

				// Total number of names to generate, taken from the unfiltered count. For example,
				// quantity 3 with 2 dragged children asks for 6 names.
				Int32 childrenCount = quantity * children.Count;
				if (childrenCount > 0)
				{
					// The template must be able to make that many names that avoid every name
					// already under the parent, or nothing is added.
					if (nameTemplate.CanGenerate(childrenCount, exisitingNamesList.ToArray()))
					{
						String[] names = nameTemplate.Generate(quantity * children.Count, exisitingNamesList.ToArray());
						int q = 0;

						// Names are given out copy by copy: with 2 children and quantity 2, the
						// first copy of both children takes names 0 and 1, and the second copy
						// takes 2 and 3.
						for (int n = 0; n < quantity; n++)
						{
							foreach (ViewController childViewController in childViewControllers)
							{
								string existingName = names[q];
								DoAction(parent, childViewController.ModelItem, existingName);
								q++;
							}
						}
						result = true;
					}
					else
					{
						// The failed batch is rolled back after the error is shown. The finally
						// block still disposes the controllers, and the commit below is skipped.
						using (SimpleMessageDialog message = new SimpleMessageDialog(new Exception(String.Format(Strings.BadTemplateError, quantity))))
						{
							message.ShowDialog();
						}
						if (undo != null)
						{
							undoPolicy.RollbackTransactionSequence(undo);
						}
						return;
					}
				}
			}
			catch (Exception e)
			{
				if (undo != null)
				{
					undoPolicy.RollbackTransactionSequence(undo);
				}
				Log.TraceWarning(Log.System, e, null);
				return;
			}
			finally
			{
				foreach (ViewController childController in childViewControllers)
				{
					if (childController != null)
					{
						childController.Dispose();
					}
				}
			}

			if (undo != null)
			{
				undoPolicy.CommitTransactionSequence(undo);
			}
		}
		#endregion

		/// <summary>
		/// A parent type that action uses.
		/// </summary>
		protected Type ParentType
		{
			get { return _parentType; }
			set { _parentType = value; }
		}

		protected Type ChildType
		{
			get { return _childType; }
			set { _childType = value; }
		}

		protected virtual String OperationName
		{
			get
			{
				return Strings.DragDrop_Opreation;
			}
		}
	}
	#endregion

	/// <summary>
	/// Action that disables drag and drop for the types it is registered for.
	/// </summary>
	public class DisabledAction : CustomActionBase
	{
		public override bool CheckAction(Object parent, Object child)
		{
			return false;
		}

		public override void DoAction(Object parent, Object child, String newName)
		{
			throw new InvalidOperationException();
		}
	}

	#region class DragDropActions

	/// <summary>
	/// Class for obtaining drag and drop effects in the user-defined manner.
	/// </summary>
	public class DragDropActions
	{
		private DragDropActions()
		{
		}

		private class ActionEntry
		{
			private readonly Type _first;
			private readonly Type _second;
			private readonly CustomActionBase _action;
			private readonly DragDropEffects _effects;

			public ActionEntry(Type first, Type second, CustomActionBase action, DragDropEffects effects)
			{
				_first = first;
				_second = second;
				_action = action;
				_effects = effects;
			}

			public Type First
			{
				get { return _first; }
			}

			public Type Second
			{
				get { return _second; }
			}

			public CustomActionBase Action
			{
				get { return _action; }
			}

			public DragDropEffects Effects
			{
				get { return _effects; }
			}
		}

		/// <summary>
		/// One registry shared by the whole process, kept in registration order. Lookups scan it in
		/// that order.
		/// </summary>
		private static readonly IList s_actionList = new ArrayList();

		public static DragDropEffects GetSummaryEffectsForMultipleObjects(Object parent, IList draggedObjects)
		{
			Constraints.CheckNotNull(parent, "parent");
			Constraints.CheckNotNull(draggedObjects, "draggedObjects");

			DragDropEffects result = DragDropEffects.None;
			Type parentType = TypeProvider.GetType(parent);
			foreach (var draggedObject in draggedObjects)
			{
				List<ActionEntry> validEntries = new List<ActionEntry>(GetEntries(parentType, TypeProvider.GetType(draggedObject)));
				ICollection<ActionEntry> disabledEntries = GetDisabledEntries(validEntries);

				foreach (var disabled in disabledEntries)
				{
					validEntries.Remove(disabled);
				}

				foreach (var validEntry in validEntries)
				{
					DragDropEffects remove = DragDropEffects.None;
					foreach (var disabled in disabledEntries)
					{
						// A disabled entry that is as specific as or more specific than this entry
						// on both sides removes its effects from this entry. For example, a
						// disabled Move on a subtype pair still leaves Copy from the base pair.
						if (validEntry.First.IsAssignableFrom(disabled.First) &&
							validEntry.Second.IsAssignableFrom(disabled.Second))
						{
							remove |= disabled.Effects;
						}
					}

					if (validEntry.Action.CheckAction(parent, draggedObject))
					{
						// Effects from all dragged objects are combined, so the result allows an
						// effect if at least one object allows it.
						result |= validEntry.Effects & ~remove;
					}
				}
			}

			return result;
		}

		public static CustomActionBase GetRegisteredDragDropAction(Type parent, Type child, DragDropEffects e)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent", Strings.ArgumentNull);
			}
			if (child == null)
			{
				throw new ArgumentNullException("child", Strings.ArgumentNull);
			}

			ActionEntry validEntry = GetEntry(parent, child, e);

			if (validEntry != null)
			{
				// Blocked only when a disabled entry for a pair at least as specific as the chosen
				// one covers the requested effect.
				ICollection<ActionEntry> disabledEntries = GetDisabledEntries(GetEntries(parent, child));

				foreach (var disabled in disabledEntries)
				{
					if (validEntry.First.IsAssignableFrom(disabled.First) &&
						validEntry.Second.IsAssignableFrom(disabled.Second) &&
						(disabled.Effects & e) != 0)
					{
						return null;
					}
				}
				return validEntry.Action;

			}

			return null;
		}

		public static DragDropEffects GetRegisteredDragDropEffects(Type parent, Type child)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent", Strings.ArgumentNull);
			}
			if (child == null)
			{
				throw new ArgumentNullException("child", Strings.ArgumentNull);
			}

			DragDropEffects effectsMask = DragDropEffects.None;
			IEnumerable<ActionEntry> entries = GetEntries(parent, child);
			foreach (ActionEntry entry in entries)
			{
				effectsMask |= entry.Effects;
			}

			return effectsMask;
		}

		private static ICollection<ActionEntry> GetDisabledEntries(ICollection<ActionEntry> entries)
		{
			List<ActionEntry> result = new List<ActionEntry>(entries.Count);
			// Only the exact DisabledAction type counts as a disabling entry; a subclass of it is
			// treated as a normal action.
			foreach (ActionEntry entry in entries)
			{
				if (entry.Action.GetType() == typeof(DisabledAction))
				{
					result.Add(entry);
				}
			}
			return result;
		}

		public static Dictionary<CustomActionBase, IList> ClassifyAndResolveDraggedObjects(
			object parent,
			IList draggedObjects,
			DragDropEffects effect)
		{
			// Objects are grouped by action instance, so each action can be run once as a batch on
			// its own objects.
			Dictionary<CustomActionBase, IList> classifiedByActionItems = new Dictionary<CustomActionBase, IList>();
			Type parentType = TypeProvider.GetType(parent);
			foreach (object draggedObject in draggedObjects)
			{
				Type childType = TypeProvider.GetType(draggedObject);

				CustomActionBase action = GetRegisteredDragDropAction(parentType, childType, effect);
				if (action != null && action.CheckAction(parent, draggedObject))
				{
					// Objects with no action, or whose action rejects them, are left out without
					// notice.
					if (!classifiedByActionItems.ContainsKey(action))
					{
						classifiedByActionItems[action] = new ArrayList();
					}
					classifiedByActionItems[action].Add(draggedObject);
				}
			}

			return classifiedByActionItems;
		}

		/// <summary>
		/// Registers drag-and-drop operation - what ought to be done
		/// when draggedModelItem of type is dropped onto parentElement of acceptType.
		/// </summary>
		/// <param name="parent">Parent type.</param>
		/// <param name="child">Child type.</param>
		/// <param name="action">Action to register.</param>
		public static void RegisterDragDropAction(Type parent, Type child, CustomActionBase action, DragDropEffects effects)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent", Strings.ArgumentNull);
			}
			if (child == null)
			{
				throw new ArgumentNullException("child", Strings.ArgumentNull);
			}
			if (action == null)
			{
				throw new ArgumentNullException("action", Strings.ArgumentNull);
			}
			// None is rejected here because a lookup with None means any effect.
			if (effects == DragDropEffects.None)
			{
				throw new ArgumentNullException("effects", Strings.ArgumentNull);
			}

			s_actionList.Add(new ActionEntry(parent, child, action, effects));
		}

		/// <summary>
		/// Finds <see cref="CustomActionBase"/> defined for <b>parent</b> and <b>child</b>
		/// </summary>
		/// <param name="parent">Parent type.</param>
		/// <param name="child">Child type.</param>
		/// <returns>Found action or <b>null</b> if nothing found.</returns>
		public static CustomActionBase GetRegisteredDragDropAction(Type parent, Type child)
		{
			// None matches an entry with any effects.
			return GetRegisteredDragDropAction(parent, child, DragDropEffects.None);
		}

		private static IList<ActionEntry> GetEntries(Type parent, Type child)
		{
			ArrayList exactParents = FindAppropriateActionInList(parent);
			List<ActionEntry> entries = new List<ActionEntry>(exactParents.Count);

			foreach (ActionEntry entry in exactParents)
			{
				if (entry.Second.IsAssignableFrom(child))
				{
					entries.Add(entry);
				}
			}
			return entries;
		}

		private static ActionEntry GetEntry(Type parent, Type child, DragDropEffects e)
		{
			IList<ActionEntry> entries = GetEntries(parent, child);
			ActionEntry validEntry = null;

			foreach (ActionEntry entry in entries)
			{
				if (entry.First.IsAssignableFrom(parent) &&
					entry.Second.IsAssignableFrom(child))
				{
					// Effects must match exactly. An entry registered for Copy|Move does not match
					// a request for Copy alone.
					if (e == DragDropEffects.None || entry.Effects == e)
					{
						//Select one where parents is more exact
						if (validEntry == null)
						{
							validEntry = entry;
						}
						else if (((entry.First == parent) && (validEntry.First != parent)) ||
							((entry.Second == child) && (validEntry.Second != child))
							)
						{
							validEntry = entry;
						}
					}
				}
			}
			return validEntry;
		}

		/// <summary>
		/// Finds the previously registered action the most close to given type.
		/// </summary>
		/// <param name="typeToFind">Type for which action will be found.</param>
		/// <returns>Found type or <b>null</b> if no such type</returns>
		private static ArrayList FindAppropriateActionInList(Type typeToFind)
		{

			ArrayList innerResult = new ArrayList(s_actionList.Count);
			// first choose actions the most close links in the ownership chain
			Type currentType = typeToFind;
			// Walks the parent's base types from the most derived type up. The walk stops before
			// object, so entries registered for object are never collected here.
			do
			{
				var found = false;
				foreach (ActionEntry entry in s_actionList)
				{
					if (entry.First == currentType)
					{
						found = true;
						innerResult.Add(entry);
					}
				}
				if (!found)
				{
					// Interfaces are searched only for a class level that has no entry of its own.
					Type[] types = currentType.FindInterfaces(CheckInterfaceInList, s_actionList);
					foreach (Type type in types)
					{
						for (int i = 0; i < s_actionList.Count; i++)
						{
							ActionEntry entry = (ActionEntry)s_actionList[i];
							if (entry.First == type)
							{
								innerResult.Add(entry);
							}
						}
					}
				}
				currentType = currentType.BaseType;
			} while (currentType != null && currentType != typeof(object));

			return innerResult;
		}

		private static bool CheckInterfaceInList(Type typeToCheck, Object filterCriteria)
		{
			IList list = (IList)filterCriteria;

			foreach (ActionEntry entry in list)
			{
				if (entry.First == typeToCheck)
				{
					return true;
				}
			}
			return false;
		}
	}
	#endregion

	public class FilterComparer : IComparer<Filter>
	{
		public int Compare(Filter x, Filter y)
		{
			Filter first = x;
			Filter second = y;
			ToolBarOrderAttribute firstAttribute =
				(ToolBarOrderAttribute)Attribute.GetCustomAttribute(first.GetType(), typeof(ToolBarOrderAttribute));
			ToolBarOrderAttribute secondAttribute =
				(ToolBarOrderAttribute)Attribute.GetCustomAttribute(second.GetType(), typeof(ToolBarOrderAttribute));
			// Filters without the attribute sort before all filters that have it; two without it
			// are equal.
			if (firstAttribute != null && secondAttribute != null)
			{
				if (firstAttribute.Value > secondAttribute.Value)
				{
					return 1;
				}
				if (firstAttribute.Value < secondAttribute.Value)
				{
					return -1;
				}
				return 0;
			}
			if (firstAttribute == null && secondAttribute == null)
			{
				return 0;
			}
			if (firstAttribute == null)
			{
				return -1;
			}
			return 1;
		}
	}

	#region class ToolBarOrderAttribute

	/// <summary>
	/// Attribute that sets ToolBox order for XML filter.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ToolBarOrderAttribute : Attribute
	{
		/// <summary>
		/// Order value.
		/// </summary>
		private readonly Int32 _value;

		/// <summary>
		/// Value of the ordering.
		/// </summary>
		public Int32 Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="value">Order value.</param>
		public ToolBarOrderAttribute(Int32 value)
		{
			_value = value;
		}
	}
	#endregion


	#region class TypeProvider

	/// <summary>
	/// Class allow Views to be set for types that implement common interface.
	/// When implementing any kind of a runtime interface, please, extend type providers
	/// with this provider as well.
	/// </summary>
	public abstract class TypeProvider
	{
		#region constants

		/// <summary>
		/// Map of registered providers.
		/// </summary>
		private static readonly IDictionary _typeProviderMap = new Hashtable();

		#endregion

		#region abstract methods
		/// <summary>
		/// Gets the child model type for a parent type provider.
		/// Useful for compile-time interface checks.
		/// </summary>
		/// <returns>returns item's type</returns>
		public abstract Type GetModelItemType(Object item);
		#endregion

		#region concrete methods

		/// <summary>
		/// Registers a model type provider. 
		/// </summary>
		/// <param name="modelItemType">Type for which provider is registered.</param>
		/// <param name="provider">Provider.</param>
		public static void RegisterTypeProvider(Type modelItemType, TypeProvider provider)
		{
			if (modelItemType == null)
			{
				throw new ArgumentNullException("modelItemType", Strings.ArgumentNull);
			}
			if (provider == null)
			{
				throw new ArgumentNullException("provider", Strings.ArgumentNull);
			}

			// A second registration for the same type replaces the first one.
			_typeProviderMap[modelItemType] = provider;
		}

		/// <summary>
		/// Finds the type provider for the model item.
		/// </summary>
		/// <param name="modelItem">Item for which Type Provider should be found.</param>
		/// <returns>Provider instance or null.</returns>
		public static TypeProvider GetTypeProvider(Object modelItem)
		{
			if (modelItem == null)
			{
				throw new ArgumentNullException("modelItem", Strings.ArgumentNull);
			}

			DictionaryEntry result = TypeUtilities.FindAppropriateTypeInMap(modelItem.GetType(), _typeProviderMap);

			TypeProvider found = (TypeProvider)result.Value;
			// A provider found through a base type is stored under the exact type, so the next
			// lookup for that type finds it directly.
			if (result.Key != modelItem.GetType())
			{
				RegisterTypeProvider(modelItem.GetType(), found);
			}

			return found;
		}

		/// <summary>
		/// Finds the right ModelItem type.
		/// For registered types performs runtime interface test  
		/// as well as compile time checks. 
		/// <seealso cref="TypeProvider.GetModelItemType"/>.
		/// </summary>
		/// <param name="modelItem">Item for which model type is required.</param>
		/// <returns>Model item type.</returns>
		public static Type GetType(Object modelItem)
		{
			TypeProvider item = GetTypeProvider(modelItem);
			if (item != null)
			{
				return item.GetModelItemType(modelItem);
			}

			// Used when no provider was found; the item's runtime type is returned.
			return modelItem.GetType();
		}

		#endregion
	}
	#endregion
}
