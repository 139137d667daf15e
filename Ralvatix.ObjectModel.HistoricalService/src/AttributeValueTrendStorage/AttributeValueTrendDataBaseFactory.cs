/*
 * Turns an attribute type code into a trend whose generic argument matches that type, in one of
 * three forms: stored, online or null. Every case pairs a storage of T with a converter that turns
 * an AttributeValue into a TrendValue<T> through the matching As accessor. A stored trend gets its
 * storage from CreateStorage, which reads the history settings and then builds the storage's
 * constraints and formatter in a fixed order. The three public methods cover the same ten type
 * codes, and each throws for any other code. Only the stored double case goes through a helper
 * that puts a gateway between the trend and the task queue.
 */
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using System;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage
{
	/// <summary>
	/// Builds a typed trend for an attribute type code. The type decides the generic argument, the
	/// storage formatter and the value converter. Any type not listed throws NotSupportedException.
	/// </summary>
	internal static class AttributeValueTrendDataBaseFactory
	{
		/// <summary>
		/// The settings group is used twice: CreateStorage reads its depth, point and file size
		/// limits, and its BufferSizeInPoints is passed to every stored trend. The id, container
		/// and type code go only to the storage constructor.
		/// </summary>
		public static IAttributeValueTrend CreateStoredTrend(IHistorySettingsGroup settingsGroup, TrendStorageTasksQueue tasksQueue, string id, ITrendStorageContainer container, Ralvatix.Tools.AttributeValue.TypeCode attributeType)
		{
			// In each case the trend's generic argument, the CreateStorage type argument and the
			// converter's TrendValue type must be the same type. For example, Int16 uses short in
			// all three places. Adding a type code means adding a matching case here, in
			// CreateOnlineTrend and in CreateNullTrend.
			switch (attributeType)
			{
				case Ralvatix.Tools.AttributeValue.TypeCode.Byte:
					return new StoredAttributeValueTrend<byte>(CreateStorage<byte>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToByteTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int16:
					return new StoredAttributeValueTrend<short>(CreateStorage<short>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToShortTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int32:
					return new StoredAttributeValueTrend<int>(CreateStorage<int>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToIntTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int64:
					return new StoredAttributeValueTrend<long>(CreateStorage<long>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToLongTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Single:
					return new StoredAttributeValueTrend<float>(CreateStorage<float>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToSingleTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Double:
					// Double is the only case that does not build its trend inline. The trend is
					// built by the helper so the same storage can also be wrapped by the gateway.
					return GetDoubleStoredAttributeValueTrend(settingsGroup, id, container, attributeType, tasksQueue);
				case Ralvatix.Tools.AttributeValue.TypeCode.Decimal:
					return new StoredAttributeValueTrend<decimal>(CreateStorage<decimal>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToDecimalTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Boolean:
					return new StoredAttributeValueTrend<bool>(CreateStorage<bool>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToBoolTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.DateTime:
					return new StoredAttributeValueTrend<DateTime>(CreateStorage<DateTime>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToDateTimeTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.String:
					return new StoredAttributeValueTrend<string>(CreateStorage<string>(settingsGroup, id, container, attributeType), tasksQueue, settingsGroup.BufferSizeInPoints, ToStringTrendValue, attributeType);
				default:
					// Undefined, and any code not listed above, ends here, so no trend is built
					// for an unknown type. The message is the parameter name, not a formatted
					// resource string.
					throw new NotSupportedException("attributeType");
			}
		}

		/// <summary>
		/// Only doubles write through a gateway that wraps the storage and the task queue. The
		/// other types hand the queue straight to the trend. The same storage instance is given to
		/// both the gateway and the trend.
		/// </summary>
		private static IAttributeValueTrend GetDoubleStoredAttributeValueTrend(IHistorySettingsGroup settingsGroup, string id, ITrendStorageContainer container, Ralvatix.Tools.AttributeValue.TypeCode attributeType, TrendStorageTasksQueue tasksQueue)
		{
			// The storage is built once and the local is used twice, so the gateway and the trend
			// share one storage.
			TrendValueHistoryDataStorageFromDataBase<double> trendValueHistoryDataStorageFromDataBase = CreateStorage<double>(settingsGroup, id, container, attributeType);
			TrendStorageQueueGatewayToDataBaseStorage<TrendValue<double>> gateway = new TrendStorageQueueGatewayToDataBaseStorage<TrendValue<double>>(trendValueHistoryDataStorageFromDataBase, tasksQueue);
			// The second argument is the gateway, where every other stored case passes tasksQueue
			// itself.
			return new StoredAttributeValueTrend<double>(trendValueHistoryDataStorageFromDataBase, gateway, settingsGroup.BufferSizeInPoints, ToDoubleTrendValue, attributeType);
		}

		/// <summary>
		/// In-memory trend holding at most capacity points under the given id. Nothing is written
		/// to disk.
		/// </summary>
		public static IAttributeValueTrend CreateOnlineTrend(string id, int capacity, Ralvatix.Tools.AttributeValue.TypeCode attributeType)
		{
			// No settings or task queue are used here. The id and capacity go only to the memory
			// storage, and each call builds a new storage.
			switch (attributeType)
			{
				case Ralvatix.Tools.AttributeValue.TypeCode.Byte:
					return new OperativeAttributeValueTrend<byte>(new AttributeValueMemoryStorage<byte>(id, capacity), ToByteTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int16:
					return new OperativeAttributeValueTrend<short>(new AttributeValueMemoryStorage<short>(id, capacity), ToShortTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int32:
					return new OperativeAttributeValueTrend<int>(new AttributeValueMemoryStorage<int>(id, capacity), ToIntTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int64:
					return new OperativeAttributeValueTrend<long>(new AttributeValueMemoryStorage<long>(id, capacity), ToLongTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Single:
					return new OperativeAttributeValueTrend<float>(new AttributeValueMemoryStorage<float>(id, capacity), ToSingleTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Double:
					// Unlike the stored path, double needs no gateway here, since there is no
					// queue.
					return new OperativeAttributeValueTrend<double>(new AttributeValueMemoryStorage<double>(id, capacity), ToDoubleTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Decimal:
					return new OperativeAttributeValueTrend<decimal>(new AttributeValueMemoryStorage<decimal>(id, capacity), ToDecimalTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Boolean:
					return new OperativeAttributeValueTrend<bool>(new AttributeValueMemoryStorage<bool>(id, capacity), ToBoolTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.DateTime:
					return new OperativeAttributeValueTrend<DateTime>(new AttributeValueMemoryStorage<DateTime>(id, capacity), ToDateTimeTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.String:
					return new OperativeAttributeValueTrend<string>(new AttributeValueMemoryStorage<string>(id, capacity), ToStringTrendValue, attributeType);
				default:
					// The message is formatted from a resource string with the rejected type code,
					// so the log shows which code was refused.
					throw new NotSupportedException(string.Format(Strings.AttributeValueTypeNotSupported, attributeType));
			}
		}

		/// <summary>
		/// A trend of the right type backed by storage that holds nothing, for attributes that keep
		/// no history.
		/// </summary>
		public static IAttributeValueTrend CreateNullTrend(Ralvatix.Tools.AttributeValue.TypeCode attributeType)
		{
			// No id, capacity or settings are taken. A new empty storage is built on every call,
			// and the converter and type code are still passed so the trend keeps its type.
			switch (attributeType)
			{
				case Ralvatix.Tools.AttributeValue.TypeCode.Byte:
					return new OperativeAttributeValueTrend<byte>(new NullAttributeValueStorage<byte>(), ToByteTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int16:
					return new OperativeAttributeValueTrend<short>(new NullAttributeValueStorage<short>(), ToShortTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int32:
					return new OperativeAttributeValueTrend<int>(new NullAttributeValueStorage<int>(), ToIntTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Int64:
					return new OperativeAttributeValueTrend<long>(new NullAttributeValueStorage<long>(), ToLongTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Single:
					return new OperativeAttributeValueTrend<float>(new NullAttributeValueStorage<float>(), ToSingleTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Double:
					return new OperativeAttributeValueTrend<double>(new NullAttributeValueStorage<double>(), ToDoubleTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Decimal:
					return new OperativeAttributeValueTrend<decimal>(new NullAttributeValueStorage<decimal>(), ToDecimalTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.Boolean:
					return new OperativeAttributeValueTrend<bool>(new NullAttributeValueStorage<bool>(), ToBoolTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.DateTime:
					return new OperativeAttributeValueTrend<DateTime>(new NullAttributeValueStorage<DateTime>(), ToDateTimeTrendValue, attributeType);
				case Ralvatix.Tools.AttributeValue.TypeCode.String:
					return new OperativeAttributeValueTrend<string>(new NullAttributeValueStorage<string>(), ToStringTrendValue, attributeType);
				default:
					// The same type codes as the other two methods are rejected here, including
					// Undefined.
					throw new NotSupportedException("attributeType");
			}
		}

		/// <summary>
		/// Limits must be set before CreateConstraintsInternal, which builds the constraints from
		/// them. The formatter is created last, for the type T being stored. Limits switched off in
		/// the settings keep the storage defaults.
		/// </summary>
		private static TrendValueHistoryDataStorageFromDataBase<T> CreateStorage<T>(IHistorySettingsGroup settingsGroup, string id, ITrendStorageContainer streamService, Ralvatix.Tools.AttributeValue.TypeCode attributeType)
		{
			// The type code is passed to the constructor before any limit is set, so the storage
			// knows its attribute type from the start.
			TrendValueHistoryDataStorageFromDataBase<T> trendValueHistoryDataStorageFromDataBase = new TrendValueHistoryDataStorageFromDataBase<T>(id, streamService, attributeType);
			// The three flags are independent, so any combination of the day, point and file size
			// limits can be on at once, including none.
			if (settingsGroup.ConstrainTrendDepthByDays)
			{
				// For example, TrendDepthInDays = 30 gives a depth of 30 whole days.
				trendValueHistoryDataStorageFromDataBase.DepthConstraint = new TimeSpan(settingsGroup.TrendDepthInDays, 0, 0, 0);
			}
			// With this flag off, Capacity is not assigned here, so the point count limit is
			// whatever the storage holds by default.
			if (settingsGroup.ConstrainTrendDepthByPoints)
			{
				trendValueHistoryDataStorageFromDataBase.Capacity = settingsGroup.TrendDepthInPoints;
			}
			if (settingsGroup.ConstrainTrendFileSize)
			{
				// The size is in megabytes, which is how the storage converts it when it checks
				// the limit.
				trendValueHistoryDataStorageFromDataBase.FileSize = settingsGroup.TrendFileSize;
			}
			trendValueHistoryDataStorageFromDataBase.CreateConstraintsInternal();
			// The formatter comes from the storage's own CreateFormatter with the same T as the
			// storage, so the type that is written and the type that is read stay the same.
			trendValueHistoryDataStorageFromDataBase.Formatter = trendValueHistoryDataStorageFromDataBase.CreateFormatter<T>();
			return trendValueHistoryDataStorageFromDataBase;
		}

		/// <summary>
		/// All converters stamp the point with the value's LastChangingTime and keep its quality.
		/// Out-of-order checks therefore follow the source change time.
		/// </summary>
		private static TrendValue<byte> ToByteTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			// AsByte is read the same way for every call, whatever type the AttributeValue
			// actually holds. Only the case chosen in the factory switches ensures that the
			// accessor matches the attribute type.
			return new TrendValue<byte>(value.LastChangingTime, value.Quality, value.AsByte);
		}

		private static TrendValue<short> ToShortTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			return new TrendValue<short>(value.LastChangingTime, value.Quality, value.AsInt16);
		}

		private static TrendValue<int> ToIntTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			return new TrendValue<int>(value.LastChangingTime, value.Quality, value.AsInt32);
		}

		private static TrendValue<long> ToLongTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			return new TrendValue<long>(value.LastChangingTime, value.Quality, value.AsInt64);
		}

		private static TrendValue<float> ToSingleTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			// The Single type code maps to float through AsSingle, and the factories pair it with
			// a float trend and a float storage.
			return new TrendValue<float>(value.LastChangingTime, value.Quality, value.AsSingle);
		}

		private static TrendValue<double> ToDoubleTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			return new TrendValue<double>(value.LastChangingTime, value.Quality, value.AsDouble);
		}

		private static TrendValue<decimal> ToDecimalTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			return new TrendValue<decimal>(value.LastChangingTime, value.Quality, value.AsDecimal);
		}

		private static TrendValue<bool> ToBoolTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			return new TrendValue<bool>(value.LastChangingTime, value.Quality, value.AsBoolean);
		}

		private static TrendValue<DateTime> ToDateTimeTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			// This point carries two DateTime values. LastChangingTime becomes the point's
			// timestamp, and AsDateTime is the stored payload.
			return new TrendValue<DateTime>(value.LastChangingTime, value.Quality, value.AsDateTime);
		}

		private static TrendValue<string> ToStringTrendValue(Ralvatix.Tools.AttributeValue value)
		{
			// Strings go through the same converter shape as the value types. The payload is
			// whatever AsString returns, with no further handling in this method.
			return new TrendValue<string>(value.LastChangingTime, value.Quality, value.AsString);
		}
	}
}
