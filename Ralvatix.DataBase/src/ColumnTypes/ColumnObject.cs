/*
 * Keeps one untyped object per table row and converts it on demand to the requested scalar type.
 * When the column description asks for an index, a dictionary from each non-null value's hash code
 * to its row is kept alongside the cells. Every write goes through SetObject and SetStripValue,
 * which add the new key before changing the cell and drop the old key afterwards. Operations that
 * replace or shorten the cells rebuild the dictionary. Keys are hash codes, so two values count as
 * the same key whenever their hash codes match.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.Resources;
namespace Ralvatix.DataBase.ColumnTypes
{
	public class ColumnObject : Column
	{
		/// <summary>
		/// One slot per row, with null meaning an empty cell; its count is the column's row count.
		/// </summary>
		private ArrayList _strip;
		/// <summary>
		/// Null unless the description requests an index; maps a value's hash code to the single
		/// row holding it, and null cells are never entered.
		/// </summary>
		private readonly Dictionary<int, int> _valueToIndexMap;
		public ColumnObject(Table table, ColumnDescription description)
			: base(table, description)
		{
			_strip = new ArrayList(Table.Rows);
			if (description.IsCreateIndex)
			{
				_valueToIndexMap = new Dictionary<int, int>(Table.Rows);
			}
			for (int i = 0; i < Table.Rows; ++i)
			{
				_strip.Add(null);
			}
		}
		/// <summary>
		/// Growing appends null cells, which need no index entries. Shrinking drops the tail rows
		/// and rebuilds the index so keys of removed rows go away; e.g. going from 5 rows to 3
		/// removes rows 3 and 4 and their keys.
		/// </summary>
		public override void ChangeRows(int value)
		{
			if (value == _strip.Count)
				return;
			if (value > _strip.Count)
			{
				for (int i = _strip.Count; i < value; ++i)
					_strip.Add(null);
			}
			else if (value < _strip.Count)
			{
				_strip.RemoveRange(value, _strip.Count - value);
				BuildValueToIndexMap();
			}
			IsDirty = true;
		}
		public override void AddCell()
		{
			_strip.Add(null);
			IsDirty = true;
		}
		/// <summary>
		/// Only another ColumnObject is accepted. Its cells go into a new list, so later inserts or
		/// removals in either list do not affect the other, and the index is rebuilt from the
		/// copied values.
		/// </summary>
		public override void ImportData(Column sourceColumn)
		{
			if (sourceColumn as ColumnObject == null)
				throw new ArgumentException(
					Strings.SourceMustBeValidColumnType.Format(GetType().FullName), "sourceColumn");
			_strip = new ArrayList(((ColumnObject)sourceColumn)._strip);
			BuildValueToIndexMap();
		}
		protected override void LoadDataImpl(BinaryReader writer, int version)
		{
			_strip = new ArrayList(Table.Rows);
			for (int i = 0; i < Table.Rows; ++i)
			{
				_strip.Add(null);
			}
			BuildValueToIndexMap();
		}
		protected override void SaveDataImpl(BinaryWriter writer)
		{
		}
		public override bool Set(int index, bool value)
		{
			return SetObject(index, value);
		}

		/// <summary>
		/// Every getter returns the type's default (false, MinValue, 0, Empty) for a null cell, a
		/// value it cannot convert or a failed conversion, and never throws for those.
		/// </summary>
		public override bool GetBoolean(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return false;
			// Only IConvertible values are tried with the invariant culture, so a string cell
			// "True" yields true, while "yes" throws inside ChangeType and yields false;
			// non-convertible values fall through to false.
			if (value is IConvertible)
			{
				try
				{
					return (bool)Convert.ChangeType(value, typeof(bool), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToBoolean.Format(exc));
					}
					return false;
				}
			}
			return false;
		}
		public override bool Set(int index, DateTime value)
		{
			return SetObject(index, value);
		}
		public override DateTime GetDateTime(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return DateTime.MinValue;
			if (value is IConvertible)
			{
				try
				{
					return (DateTime)Convert.ChangeType(value, typeof(DateTime), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToDateTime.Format(exc));
					}
					return DateTime.MinValue;
				}
			}
			return DateTime.MinValue;
		}
		public override bool Set(int index, decimal value)
		{
			return SetObject(index, value);
		}
		public override decimal GetDecimal(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return 0m;
			if (value is IConvertible)
			{
				try
				{
					return (decimal)Convert.ChangeType(value, typeof(decimal), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToDecimal.Format(exc));
					}
					return 0m;
				}
			}
			return 0m;
		}
		public override bool Set(int index, double value)
		{
			return SetObject(index, value);
		}
		public override double GetDouble(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return 0;
			if (value is IConvertible)
			{
				try
				{
					return (double)Convert.ChangeType(value, typeof(double), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToDouble.Format(exc));
					}
					return 0;
				}
			}
			return 0;
		}
		public override bool Set(int index, Guid value)
		{
			return SetObject(index, value);
		}
		public override Guid GetGuid(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return Guid.Empty;
			// Guid does not implement IConvertible, so a stored Guid is returned directly before
			// the conversion path is tried.
			if (value is Guid)
				return (Guid)value;
			if (value is IConvertible)
			{
				try
				{
					return (Guid)Convert.ChangeType(value, typeof(Guid), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToGuid.Format(exc));
					}
					return Guid.Empty;
				}
			}
			return Guid.Empty;
		}
		public override bool Set(int index, int value)
		{
			return SetObject(index, value);
		}
		public override int GetInt32(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return 0;
			if (value is IConvertible)
			{
				try
				{
					return (int)Convert.ChangeType(value, typeof(int), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToInt.Format(exc));
					}
					return 0;
				}
			}
			return 0;
		}
		public override bool Set(int index, long value)
		{
			return SetObject(index, value);
		}
		public override long GetInt64(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return 0;
			if (value is IConvertible)
			{
				try
				{
					return (long)Convert.ChangeType(value, typeof(long), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToLong.Format(exc));
					}
					return 0;
				}
			}
			return 0;
		}
		public override bool Set(int index, string value)
		{
			return SetObject(index, value);
		}
		public override string GetString(int index)
		{
			object value;
			if ((value = _strip[index]) == null)
				return string.Empty;
			// Convertible values such as numbers are formatted with the invariant culture, e.g.
			// 1.5 gives "1.5" whatever the current culture is.
			if (value is IConvertible)
			{
				try
				{
					return (string)Convert.ChangeType(value, typeof(string), CultureInfo.InvariantCulture);
				}
				catch (Exception exc)
				{
					if (Log.System.Switch.ShouldTrace(TraceEventType.Information))
					{
						Log.System.TraceData(TraceEventType.Information, 0,
							Strings.ErrorConvertingObjectToString.Format(exc));
					}
					return string.Empty;
				}
			}
			else
			{
				// Non-convertible values such as a Guid or a custom object use their own ToString
				// instead of returning the empty string.
				return value.ToString();
			}
		}
		public override bool Set(int index, object value)
		{
			return SetObject(index, value);
		}
		public override object GetObject(int index)
		{
			return _strip[index];
		}
		/// <summary>
		/// Looks up by hash code, so it returns the row of any stored value whose hash equals the
		/// argument's, or -1 when none does; throws when the column has no index.
		/// </summary>
		public int FindIndexByValue(object value)
		{
			if (_valueToIndexMap == null)
				throw new InvalidOperationException(Strings.ColumnIsNotIndexed);
			int resIndex;
			if (!_valueToIndexMap.TryGetValue(value.GetHashCode(), out resIndex))
				return -1;
			return resIndex;
		}
		/// <summary>
		/// Returns true only when the cell was written. With an index, a value whose hash is not
		/// yet a key is written at once. Otherwise the value is written only if object.Equals says
		/// it differs from the cell, and a hash already held by another row then makes
		/// SetStripValue throw DataBaseException.
		/// </summary>
		private bool SetObject(int index, object value)
		{
			if (_valueToIndexMap != null && !ValueExistInHashtable(value.GetHashCode()))
			{
				SetStripValue(value, index);
				return true;
			}
			else if (!object.Equals(_strip[index], value))
			{
				SetStripValue(value, index);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Clears and refills the index from every non-null cell in row order; two cells with equal
		/// hash codes make AddKeyValue throw DataBaseException. Does nothing for an unindexed
		/// column.
		/// </summary>
		private void BuildValueToIndexMap()
		{
			if (_valueToIndexMap == null)
				return;
			int rowCount = _strip.Count;
			_valueToIndexMap.Clear();
			for(int i = 0; i < rowCount; ++i)
			{
				if (_strip[i] != null)
					AddKeyValue(_strip[i].GetHashCode(), i);
			}
		}
		/// <summary>
		/// Re-adding a key for the row that already owns it is allowed, so rewriting an equal-hash
		/// value in place does not throw.
		/// </summary>
		private void AddKeyValue(int key, int index)
		{
			if (_valueToIndexMap != null)
			{
				int foundIndex;
				if (_valueToIndexMap.TryGetValue(key, out foundIndex) && foundIndex != index)
					throw new DataBaseException(Utilities.PrepareColumnTraceEvent(this, Strings.NotUniqKeyAdded));
				_valueToIndexMap[key] = index;
			}
		}
		/// <summary>
		/// The new key is added before anything else changes, so a duplicate throws while the cell
		/// and the index are still intact.
		/// </summary>
		private void SetStripValue(object value, int index)
		{
			object oldValue = _strip[index];
			if (value != null)
				AddKeyValue(value.GetHashCode(), index);
			int oldIndex;
			// The old key is removed only when the cell held a value, its hash differs from the
			// new one (an equal hash was just rebound to this row), and the key still points to
			// this row, so another row's entry is never dropped.
			if (_valueToIndexMap != null && oldValue != null
				&& (value == null || oldValue.GetHashCode() != value.GetHashCode())
				&& _valueToIndexMap.TryGetValue(oldValue.GetHashCode(), out oldIndex) && oldIndex == index)
				_valueToIndexMap.Remove(oldValue.GetHashCode());
			_strip[index] = value;
			IsDirty = true;
		}
		private bool ValueExistInHashtable(int valueHash)
		{
			bool rtn = false;
			if (_valueToIndexMap == null)
				return rtn;
			return _valueToIndexMap.ContainsKey(valueHash);
		}
	}
}
