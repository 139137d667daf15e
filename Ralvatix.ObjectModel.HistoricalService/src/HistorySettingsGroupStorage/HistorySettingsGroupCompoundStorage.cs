/*
 * Keeps a history settings group's trends as streams inside one compound file ending in .history,
 * and upgrades streams written in an older data format. Open stamps the file with the current
 * format version but keeps the version it found in m_version. OpenHistorySource uses that value to
 * convert each old stream on its first request, through FixFormatVersion, CopyStorageInternal and
 * CopyStorage<T>, and then passes the stream to the trend factory. m_storage is opened and closed
 * around the version check and around each conversion. The factory builds instances named after
 * the group, with a reserve copy under Reserve.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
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
	#region HistorySettingsGroupCompoundStorage

	[Serializable]
	internal sealed class HistorySettingsGroupCompoundStorage : HistorySettingsGroupStreamStorage
	{
		#region Private fields

		/// <summary>
		/// Checked by SetStoragePath and appended by the factory to group names.
		/// </summary>
		public const string FileExtention = ".history";

		private string m_filePath;

		/// <summary>
		/// Version read in Open before the file is restamped, so it still shows whether the file's
		/// streams predate AttributeValueQueueHeader.CurrentVersion.
		/// </summary>
		private int m_version;

		/// <summary>
		/// Ids already handled in this instance, so each stream is converted at most once.
		/// </summary>
		private readonly HashSet<string> m_convertedStreams = new HashSet<string>();

		#endregion

		#region Public methods

		public override void Open(string projectItemFileName, IHistorySettingsGroup group, TrendStorageTasksQueue taskQueue, string storageId, AccessMode accessMode)
		{
			base.Open(projectItemFileName, group, taskQueue, storageId, accessMode);

			// Assumes m_storage holds the CompoundStorage built by OpenStorageInternal.
			var compoundStorage = (CompoundStorage)m_storage;

			// Do it once in this place, not every stream access
			try
			{
				m_storage.Open(accessMode);

				m_version = compoundStorage.ReadVersionFormat();
				// A new file or one with another version is stamped with the current version,
				// while m_version keeps the old number for OpenHistorySource.
				if (compoundStorage.IsNew || m_version != AttributeValueQueueHeader.CurrentVersion)
				{
					// New version for new storage
					compoundStorage.WriteVersionFormat(AttributeValueQueueHeader.CurrentVersion);
				}
			}
			finally
			{
				m_storage.Close();
			}
		}

		/// <summary>
		/// In an existing file with an older version, each stream is converted on its first
		/// request. New files, files at the current version and ids already handled go straight to
		/// CreateStoredTrend.
		/// </summary>
		public override IAttributeValueTrend OpenHistorySource(string id, TypeCode attributeType,
			AccessMode accessMode)
		{
			// Update all old trends
			if (!((CompoundStorage)m_storage).IsNew && m_version != AttributeValueQueueHeader.CurrentVersion
				&& !m_convertedStreams.Contains(id))
			{
				try
				{
					m_storage.Open(accessMode);

					if (FixFormatVersion(id, m_storage, attributeType))
					{
						HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0,
							string.Format(Strings.PenDataFormatVersionChanged, id));
					}

					// Added even when FixFormatVersion returns false, so a failing stream is not
					// retried by this instance.
					m_convertedStreams.Add(id);
				}
				finally
				{
					m_storage.Close();
				}
			}

			return AttributeValueTrendFactory.CreateStoredTrend(m_group, m_taskQueue, id, m_storage, attributeType);
		}

		public override string GetHistorySourceLocation()
		{
			return m_filePath;
		}

		public override void SetStoragePath(string storagePath)
		{
			Constraints.CheckNotNullOrEmpty(storagePath, "storagePath");

			// Only a valid path with a nonempty name and exactly the .history extension is taken,
			// and anything else is ignored without error. For example "Data\\Pumps.history" is
			// accepted, ".history" is rejected for its empty name, and "Pumps.HISTORY" fails the
			// case-sensitive Equals.
			if (PathUtilities.CheckPath(storagePath)
				&& !string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(Path.GetFileName(storagePath)))
				&& storagePath != null && Path.GetExtension(storagePath).Equals(FileExtention))
			{
				m_filePath = storagePath;
			}
		}

		/// <summary>
		/// Performs no check: it always succeeds with an empty message.
		/// </summary>
		public override bool CheckStorageState(string groupName, Guid groupId, out string errorMessage)
		{
			errorMessage = string.Empty;

			return true;
		}

		#endregion

		#region Protected methods

		protected override IStreamService OpenStorageInternal(string projectItemFileName, string storageId, AccessMode accessMode)
		{
			// The parent directory is created so CompoundStorage can place the file there.
			var fileName = TrendStoragePathUtils.GetAbsolutePath(FilePath, projectItemFileName);

			var dir = Path.GetDirectoryName(fileName);
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			return new CompoundStorage(fileName, storageId, HistoricalServiceLog.Trace);
		}

		#endregion

		#region Constructors

		public HistorySettingsGroupCompoundStorage(string filePath)
		{
			Constraints.CheckNotNullOrEmpty(filePath, "filePath");
			FilePath = filePath;
		}

		/// <summary>
		/// Sets the field directly, so the setter's CheckPath test is not applied to deserialized
		/// paths.
		/// </summary>
		private HistorySettingsGroupCompoundStorage(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");

			m_filePath = info.GetString("FilePath");
		}

		#endregion

		#region Public properties

		public string FilePath
		{
			get
			{
				return m_filePath;
			}
			set
			{
				Constraints.CheckPath(value, "FilePath");
				m_filePath = value;
			}
		}

		#endregion

		#region ISerializable Members

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("FilePath", m_filePath);
		}

		#endregion

		#region IHistorySettingsGroupStorage Members

		/// <summary>
		/// Reported as the factory's Id as well as this storage's TypeId.
		/// </summary>
		public static readonly Guid StorageTypeId = new Guid("{49A10E9A-E813-45e2-A3CA-449DE08BE8A8}");

		public override Guid TypeId
		{
			get { return StorageTypeId; }
		}

		#endregion

		#region Object overrides

		/// <summary>
		/// Equality is by file path only.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as HistorySettingsGroupCompoundStorage;

			if (other == null)
			{
				return false;
			}

			return m_filePath == other.m_filePath;
		}

		public override int GetHashCode()
		{
			if (m_filePath == null)
			{
				return base.GetHashCode();
			}

			return m_filePath.GetHashCode();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Rewrites one stream into the current format. It reads the type code from the old header,
		/// copies the stream into a temporary one, deletes the original and renames the copy to the
		/// original id. Any exception is logged and returns false.
		/// </summary>
		private static bool FixFormatVersion(string streamId, IStreamService streamService, TypeCode attributeType)
		{
			try
			{
				TypeCode oldType;
				using (var reader = new BinaryReader(streamService.OpenStream(streamId)))
				{
					oldType = OldAttributeValueQueueHeader.GetTypeCode(reader);
				}

				if (attributeType != oldType)
				{
					HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0,
						string.Format(Strings.PenFixFormatSourceError, streamId));
					streamService.DeleteStream(streamId);
				}

				var tempStreamId = HistoryDataStreamStorage<TrendValue<object>>.GetNewStorageId(streamId, "_temp");
				CopyStorageInternal(streamService, streamId, tempStreamId, attributeType);

				// The original is removed first so the temporary stream can take its id.
				streamService.DeleteStream(streamId);
				streamService.RenameStream(tempStreamId, streamId);

				return true;
			}
			catch (Exception ex)
			{
				HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
				return false;
			}
		}

		/// <summary>
		/// Maps the type code to the CLR element type. Other codes throw
		/// ArgumentOutOfRangeException, which FixFormatVersion logs as a failure.
		/// </summary>
		private static void CopyStorageInternal(IStreamService streamService, string streamId, string tempStreamId, TypeCode attributeType)
		{
			switch (attributeType)
			{
				case TypeCode.Byte:
					CopyStorage<byte>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Int16:
					CopyStorage<Int16>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Int32:
					CopyStorage<Int32>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Int64:
					CopyStorage<Int64>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Single:
					CopyStorage<Single>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Double:
					CopyStorage<Double>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Decimal:
					CopyStorage<Decimal>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Boolean:
					CopyStorage<bool>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.DateTime:
					CopyStorage<DateTime>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.String:
					CopyStorage<string>(streamService, streamId, tempStreamId, attributeType);
					break;
				case TypeCode.Object:
					CopyStorage<object>(streamService, streamId, tempStreamId, attributeType);
					break;
				default:
					throw new ArgumentOutOfRangeException("attributeType");
			}
		}

		/// <summary>
		/// Opens the source with the extra true argument, creates the target with the attribute
		/// type from the source header, and copies across with CopyTo. Both are disposed before the
		/// caller deletes and renames streams.
		/// </summary>
		private static void CopyStorage<T>(IStreamService streamService, string streamId, string tempStreamId, TypeCode attributeType)
		{
			using (var farcry = new TrendValueHistoryDataStorage<T>(streamId, streamService, attributeType, true))
			{
				farcry.Open();

				using (var seti = new TrendValueHistoryDataStorage<T>(tempStreamId, streamService, farcry.Header.AttributeType))
				{
					seti.Open();

					farcry.CopyTo(seti);
				}
			}
		}

		#endregion
	}

	#endregion

	#region HistorySettingsGroupCompoundStorageFactory

	/// <summary>
	/// A group named Pumps gets "Pumps.history", and its reserve gets "Reserve\\Pumps.history".
	/// </summary>
	internal sealed class HistorySettingsGroupCompoundStorageFactory : IHistorySettingGroupStorageFactory
	{
		#region IHistorySettingGroupStorageFactory Members

		public Guid Id
		{
			get { return HistorySettingsGroupCompoundStorage.StorageTypeId; }
		}

		public IHistorySettingsGroupStorage Create(IHistorySettingsGroup group)
		{
			return new HistorySettingsGroupCompoundStorage(group.Name + HistorySettingsGroupCompoundStorage.FileExtention);
		}

		public IHistorySettingsGroupStorage CreateReserve(IHistorySettingsGroup group)
		{
			return new HistorySettingsGroupCompoundStorage("Reserve\\" + group.Name + HistorySettingsGroupCompoundStorage.FileExtention);
		}

		public string UserFriendlyName
		{
			get { return Strings.CompoundStorage; }
		}

		public IHistorySettingsGroupStorageControl CreateControl(IServiceProvider provider)
		{
			return new Design.SettingsGroupCompoundStorageControl(provider);
		}

		public bool UseReserveStorage
		{
			get { return true; }
		}

		public bool UseStorageSizeConstraints
		{
			get { return true; }
		}

		/// <summary>
		/// Always true, so GetRegisteredFactories lists this factory whenever it is registered.
		/// </summary>
		public bool Check()
		{
			return true;
		}

		#endregion

		#region Object overrides

		public override string ToString()
		{
			return UserFriendlyName;
		}

		#endregion
	}

	#endregion
}
