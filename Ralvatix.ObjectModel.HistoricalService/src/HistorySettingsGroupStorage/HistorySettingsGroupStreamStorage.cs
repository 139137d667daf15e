/*
 * Base class for history settings group storages that keep each trend as a named stream inside one
 * stream service. Open checks its arguments, keeps the group and task queue, and asks the
 * subclass, through OpenStorageInternal, to create the service. The history source methods defined
 * here first check that the service exists, and some of them open and close it around their own
 * work. Close and Dispose both clear the shared m_storage field, after which those methods throw.
 * TrendStoragePathUtils resolves relative storage paths against the folder of the project item
 * file.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.DataBaseStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage;

using TypeCode = Ralvatix.Tools.AttributeValue.TypeCode;

#endregion

namespace Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage
{
	/// <summary>
	/// Base for storages built on a stream service. Open must run before any history source call,
	/// otherwise they throw InvalidOperationException.
	/// </summary>
	[Serializable]
	public abstract class HistorySettingsGroupStreamStorage : IHistorySettingsGroupStorage, IDisposable, ISerializable, ICloneable
	{
		#region Protected fields

		/// <summary>
		/// The stream service created by OpenStorageInternal; it is null before Open and after
		/// Close or Dispose, which is the state CheckStorageOpened tests.
		/// </summary>
		protected IStreamService m_storage;

		/// <summary>
		/// Passed to every trend created in OpenHistorySource, together with m_taskQueue.
		/// </summary>
		protected IHistorySettingsGroup m_group;

		protected TrendStorageTasksQueue m_taskQueue;

		#endregion

		#region IHistorySettingsGroupStorage Members

		public abstract Guid TypeId { get; }

		public abstract string GetHistorySourceLocation();

		public abstract void SetStoragePath(string storagePath);

		public abstract bool CheckStorageState(string groupName, Guid groupId, out string errorMessage);
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// The field is cleared before Close so a second Dispose does nothing.
			var storage = m_storage;

			if (storage != null)
			{
				m_storage = null;
				storage.Close();
			}
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Only validates info and adds no values, so derived classes must add their own state
		/// after calling it.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");
		}

		#endregion

		#region Protected methods

		protected abstract IStreamService OpenStorageInternal(string projectItemFileName, string storageId, AccessMode accessMode);

		#endregion

		#region Constructors

		protected HistorySettingsGroupStreamStorage()
		{
		}

		/// <summary>
		/// Restores nothing, so a deserialized storage has no service, group or queue until Open is
		/// called again.
		/// </summary>
		protected HistorySettingsGroupStreamStorage(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");
		}

		#endregion

		#region Public methods

		public virtual void Open(string projectItemFileName, IHistorySettingsGroup group, TrendStorageTasksQueue taskQueue, string storageId, AccessMode accessMode)
		{
			Constraints.CheckNotNullOrEmpty(projectItemFileName, "projectItemFileName");
			Constraints.CheckNotNull(group, "group");
			Constraints.CheckNotNull(taskQueue, "taskQueue");
			Constraints.CheckNotNullOrEmpty(storageId, "storageId");
			Constraints.CheckNotNull(accessMode, "accessMode");

			// The fields are assigned only after every check has passed, so a rejected call leaves
			// the previous state in place.
			m_group = group;
			m_taskQueue = taskQueue;
			// Only the service is created here; it is opened and closed around each operation.
			m_storage = OpenStorageInternal(projectItemFileName, storageId, accessMode);
		}

		/// <summary>
		/// Drops the reference without closing the service, unlike Dispose.
		/// </summary>
		public void Close()
		{
			m_storage = null;
		}

		public virtual IAttributeValueTrend OpenHistorySource(string id, TypeCode attributeType,
			AccessMode accessMode)
		{
			CheckStorageOpened();

			// The trend is given the shared service itself; this method does not open or close it.
			return AttributeValueTrendFactory.CreateStoredTrend(m_group, m_taskQueue, id, m_storage, attributeType);
		}

		public void CloseHistorySource(string id)
		{
			// Only verifies that Open was called; nothing is released per source.
			CheckStorageOpened();
		}

		public void DeleteHistorySource(string id)
		{
			CheckStorageOpened();

			// The delete goes straight to the service without this method opening or closing it.
			m_storage.DeleteStream(id);
		}

		public void ClearHistorySource(string id, TypeCode attributeType)
		{
			CheckStorageOpened();

			// The type code chooses T for the generic storage, e.g. TypeCode.Double calls
			// ClearStorage<Double>; an unlisted code throws before the service is touched.
			switch (attributeType)
			{
				case TypeCode.Byte:
					ClearStorage<byte>(id, attributeType);
					break;
				case TypeCode.Int16:
					ClearStorage<Int16>(id, attributeType);
					break;
				case TypeCode.Int32:
					ClearStorage<Int32>(id, attributeType);
					break;
				case TypeCode.Int64:
					ClearStorage<Int64>(id, attributeType);
					break;
				case TypeCode.Single:
					ClearStorage<Single>(id, attributeType);
					break;
				case TypeCode.Double:
					ClearStorage<Double>(id, attributeType);
					break;
				case TypeCode.Decimal:
					ClearStorage<Decimal>(id, attributeType);
					break;
				case TypeCode.Boolean:
					ClearStorage<bool>(id, attributeType);
					break;
				case TypeCode.DateTime:
					ClearStorage<DateTime>(id, attributeType);
					break;
				case TypeCode.String:
					ClearStorage<string>(id, attributeType);
					break;
				case TypeCode.Object:
					ClearStorage<object>(id, attributeType);
					break;
				default:
					throw new ArgumentOutOfRangeException("attributeType");
			}
		}

		/// <summary>
		/// Ignores all its arguments and always reports success with an empty message.
		/// </summary>
		public bool CheckHistorySettings(string groupName, Guid groupId, List<TagMetaData> tagsList, Guid projectItemId, out string troubleMessage)
		{
			troubleMessage = string.Empty;
			return true;
		}

		public virtual object Clone()
		{
			// A shallow copy: the clone shares the same service, group and queue references, so
			// Dispose on one closes the service the other still holds.
			return MemberwiseClone();
		}
		#endregion

		#region Private methods

		private void CheckStorageOpened()
		{
			if (m_storage == null)
			{
				throw new InvalidOperationException(Strings.StorageNotOpened);
			}
		}

		/// <summary>
		/// Errors while clearing are logged and swallowed; the service is always closed afterwards,
		/// even when Open failed.
		/// </summary>
		private void ClearStorage<T>(string id, TypeCode attributeType)
		{
			try
			{
				// ReadWrite is used whatever mode was passed to Open, because clearing writes to
				// the stream.
				m_storage.Open(AccessMode.ReadWrite);

				using (var stream = new TrendValueHistoryDataStorage<T>(id, m_storage, attributeType))
				{
					stream.Open();
					stream.Clear();
				}
			}
			catch (Exception ex)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
			finally
			{
				m_storage.Close();
			}
		}

		/// <summary>
		/// Returns an empty string when the storage is not opened or reading fails; the error is
		/// logged.
		/// </summary>
		public string GetStorageId()
		{
			var result = string.Empty;
			try
			{
				if (m_storage != null)
				{
					m_storage.Open(AccessMode.Read);
				}

				// When m_storage is null this call throws, and the catch below turns that into the
				// empty result.
				result = m_storage.GetStorageId();
			}
			catch (Exception ex)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
			finally
			{
				if (m_storage != null)
				{
					m_storage.Close();
				}
			}

			return result;
		}
		#endregion
	}

	#region TrendStoragePathUtils

	internal static class TrendStoragePathUtils
	{
		#region Public methods

		/// <summary>
		/// Rooted paths are returned as they are; others are joined to the project item's folder
		/// after its path macros are expanded.
		/// </summary>
		public static string GetAbsolutePath(string path, string projectItemFileName)
		{
			// Example: path "Reserve\Boiler.history" with project item "C:\Proj\Item.xml", after
			// macro processing leaves it unchanged, gives "C:\Proj\Reserve\Boiler.history".
			return
				System.IO.Path.IsPathRooted(path) ?
					path :
					System.IO.Path.Combine(
						System.IO.Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(projectItemFileName)),
						path);
		}

		#endregion
	}

	#endregion
}
