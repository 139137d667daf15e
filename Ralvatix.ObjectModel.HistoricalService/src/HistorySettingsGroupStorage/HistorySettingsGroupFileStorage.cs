/*
 * Keeps a history settings group's trends as files inside one folder. The folder path is stored
 * and serialized as FolderPath, resolved against the project item file on open, created if absent,
 * and wrapped in a FileStorage. The factory names the folder after the group, with a Reserve
 * subfolder for the reserve copy.
 */
#region Using directives

using System;
using System.IO;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;

using Ralvatix.ObjectModel.HistoricalService.Resources;

#endregion

namespace Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupStorage
{
	#region HistorySettingsGroupFileStorage

	[Serializable]
	internal sealed class HistorySettingsGroupFileStorage : HistorySettingsGroupStreamStorage, ICloneable
	{
		#region Public fields

		/// <summary>
		/// Relative or absolute folder path, also returned by GetHistorySourceLocation.
		/// </summary>
		public string FolderPath { get; set; }

		#endregion

		#region Public methods

		public override string GetHistorySourceLocation()
		{
			return FolderPath;
		}

		public override void SetStoragePath(string storagePath)
		{
			Constraints.CheckNotNullOrEmpty(storagePath, "storagePath");

			// Unlike the compound storage, no extension is required. A path ending in a separator,
			// such as "Data\\", has an empty file name and is ignored, as are invalid paths.
			if (PathUtilities.CheckPath(storagePath)
				&& !string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(Path.GetFileName(storagePath))))
			{
				FolderPath = storagePath;
			}
		}

		/// <summary>
		/// Performs no check and always reports success with an empty message.
		/// </summary>
		public override bool CheckStorageState(string groupName, Guid groupId, out string message)
		{
			message = string.Empty;

			return true;
		}

		/// <summary>
		/// MemberwiseClone gives a shallow copy, so any reference fields from the base class are
		/// shared with the original.
		/// </summary>
		public new object Clone()
		{
			return MemberwiseClone();
		}
		#endregion

		#region Protected methods

		protected override IStreamService OpenStorageInternal(string projectItemFileName, string storageId, AccessMode accessMode)
		{
			// The folder is created before FileStorage is built over it.
			var folderName = TrendStoragePathUtils.GetAbsolutePath(FolderPath, projectItemFileName);

			if (!Directory.Exists(folderName))
			{
				Directory.CreateDirectory(folderName);
			}

			return new FileStorage(folderName);
		}

		#endregion

		#region Constructors

		public HistorySettingsGroupFileStorage(string folderPath)
		{
			Constraints.CheckNotNullOrEmpty(folderPath, "FolderPath");
			FolderPath = folderPath;
		}

		/// <summary>
		/// Unlike the public constructor, no empty check is applied to the deserialized folder
		/// path.
		/// </summary>
		private HistorySettingsGroupFileStorage(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			FolderPath = info.GetString("FolderPath");
		}

		#endregion

		#region ISerializable Members

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("FolderPath", FolderPath);
		}

		#endregion

		#region IHistorySettingsGroupStorage Members

		public static readonly Guid StorageTypeId = new Guid("{74FD420F-F423-4d90-A998-222AB55112EC}");

		public override Guid TypeId
		{
			get { return StorageTypeId; }
		}

		#endregion
	}
	#endregion

	#region HistorySettingsGroupFileStorageFactory

	internal sealed class HistorySettingsGroupFileStorageFactory : IHistorySettingGroupStorageFactory
	{
		#region IHistorySettingGroupStorageFactory Members

		public Guid Id
		{
			get { return HistorySettingsGroupFileStorage.StorageTypeId; }
		}

		/// <summary>
		/// A group named Pumps maps to folder "Pumps", and its reserve maps to "Reserve\\Pumps".
		/// </summary>
		public IHistorySettingsGroupStorage Create(IHistorySettingsGroup group)
		{
			return new HistorySettingsGroupFileStorage(group.Name);
		}

		public IHistorySettingsGroupStorage CreateReserve(IHistorySettingsGroup group)
		{
			return new HistorySettingsGroupFileStorage("Reserve\\" + group.Name);
		}

		public string UserFriendlyName
		{
			get { return Strings.FileStorage; }
		}

		public IHistorySettingsGroupStorageControl CreateControl(IServiceProvider provider)
		{
			return new Design.SettingsGroupFileStorageControl(provider);
		}

		public bool UseReserveStorage
		{
			get { return true; }
		}

		public bool UseStorageSizeConstraints { get; }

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
