using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UndoServices
{
	/// <summary>
	/// Provides the undo/redo helper functionality.
	/// </summary>
	public class UndoRedoHelper
	{
		/// <summary>
		/// Sets the undo property.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="propertyNameUndoText">The property name undo text.</param>
		/// <param name="undoPolicy">The undo policy.</param>
		/// <param name="target">The target.</param>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		/// <param name="handlerBefore">The handler before.</param>
		/// <param name="handlerAfter">The handler after.</param>
		public static void SetUndoProperty<T>(string propertyName,
		                                      string propertyNameUndoText,
		                                      UndoPolicy undoPolicy,
		                                      object target,
		                                      T oldValue,
																					T newValue,
																					Action handlerBefore,
																					Action<T> handlerAfter)
		{
			// The before handler runs outside the transaction, so it is not recorded and not
			// rolled back on failure.
			handlerBefore();
			using (
				UndoServices.Transaction tr = PropertyCommand<T>.CreateTransaction(undoPolicy,
																					 StringUtilities.FormatString(Strings.UndoCommand_Property,
																					                                              propertyNameUndoText),
				                                                                     target,
				                                                                     propertyName,
				                                                                     oldValue))
			{
				try
				{
					// If this throws, Commit is skipped and disposing the transaction rolls it
					// back, restoring the old value.
					handlerAfter(newValue);
				}
				catch
				{
					throw;
				}
				// Null means undo was off and the change is applied without a history entry.
				if (tr != null)
					tr.Commit();
			}
		}

		/// <summary>
		/// Inserts the undo collection.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="newIndex">The new index.</param>
		/// <param name="newItem">The new item.</param>
		/// <param name="list">The list.</param>
		/// <param name="undoPolicy">The undo policy.</param>
		/// <param name="handlerBefore">The handler before.</param>
		/// <param name="handlerAfter">The handler after.</param>
		public static void InsertUndoCollection<T>(int newIndex, T newItem, IList<T> list, UndoPolicy undoPolicy, Action handlerBefore, Action<T> handlerAfter)
		{
			// Validation runs before any handler, so an invalid insert changes nothing.
			CollectionConstraints.ValidateInsert(list, newIndex, newItem);

			handlerBefore();

			int index = newIndex;
			// Minus one means append; the recorded index becomes the current count, e.g. 3 for a
			// list of three.
			if (index == -1)
				index = list.Count;

			using (
				UndoServices.Transaction tr = CollectionCommand<T>.CreateTransaction(undoPolicy,
				                                                                     StringUtilities.FormatString(Strings.ItemCollectionAdded,
				                                                                                                  newItem is INamed
				                                                                                                  	? ((INamed)newItem).
				                                                                                                  	  	Name
				                                                                                                  	: string.Empty),
				                                                                     list,
				                                                                     index,
				                                                                     newItem,
				                                                                     CollectionChangeAction.Add))
			{
				try
				{
					handlerAfter(newItem);
				}
				catch
				{
					throw;
				}
				if (tr != null)
					tr.Commit();
			}
		}

		/// <summary>
		/// Sets the undo collection.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="index">The index.</param>
		/// <param name="newItem">The new item.</param>
		/// <param name="isReposition">if set to <c>true</c> [is reposition].</param>
		/// <param name="list">The list.</param>
		/// <param name="undoPolicy">The undo policy.</param>
		/// <param name="handlerBefore">The handler before.</param>
		/// <param name="handlerAfter">The handler after.</param>
		public static void SetUndoCollection<T>(int index, T newItem, bool isReposition, IList<T> list, UndoPolicy undoPolicy,
		                                        Action<T, T> handlerBefore, Action<T, T> handlerAfter)
		{
			if (isReposition)
				CollectionConstraints.ValidateSetPosition(list, index, newItem);
			else
				CollectionConstraints.ValidateSet(list, index, newItem);

			// The old item is read before handlers run so the command can restore it.
			var oldItem = list[index];

			handlerBefore(oldItem, newItem);
			using (
				UndoServices.Transaction tr = CollectionCommand<T>.CreateTransaction(undoPolicy,
																					 StringUtilities.FormatString(Strings.ItemCollectionSet,
																									              newItem is INamed
																									              	? ((INamed)newItem).Name
																									              	: string.Empty),
																					 list,
																					 index,
																					 oldItem,
												                                     newItem))
			{
				try
				{
					handlerAfter(oldItem, newItem);
				}
				catch
				{
					throw;
				}
				if (tr != null)
					tr.Commit();
			}
		}

		/// <summary>
		/// Removes the undo collection.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="index">The index.</param>
		/// <param name="list">The list.</param>
		/// <param name="undoPolicy">The undo policy.</param>
		/// <param name="handlerBefore">The handler before.</param>
		/// <param name="handlerAfter">The handler after.</param>
		public static void RemoveUndoCollection<T>(int index, IList<T> list, UndoPolicy undoPolicy,
		                                           Action<T> handlerBefore, Action<T> handlerAfter)
		{
			CollectionConstraints.ValidateRemove(list, index);

			// The item is captured before removal so undo can reinsert it at the same index.
			var item = list[index];

			handlerBefore(item);
			using (
				UndoServices.Transaction tr = CollectionCommand<T>.CreateTransaction(undoPolicy,
																					 StringUtilities.FormatString(Strings.ItemCollectionRemoved,
																				                                  item is INamed
																				                                  	? ((INamed)item).Name
																				                                  	: string.Empty),
																					 list,
																					 index,
																					 item,
																					 CollectionChangeAction.Remove))
			{
				try
				{
					handlerAfter(item);
				}
				catch
				{
					throw;
				}
				if (tr != null)
					tr.Commit();
			}
		}

		/// <summary>
		/// Clears the undo collection.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list">The list.</param>
		/// <param name="undoPolicy">The undo policy.</param>
		/// <param name="handlerBefore">The handler before.</param>
		/// <param name="handlerItemIndex">Index of the handler item.</param>
		/// <param name="handlerAfter">The handler after.</param>
		public static void ClearUndoCollection<T>(IList<T> list, UndoPolicy undoPolicy, Action handlerBefore, Action<int> handlerItemIndex, Action handlerAfter)
		{
			handlerBefore();

			// Each removal joins one sequence, so the clear undoes as a single step named by the
			// cleared text.
			using (var tr = TransactionSequence.Create(undoPolicy, Strings.CollectionCleared))
			{
				try
				{
					// Items are removed from the end, re-reading Count each pass, so the loop
					// stops once the handler empties the list; a handler that removes nothing
					// never ends it.
					for (int count = list.Count; count > 0; count = list.Count)
						handlerItemIndex(count - 1);

					handlerAfter();
				}
				catch
				{
					throw;
				}
				if (tr != null)
					tr.Commit();
			}
		}

		/// <summary>
		/// Inserts the range undo collection.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="startIndex">The start index.</param>
		/// <param name="items">The items.</param>
		/// <param name="list">The list.</param>
		/// <param name="undoPolicy">The undo policy.</param>
		/// <param name="handlerBefore">The handler before.</param>
		/// <param name="handlerItemIndex">Index of the handler item.</param>
		/// <param name="handlerAfter">The handler after.</param>
		public static void InsertRangeUndoCollection<T>(int startIndex, IEnumerable<T> items, IList<T> list, UndoPolicy undoPolicy, Action handlerBefore, Action<int, T> handlerItemIndex, Action handlerAfter)
		{
			handlerBefore();

			using (var tr = TransactionSequence.Create(undoPolicy, Strings.CollectionAdded))
			{
				try
				{
					var orderedItems = new List<T>(items);
					// With a fixed start index each insert lands at the same position, so
					// reversing keeps the original order; with minus one items append in order.
					if (startIndex > -1)
						orderedItems.Reverse();

					foreach (T item in orderedItems)
						handlerItemIndex(startIndex, item);

					handlerAfter();
				}
				catch
				{
					throw;
				}
				if (tr != null)
					tr.Commit();
			}
		}
			/// <summary>
		/// Swaps the item at <paramref name="index"/> with its upper (<paramref name="isUp"/>) or
		/// lower neighbour through the list's indexer, as one undoable move.
		/// </summary>
		/// <param name="index">Index of the item to move.</param>
		/// <param name="list">The list; it must also be an <see cref="IReorderingCollection"/>, which undo calls.</param>
		/// <param name="isUp">true to move the item up, false to move it down.</param>
		/// <param name="undoPolicy">The undo policy.</param>
		/// <param name="handlerBefore">Called with the moved item and its neighbour before the swap.</param>
		/// <param name="handlerAfter">Called with the moved item and its neighbour after the swap.</param>
		public static void ReorderingUndoCollection<T>(int index, IList<T> list, bool isUp, UndoPolicy undoPolicy,
		                                               Action<T, T> handlerBefore, Action<T, T> handlerAfter)
		{
			int newIndex = isUp ? index - 1 : index + 1;
			if (index < 0 || index >= list.Count || newIndex < 0 || newIndex >= list.Count)
				throw new ArgumentOutOfRangeException("index");

			T changedItem = list[index];
			T newItem = list[newIndex];

			handlerBefore(changedItem, newItem);
			using (UndoServices.Transaction tr = ReorderingCollectionCommand.CreateTransaction(undoPolicy,
				StringUtilities.FormatString(isUp ? Strings.DataSourceUp : Strings.DataSourceDown, changedItem),
				(IReorderingCollection)list, newIndex, isUp))
			{
				list[newIndex] = changedItem;
				list[index] = newItem;
				handlerAfter(changedItem, newItem);
				if (tr != null)
					tr.Commit();
			}
		}
	}
}
