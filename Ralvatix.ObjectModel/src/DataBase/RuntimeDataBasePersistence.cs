/*
 * Works with the compound file at one fixed path: it creates the file, loads a DataStore from it,
 * or saves a DataStore's structure, data or both. The path is checked once in the constructor.
 * Each load or save call opens the file anew and disposes the storage before returning.
 */
using System;
using System.IO;
using Ralvatix.DataBase;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataBase
{
	internal class RuntimeDataBasePersistence
	{
		private readonly string _fullFilePath;

		public RuntimeDataBasePersistence(string fullFilePath)
		{
			Constraints.CheckNotNullOrEmpty(fullFilePath, "fullFilePath");

			if (!PathUtilities.IsValidPath(fullFilePath))
			{
				throw new ArgumentException(Strings.Invalid_filename);
			}

			_fullFilePath = fullFilePath;
		}

		public bool Exists
		{
			get { return File.Exists(_fullFilePath); }
		}

		public Storage CreateNew()
		{
			// The returned storage stays open; disposing it is left to the caller.
			return Storage.OpenCompoundFile(_fullFilePath, Storage.OpenMode.CreateNew, Storage.AccessMode.Write);
		}

		public DataStore LoadDataStore()
		{
			Storage s = Storage.OpenCompoundFile(_fullFilePath, Storage.OpenMode.OpenExisting, Storage.AccessMode.Read);

			using (s)
			{
				return DataStore.Load(s);
			}
		}

		public void SaveDataStore(DataStore dataStore)
		{
			Storage s = Storage.OpenCompoundFile(_fullFilePath, Storage.OpenMode.OpenExisting, Storage.AccessMode.Write);

			using (s)
			{
				// When TryFreeSpace returns false, nothing is written and IsDirty keeps its value,
				// so the store still counts as unsaved.
				if (FreeSpaceForDataBaseHelper.TryFreeSpace(_fullFilePath))
				{
					dataStore.SaveData(s);
					dataStore.IsDirty = false;
				}
			}
		}

		public void SaveStructure(DataStore dataStore)
		{
			Storage s = Storage.OpenCompoundFile(_fullFilePath, Storage.OpenMode.OpenExisting, Storage.AccessMode.Write);

			using (s)
			{
				if (FreeSpaceForDataBaseHelper.TryFreeSpace(_fullFilePath))
				{
					dataStore.SaveStructure(s, true);
					dataStore.IsDirty = false;
				}
			}
		}

		public void SaveAll(DataStore dataStore)
		{
			Storage s = Storage.OpenCompoundFile(_fullFilePath, Storage.OpenMode.OpenExisting, Storage.AccessMode.Write);

			using (s)
			{
				if (FreeSpaceForDataBaseHelper.TryFreeSpace(_fullFilePath))
				{
					// Structure is written before data, within the same open storage.
					dataStore.SaveStructure(s, true);
					dataStore.SaveData(s);
					dataStore.IsDirty = false;
				}
			}
		}
	}
}
