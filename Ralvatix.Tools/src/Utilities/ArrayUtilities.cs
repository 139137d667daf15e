using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Tools.Utilities
{
	#region ArrayUtilities

	/// <summary>
	/// Static class that contains some methods for working with arrays and lists.
	/// </summary>
	public static class ArrayUtilities
	{
		#region ArrayUtilities.DeepDispose

		//FXCOP: ArrayUtilities.DeepDispose
		/// <summary>
		/// Releases resources for all disposable objects of a enumerated type.
		/// </summary>
		/// <param name="disposableList">A enumerated type with objects to be disposed.</param>
		/// <exception cref="ArgumentNullException">At least <paramref name="disposableList"/> is a null reference (Nothing in Visual Basic).</exception>
		public static void DeepDispose(IList disposableList)
		{
			if (disposableList == null)
			{
				throw new ArgumentNullException(nameof(disposableList), Strings.ArgumentNull);
			}

			// Indexes are walked in order, so the list must not change size while items are
			// disposed; nulls and items that are not disposable are skipped.
			for (int i = 0; i < disposableList.Count; i++)
			{
				IDisposable disposable = disposableList[i] as IDisposable;
				disposable?.Dispose();
			}
		}

		//FXCOP: ArrayUtilities.DeepDispose
		/// <summary>
		/// Releases resources for all disposable objects of a dictionary type.
		/// </summary>
		/// <param name="disposableList">A dictionary type with objects to be disposed.</param>
		/// <exception cref="ArgumentNullException">At least <paramref name="disposableList"/> is a null reference (Nothing in Visual Basic).</exception>
		public static void DeepDispose(IDictionary disposableList)
		{
			if (disposableList == null)
			{
				throw new ArgumentNullException(nameof(disposableList), Strings.ArgumentNull);
			}

			// Only values are disposed; keys are left alone even when they are disposable.
			foreach (DictionaryEntry dictionaryEntry in disposableList)
			{
				IDisposable disposable = dictionaryEntry.Value as IDisposable;
				disposable?.Dispose();
			}
		}

		#endregion

		#region ArrayUtilities.Compare

		//FXCOP: ArrayUtilities.Compare
		/// <summary>
		/// Compares two byte arrays. The equal condition is lengths and bytes of arrays are equal.
		/// </summary>
		/// <param name="first">An array to compare.</param>
		/// <param name="second">Second array to compare.</param>
		/// <returns><value>true</value> if the arrays are equal; otherwise <value>false</value>.</returns>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="first"/> is <value>null</value>, or
		/// <paramref name="second"/> is <value>null</value>
		/// </exception>
		public static bool Compare(byte[] first, byte[] second)
		{
			if (first == null)
			{
				throw new ArgumentNullException(nameof(first), Strings.ArgumentNull);
			}

			if (second == null)
			{
				throw new ArgumentNullException(nameof(second), Strings.ArgumentNull);
			}

			// A length mismatch ends the check at once, so two empty arrays compare equal and an
			// empty array never equals a non-empty one.
			if (first.Length != second.Length)
			{
				return false;
			}

			for (int i = 0; i < first.Length; ++i)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}
			return true;
		}

		#endregion

		#region ArrayUtilities.DeepClone

		//FXCOP: ArrayUtilities.DeepClone
		/// <summary>
		/// Clones a <see cref="IList"/> object and all the items in it, assuming that each item implements <see cref="ICloneable"/>.
		/// </summary>
		/// <param name="listToClone">The list to clone.</param>
		/// <returns>A new list containing clones of each object in the orginal.</returns>
		public static IList DeepClone(IList listToClone)
		{
			if (listToClone == null)
			{
				throw new ArgumentNullException(nameof(listToClone), Strings.ArgumentNull);
			}

			// The list itself must implement ICloneable, or this cast throws InvalidCastException;
			// each item must as well, or the loop below throws.
			IList ret = (IList)((ICloneable)listToClone).Clone();

			for (int i = 0; i < ret.Count; i++)
			{
				// Each slot of the shallow copy is replaced by a clone of its own item, so the
				// copy shares no items with the source.
				ret[i] = ((ICloneable)ret[i]).Clone();
			}

			return ret;
		}

		//FXCOP: ArrayUtilities.DeepClone
		/// <summary>
		/// Clones a <see cref="IList"/> object and all the items in it, assuming that each item implements <see cref="ICloneable"/>.
		/// </summary>
		/// <param name="listToClone">The list to clone.</param>
		/// <returns>A new list containing clones of each object in the orginal.</returns>
		public static IList<T> DeepClone<T>(this IList<T> listToClone)
		{
			if (listToClone == null)
			{
				throw new ArgumentNullException(nameof(listToClone), Strings.ArgumentNull);
			}

			IList<T> ret;

			// A list that can clone itself keeps its own concrete type in the result; any other
			// list comes back as a List of T.
			if (listToClone is ICloneable)
			{
				ret = (IList<T>)((ICloneable)listToClone).Clone();

				for (int i = 0; i < listToClone.Count; ++i)
				{
					// Items are cloned from the source rather than from the copy, so the result
					// does not depend on what the shallow clone put in each slot.
					ret[i] = (T)((ICloneable)listToClone[i]).Clone();
				}
			}
			else
			{
				ret = new List<T>(listToClone.Count);

				for (int i = 0; i < listToClone.Count; ++i)
				{
					ret.Add((T)((ICloneable)listToClone[i]).Clone());
				}
			}
			return ret;
		}

		//FXCOP: ArrayUtilities.DeepClone
		/// <summary>
		/// Clones a <see cref="IList"/> object and all the items in it, assuming that each item implements <see cref="ICloneable"/>.
		/// </summary>
		/// <param name="listToClone">The list to clone.</param>
		/// <returns>A new list containing clones of each object in the orginal.</returns>
		public static List<T> DeepClone<T>(this List<T> listToClone)
		{
			if (listToClone == null)
				throw new ArgumentNullException(nameof(listToClone), Strings.ArgumentNull);

			// The result is always a new List, whatever type the source was; a null item throws
			// NullReferenceException at the cast to ICloneable.
			List<T> result = new List<T>(listToClone.Count);
			for (int i = 0; i < listToClone.Count; ++i)
				result.Add((T)((ICloneable)listToClone[i]).Clone());
			return result;
		}

		//FXCOP: ArrayUtilities.DeepClone
		/// <summary>
		/// Clones a <see cref="IList"/> object and all the items in it, assuming that each item implements <see cref="ICloneable"/>.
		/// </summary>
		/// <param name="cloneableList">The list to clone.</param>
		/// <returns>A new list containing clones of each object in the orginal.</returns>
		public static IDictionary DeepClone(IDictionary cloneableList)
		{
			if (cloneableList == null)
				throw new ArgumentNullException(nameof(cloneableList), Strings.ArgumentNull);

			IDictionary result = (IDictionary)((ICloneable)cloneableList).Clone();

			// Iteration is over the source while writes go to the clone, so the dictionary being
			// enumerated is never changed during the loop.
			foreach (DictionaryEntry entry in cloneableList)
				result[entry.Key] = ((ICloneable)result[entry.Key]).Clone();

			return result;
		}

		//FXCOP: ArrayUtilities.DeepClone
		/// <summary>
		/// Clones a <see cref="IList"/> object and all the items in it, assuming that each item implements <see cref="ICloneable"/>.
		/// </summary>
		/// <param name="cloneableList">The list to clone.</param>
		/// <returns>A new list containing clones of each object in the orginal.</returns>
		public static IDictionary<TKey, TValue> DeepClone<TKey, TValue>(IDictionary<TKey, TValue> cloneableList)
		{
			Constraints.ParameterNotNull(cloneableList, nameof(cloneableList));

			// The result is always a plain Dictionary that starts as a copy, so any comparer the
			// source used is not carried over.
			Dictionary<TKey, TValue> result = new Dictionary<TKey, TValue>(cloneableList);

			// Writing to the result while enumerating the source is allowed because they are two
			// separate dictionaries.
			foreach (KeyValuePair<TKey, TValue> item in cloneableList)
				result[item.Key] = (TValue)((ICloneable)result[item.Key]).Clone();

			return result;
		}
		#endregion

		/// <summary>
		/// Wrapper for <see cref="IList.RemoveAt"/> method for troubleshoot some buggy <see cref="IList.RemoveAt"/>
		/// implementations (e.g. System.Collections.Specialized.StringDictionary).
		/// </summary>
		/// <param name="list">Value of the <see cref="IList"/> parameter of <see cref="IList.RemoveAt"/> method.</param>
		/// <param name="index">Value of the <see cref="Int32"/> parameter of <see cref="IList.RemoveAt"/> method.</param>
		//FXCOP: ArrayUtilities.RemoveAtTroubleShooter
		public static void RemoveAtTroubleShooter(IList list, int index)
		{
			// Clone the array to a temporary object array
			object[] tmp = new object[list.Count];
			// Items are copied out first so that every one except the one at index can be re-added
			// after the list is cleared.
			list.CopyTo(tmp, 0);

			// call clear on the start list so that any cleanup code happens (otherwise the memory leaks)
			list.Clear();

			// Re-adding keeps the original order. An index outside the list removes nothing, and a
			// null list throws NullReferenceException.
			for (int i = 0; i < tmp.Length; ++i)
				if (i != index)
					list.Add(tmp[i]);
		}

		//FXCOP: ArrayUtilities.CreateUniqueName
		/// <summary>
		/// Creates a new name equal to or starting with a given nameBase, but not existing in a given list of names.
		/// </summary>
		/// <param name="names">List of names for don't same as new name.</param>
		/// <param name="nameBase">
		/// If it is possible, new name should equal to this nameBase,
		/// else new name should starts with this nameBase and ends with a number.
		/// </param>
		/// <returns>New name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="names"/> is a null reference (Nothing in Visual Basic).</exception>
		public static string CreateUniqueName(this IList<string> names, string nameBase)
		{
			if (names == null)
			{
				throw new ArgumentNullException(nameof(names), Strings.ArgumentNull);
			}

			int index = 0;
			// Candidates are nameBase, then nameBase1, nameBase2, and so on. With names {"A",
			// "A1"} and base "A", the result is "A2".
			while (true)
			{
				string temp = index == 0
					? nameBase
					: nameBase + index.ToString(CultureInfo.InvariantCulture);

				bool isContain = false;
				for (int i = 0; i < names.Count; i++)
				{
					// The comparison is ordinal and case-sensitive, so "a" does not clash with
					// "A". A null nameBase throws here when index is 0.
					if (temp.Equals(names[i]))
					{
						isContain = true;
						break;
					}
				}

				if (isContain == false)
				{
					return temp;
				}
				index++;
			}
		}

		/// <summary>
		/// Create unique file name in directory, including extension.
		/// </summary>
		/// <param name="names">Array of existing file names.</param>
		/// <param name="nameBase">Name base.</param>
		/// <returns>File name with extension.</returns>
		public static string CreateUniqueFileName(string[] names, string nameBase)
		{
			if (names == null)
			{
				throw new ArgumentNullException(nameof(names), Strings.ArgumentNull);
			}

			string ext = System.IO.Path.GetExtension(nameBase);
			// The number goes in before the extension. For "dir\\f.txt" the candidates are
			// "dir\\f.txt", then "dir\\f1.txt", then "dir\\f2.txt". A name with no directory part
			// makes GetDirectoryName return an empty string, and Combine handles that.
			string fileNameWoExt = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(nameBase), System.IO.Path.GetFileNameWithoutExtension(nameBase));
			int index = 0;

			while (true)
			{
				string temp = index == 0
					? nameBase
					: fileNameWoExt + index.ToString(CultureInfo.InvariantCulture) + ext;

				bool namesContainTemp = false;
				for (int i = 0; i < names.Length; i++)
				{
					if (temp.Equals(names[i]))
					{
						namesContainTemp = true;
						break;
					}
				}

				if (namesContainTemp == false)
				{
					return temp;
				}

				index++;
			}
		}

		//FXCOP:ArrayUtilities.CreateUniqueName1
		/// <summary>
		/// Creates a new name equal to or starting with a given nameBase, but not existing in a given list of names.
		/// </summary>
		/// <param name="names">List of names for don't same as new name.</param>
		/// <param name="nameBase">If it is possible, new name should equal to this nameBase.</param>
		/// <returns>
		/// New name. New name should start with a <paramref name="nameBase"/>,
		/// but may be not with <paramref name="nameBase"/>.
		/// </returns>
		public static string CreateUniqueName1(StringCollection names, string nameBase)
		{
			string nTID = $"{nameBase}1";
			// The bare nameBase is never returned. Counting starts at 1, and after Count+1 tries
			// without a free name the last candidate is returned.
			for (int i = 0; i <= names.Count; i++)
			{
				nTID = nameBase + (i + 1).ToString(CultureInfo.InvariantCulture);
				if (!names.Contains(nTID))
				{
					break;
				}
			}
			return nTID;
		}

		//FXCOP: ArrayUtilities.CreateUniqueName
		/// <summary>
		/// Creates a new name equal to or starting with a given nameBase, but not existing in a given list of names.
		/// </summary>
		/// <param name="names">List of names for don't same as new name.</param>
		/// <param name="nameBase">
		/// If it is possible, new name should equal to this nameBase,
		/// else new name should starts with this nameBase and ends with a number.
		/// </param>
		/// <returns>New name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="names"/> is a null reference (Nothing in Visual Basic).</exception>
		public static string CreateUniqueName(StringCollection names, string nameBase)
		{
			if (names == null)
			{
				throw new ArgumentNullException(nameof(names), Strings.ArgumentNull);
			}

			string[] arrayedNames = new string[names.Count];
			names.CopyTo(arrayedNames, 0);
			// The call is bound to the IList of string overload, since a string array implements
			// that interface.
			return CreateUniqueName(arrayedNames, nameBase);
		}

		//FXCOP: ArrayUtilities.CreateUniqueName
		/// <summary>
		/// Creates a new name equal to or starting with a given nameBase, but not existing in a given list of names.
		/// </summary>
		/// <param name="collection">List of names for don't same as new name.</param>
		/// <param name="nameBase">
		/// If it is possible, new name should equal to this nameBase,
		/// else new name should starts with this nameBase and ends with a number.
		/// </param>
		/// <returns>New name.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="collection"/> is a null reference (Nothing in Visual Basic).</exception>
		public static string CreateUniqueName(INamedItemCollection collection, string nameBase)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection), Strings.ArgumentNull);
			}

			if (nameBase == null)
			{
				throw new ArgumentNullException(nameof(nameBase), Strings.ArgumentNull);
			}

			// The first candidate is nameBase itself, then numbers from 1 upward. For names {"X",
			// "X1"} the result is "X2".
			int index = 1;
			string res = nameBase;
			while (true)
			{
				bool isContain = false;
				for (int i = 0; i < ((ICollection)collection).Count; i++)
				{
					if (res.Equals(collection.NameByIndex(i)))
					{
						isContain = true;
						break;
					}
				}

				if (isContain == false)
				{
					return res;
				}

				res = nameBase + index.ToString(CultureInfo.InvariantCulture);
				index++;
			}
		}

		//FXCOP:ArrayUtilities.CreateUniqueName
		/// <summary>
		/// Creates a new name equal to or starting with a given nameBase, but not existing in a given collection.
		/// </summary>
		/// <param name="collection">Contains names for don't same as new name (keys in this collection are names).</param>
		/// <param name="nameBase">If it is possible, new name should equal to this nameBase.</param>
		/// <returns>
		/// New name. new name should start with a <paramref name="nameBase"/>,
		/// but may be not with <paramref name="nameBase"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="collection"/> is a null reference (Nothing in Visual Basic).</exception>
		public static string CreateUniqueName<T>(IDictionary<string, T> collection, string nameBase)
		{
			if (collection == null)
			{
				throw new ArgumentNullException(nameof(collection), Strings.ArgumentNull);
			}

			if (nameBase == null)
			{
				throw new ArgumentNullException(nameof(nameBase), Strings.ArgumentNull);
			}

			int index = 1;
			string res = nameBase;
			// The same scheme applies, but the lookup uses the dictionary's own key comparer, so a
			// case-insensitive dictionary also rejects names that differ only in case.
			while (collection.ContainsKey(res))
			{
				res = nameBase + index.ToString(CultureInfo.InvariantCulture);
				index++;
			}

			return res;
		}

		//FXCOP:ArrayUtilities.BinarySearch
		/// <summary>
		/// Searches for the specified item between the specified array and returns the index of the item.
		/// </summary>
		/// <typeparam name="T">Type of the items.</typeparam>
		/// <param name="array">The sorted array.</param>
		/// <param name="item">The object to search for.</param>
		/// <param name="comparer">Comparer delegate to evaluate the items to compare.</param>
        /// <param name="middle">Resulting index.</param>
		/// <returns>if contain then true, else false.</returns>
		public static bool BinarySearch<T>(IList<T> array, T item, out int middle, Comparison<T> comparer)
		{
			// This is a half-open range [first, last). The list must be sorted in the order that
			// comparer gives, with comparer(item, element) > 0 meaning item sorts after element.
			int first = 0;
			int last = array.Count;

			// For an empty list last is 0, so the loop never runs and middle stays 0.
			middle = last / 2;

			while (last > first)
			{
				int compare = comparer(item, array[middle]);

				if (compare == 0)
				{
					return true;
				}

				if (compare > 0)
				{
					first = middle + 1;
				}
				else
				{
					last = middle;
				}

				// When no match is found, middle ends at first, the index where item would be
				// inserted to keep the order. For {1,3,5} and 4 it ends at 2.
				middle = (first + last) / 2;
			}
			return false;
		}

		//FXCOP:ArrayUtilities.Equals
		/// <summary>
		/// Equalses the specified first list.
		/// </summary>
		/// <typeparam name="T">Type of the members in the lists.</typeparam>
		/// <param name="firstList">The first list.</param>
		/// <param name="secondList">The second list.</param>
		/// <param name="comparer">The comparer.</param>
		/// <returns>If lists contains one element, the result also <value>true</value></returns>
		public static bool Equals<T>(this IList<T> firstList, IList<T> secondList, Comparison<T> comparer)
		{
			if (firstList == null)
			{
				return secondList == null;
			}

			if (secondList == null)
			{
				return false;
			}

			if (firstList.Count != secondList.Count)
			{
				return false;
			}

			if (comparer != null)
			{
				for (int i = 0; i < firstList.Count; i++)
				{
					if (comparer(firstList[i], secondList[i]) != 0)
					{
						return false;
					}
				}
			}
			else
			{
				for (int i = 0; i < firstList.Count; i++)
				{
					// Without a comparer, null equals only null, and other items use their own
					// Equals. Order matters in both branches.
					if (firstList[i] == null ? secondList[i] != null : !firstList[i].Equals(secondList[i]))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// True if the given collections both have exactly the same items.
		/// </summary>
		/// <typeparam name="T">Type of the members in the lists.</typeparam>
		/// <param name="firstList">The first list.</param>
		/// <param name="secondList">The second list.</param>
		/// <returns>True if the given collections both have exactly the same items.</returns>
		public static bool Equals<T>(this IList<T> firstList, IList<T> secondList)
		{
			// The null comparer routes to the element-wise Equals branch of the overload above.
			return Equals(firstList, secondList, null);
		}

		/// <summary>
		/// True if the given collections both have exactly the same items.
		/// </summary>
		/// <typeparam name="T">Type of the members in the lists.</typeparam>
		/// <param name="firstList">The first list.</param>
		/// <param name="secondList">The second list.</param>
		/// <returns>True if the given collections both have exactly the same items.</returns>
		public static bool Equals2<T>(IList<T> firstList, IList<T> secondList)
		{
			if (firstList == null)
			{
				return secondList == null;
			}

			if (secondList == null)
			{
				return false;
			}

			if (firstList.Count != secondList.Count)
			{
				return false;
			}

			// NB: this method is effectively n^2, which is too slow for long enough lists.
			List<T> itemsLeft = new List<T>(secondList);
			foreach (T item in firstList)
			{
				// try to find a match
				bool found = false;

				foreach (T itemRight in itemsLeft)
				{
					if (item == null && itemRight == null || item != null && itemRight != null && item.Equals(itemRight))
					{
						found = true;
						break;
					}
				}

				if (found)
				{
					// Remove takes out the first element that equals item under the default
					// comparer, which matches the loop above for non-null items.
					itemsLeft.Remove(item);
				}
				else
				{
					// could find an item in the right hand list that matched this one
					return false;
				}
			}

			// if there is anything left in the right hand list then they cannot be equal
			return true;
		}

		#region Move
		/// <summary>
		/// Moves the specified item in the list up or down.
		/// </summary>
		/// <typeparam name="T">Type of an item.</typeparam>
		/// <param name="list">List to move item in.</param>
		/// <param name="index">Index of an item to move.</param>
		/// <param name="isUp">
		/// <value>true</value> to move item up; <value>false</value> to move item down.
		/// </param>
		/// <returns><value>true</value> if move succeeded, otherwise - <value>false</value>.</returns>
		public static bool Move<T>(this IList<T> list, int index, bool isUp)
		{
			Constraints.ParameterNotNull(list, nameof(list));
			// An index outside the list throws, unlike the undo overloads, which return false for
			// a bad index.
			Constraints.CheckBounds(index, 0, list.Count - 1, nameof(index));

			int newIndex;
			if (!CanMove(list.Count, index, isUp, out newIndex))
			{
				return false;
			}

			MoveItem(list, index, newIndex);
			return true;
		}

		/// <summary>
		/// Moves the specified item in the list up or down.
		/// </summary>
		/// <typeparam name="T">Type of an item.</typeparam>
		/// <param name="list">List to move item in.</param>
		/// <param name="index">Index of an item to move.</param>
		/// <param name="isUp">
		/// <value>true</value> to move item up; <value>false</value> to move item down.
		/// </param>
		/// <param name="undoPolicy">Policy for undo log owner. <value>null</value> to use default user undo log.</param>
		/// <param name="collection">List to move item in.</param>
		/// <param name="handler">Event handler to raise after item is moved.</param>
		/// <returns><value>true</value> if move succeeded, otherwise - <value>false</value>.</returns>
		public static bool Move<T>(this IList<T> list, int index, bool isUp, UndoPolicy undoPolicy, IReorderingCollection collection, CollectionChangeEventHandler handler)
		{
			Constraints.ParameterNotNull(list, nameof(list));
			int newIndex;
			if (!CanMove(list.Count, index, isUp, out newIndex))
			{
				return false;
			}

			string transactionName = isUp
				? Strings.DataSourceUp
				: Strings.DataSourceDown;

			T item = list[index];
			// The transaction is created before the swap and committed only after the handler
			// runs. An exception on the way out leaves it uncommitted when it is disposed.
			using (Transaction command = ReorderingCollectionCommand.CreateTransaction((undoPolicy ?? UndoPolicy.Current), string.Format(CultureInfo.InvariantCulture, transactionName, item), collection, newIndex, isUp))
			{
				MoveItem(list, index, newIndex);
				// Refresh is raised with the item being moved as the element and the collection as
				// the sender.
				handler?.Invoke(collection, new CollectionChangeEventArgs(CollectionChangeAction.Refresh, item));

				command?.Commit();
			}

			return true;
		}

		/// <summary>
		/// Moves the specified item in the list up or down.
		/// </summary>
		/// <typeparam name="T">Type of an item.</typeparam>
		/// <param name="list">List to move item in.</param>
		/// <param name="index">Index of an item to move.</param>
		/// <param name="isUp">
		/// <value>true</value> to move item up; <value>false</value> to move item down.
		/// </param>
		/// <param name="undoPolicy">Policy for undo log owner. <value>null</value> to use default user undo log.</param>
		/// <param name="collection">List to move item in.</param>
		/// <param name="beforeChangedNotify">Action to run before item was changed.</param>
		/// <param name="afterChangedNotify">Action to run after item was changed.</param>
		/// <returns><value>true</value> if move succeeded, otherwise - <value>false</value>.</returns>
		public static bool Move<T>(this IList<T> list, int index, bool isUp, UndoPolicy undoPolicy, IReorderingCollection collection, Action<T, CollectionChangeAction> beforeChangedNotify, Action<T, CollectionChangeAction> afterChangedNotify)
		{
			Constraints.ParameterNotNull(list, nameof(list));
			int newIndex;
			if (!CanMove(list.Count, index, isUp, out newIndex))
			{
				return false;
			}

			string transactionName = isUp
				? Strings.DataSourceUp
				: Strings.DataSourceDown;

			T item = list[index];
			// The before-notification runs outside the transaction and ahead of the swap, so
			// handlers still see the old order.
			beforeChangedNotify?.Invoke(item, CollectionChangeAction.Refresh);
			using (Transaction command = ReorderingCollectionCommand.CreateTransaction((undoPolicy ?? UndoPolicy.Current), string.Format(CultureInfo.InvariantCulture, transactionName, item), collection, newIndex, isUp))
			{
				MoveItem(list, index, newIndex);
				afterChangedNotify?.Invoke(item, CollectionChangeAction.Refresh);

				command?.Commit();
			}

			return true;
		}

		/// <summary>
		/// Moves the specified item in the list up or down.
		/// </summary>
		/// <typeparam name="T">Type of an item.</typeparam>
		/// <param name="list">List to move item in.</param>
		/// <param name="index">Index of an item to move.</param>
		/// <param name="isUp">
		/// <value>true</value> to move item up; <value>false</value> to move item down.
		/// </param>
		/// <param name="undoPolicy">Policy for undo log owner. <value>null</value> to use default user undo log.</param>
		/// <param name="collection">List to move item in.</param>
		/// <returns><value>true</value> if move succeeded, otherwise - <value>false</value>.</returns>
		public static bool Move<T>(IList<T> list, int index, bool isUp, UndoPolicy undoPolicy, IReorderingCollection collection)
		{
			// The cast selects the event-handler overload; without it, passing null would be
			// ambiguous with the Action overload.
			return Move(list, index, isUp, undoPolicy, collection, (CollectionChangeEventHandler)null);
		}

		private static bool CanMove(int count, int index, bool isUp, out int newIndex)
		{
			// Up means toward index 0. For example, index 0 moving up gives -1, which is rejected,
			// and the last index moving down is rejected too.
			newIndex = isUp ? index - 1 : index + 1;
			return newIndex >= 0 && newIndex < count;
		}

		//FXCOP:ArrayUtilities.MoveItem
		/// <summary>
		/// Swaps two items of list.
		/// </summary>
		/// <typeparam name="T">Type of an item.</typeparam>
		/// <param name="list">List to move item in.</param>
		/// <param name="index">Index of an item to move.</param>
		/// <param name="newIndex">New index of an item to move.</param>
		private static void MoveItem<T>(this IList<T> list, int index, int newIndex)
		{
			// This is a swap of two adjacent slots, not an insert, so only these two positions
			// change.
			T tmp = list[index];
			list[index] = list[newIndex];
			list[newIndex] = tmp;
		}
		#endregion

		#region MoveItem

		/// <summary>
		/// Moves an item on <paramref name="shift"/>.
		/// </summary>
		/// <typeparam name="T">Type of an item.</typeparam>
		/// <param name="list">List with item to move.</param>
		/// <param name="item">Item to move.</param>
		/// <param name="shift">The new index of the item.</param>
		public static void MoveItem<T>(this IList<T> list, T item, int shift)
		{
			Constraints.ParameterNotNull(list, nameof(list));
			Constraints.ParameterNotNull(item, nameof(item));

			if (shift == 0)
			{
				return;
			}

			// A missing item is ignored silently. A target index outside the list throws from the
			// indexer, so callers check CanMoveItem first.
			int index = list.IndexOf(item);

			if (index == -1)
			{
				return;
			}

			// shift is an offset, not an index: the item trades places with the element shift
			// positions away, and the elements in between stay where they are.
			int newIndex = index + shift;
			T tmp = list[index];
			list[index] = list[newIndex];
			list[newIndex] = tmp;
		}

		/// <summary>
		/// Determines if the item can be moved.
		/// </summary>
		/// <typeparam name="T">Type of an item.</typeparam>
		/// <param name="list">List with item to move.</param>
		/// <param name="item">Item to move.</param>
		/// <param name="shift">The new index of the item.</param>
		/// <returns><value>true</value> if item can be moved, otherwise - <value>false</value>.</returns>
		public static bool CanMoveItem<T>(this IList<T> list, T item, int shift)
		{
			Constraints.ParameterNotNull(list, nameof(list));

			int index = list.IndexOf(item);

			if (index == -1)
			{
				return false;
			}

			int newIndex = index + shift;
			return (newIndex > -1 && newIndex < list.Count);
		}

		/// <summary>
		/// Moves an item on <paramref name="shift"/>.
		/// </summary>
		/// <param name="list">List with item to move.</param>
		/// <param name="item">Item to move.</param>
		/// <param name="shift">The new index of the item.</param>
		public static void MoveItem(this IList list, object item, int shift)
		{
			Constraints.ParameterNotNull(list, nameof(list));
			Constraints.ParameterNotNull(item, nameof(item));

			if (shift == 0)
			{
				return;
			}

			// For the non-generic list, IndexOf finds the first equal item, so with duplicates the
			// first occurrence is moved.
			int index = list.IndexOf(item);

			if (index == -1)
			{
				return;
			}

			int newIndex = index + shift;
			object tmp = list[index];
			list[index] = list[newIndex];
			list[newIndex] = tmp;
		}

		/// <summary>
		/// Determines if the item can be moved.
		/// </summary>
		/// <param name="list">List with item to move.</param>
		/// <param name="item">Item to move.</param>
		/// <param name="shift">The new index of the item.</param>
		/// <returns><value>true</value> if item can be moved, otherwise - <value>false</value>.</returns>
		public static bool CanMoveItem(this IList list, object item, int shift)
		{
			Constraints.ParameterNotNull(list, nameof(list));

			int index = list.IndexOf(item);

			if (index == -1)
			{
				return false;
			}

			// Returns true for a shift of 0 when the item is present.
			int newIndex = index + shift;
			return (newIndex > -1 && newIndex < list.Count);
		}
		#endregion

		//FXCOP: ArrayUtilities.CheckBounds
		/// <summary>
		/// Checks the index to be between zero and a count of <paramref name="list"/>.
		/// Throws <see cref="ArgumentOutOfRangeException"/> if not.
		/// </summary>
		/// <param name="list">List to check.</param>
		/// <param name="index">Index to check.</param>
		public static void CheckBounds<T>(this IList<T> list, int index)
		{
			Constraints.ParameterNotNull(list, nameof(list));

			// The valid range is 0 to Count-1, so any index on an empty list throws.
			if (index < 0 || index >= list.Count)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}
		}
	}
	#endregion
}
