/*
 * Project settings are read from and written to an XML file through XmlSerializer over
 * ProjectPersistentSettings. Load deserializes the file, then rebases each local item path that is
 * relative and free of path macros onto the folder of the settings file. Save copies the project's
 * fields, security settings, extended properties and local item list into a fresh settings object,
 * turning rooted macro-free item paths into paths relative to the project file's folder, and then
 * overwrites the file. Paths holding macros are kept as written in both directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Класс предназначен для сохранения/загрузки данных проекта.
	/// </summary>
	public static class ProjectPersistence
	{
		/// <summary>
		/// Загрузить проект из файла
		/// </summary>
		/// <param name="fileName">имя файла с настройками проекта</param>
		/// <returns>установки проекта</returns>
		public static ProjectPersistentSettings Load(string fileName)
		{
			// A null and an empty name are both rejected before any file is touched, each with the
			// same message text.
			if (fileName == null)
				throw new ArgumentNullException("fileName", Strings.Invalid_filename);
			if (fileName.Length == 0)
				throw new ArgumentEmptyException("fileName", Strings.Invalid_filename);

			ProjectPersistentSettings projectPersistentSettings;
			// открытие файла
			using (FileStream fileStream = new FileStream(PathMacroses.ProcessPathMacroses(fileName), FileMode.Open))
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(ProjectPersistentSettings));
				// считывание установок из файла
				projectPersistentSettings = (ProjectPersistentSettings)xmlSerializer.Deserialize(fileStream);
			}
			foreach (LocalItem localItem in projectPersistentSettings.LocalItems)
			{
				// Paths are left alone if they carry macros or are already rooted. The base folder
				// comes from fileName as passed, with macros not expanded, while the stream above
				// opens the macro-expanded name.
				if (!PathMacroses.IsMustProcessPathMacroses(localItem.Path) && !Path.IsPathRooted(localItem.Path))
					localItem.Path = PathUtilities.RestoreFromRelative(Path.GetDirectoryName(fileName), localItem.Path);
			}

			return projectPersistentSettings;
		}
		
		/// <summary>
		/// Сохранить проект в файл
		/// </summary>
		/// <param name="owner">проект</param>
		public static void Save(Project owner)
		{
			if (owner == null)
				throw new ArgumentNullException("owner", Strings.ArgumentNull);

			//создание каталога для проекта
			string directory = PathMacroses.ProcessPathMacroses(owner.FileName);
			directory = Path.GetDirectoryName(directory);
			// CreateDirectory makes every missing folder on the way and does nothing if the folder
			// exists, so the FileStream below can create the file.
			Directory.CreateDirectory(directory);

			//формирование объекта с данными проекта
			ProjectPersistentSettings projectPersistentSettings = new ProjectPersistentSettings();
			projectPersistentSettings.Id = owner.Id.ToString();
			projectPersistentSettings.PasswordHash = owner.PasswordHash;
			projectPersistentSettings.IsRemoteAccessEnabled = owner.IsRemoteAccessEnabled;
			projectPersistentSettings.Port = owner.Port;
			projectPersistentSettings.ServerIPAddress = owner.ServerIPAddress;
			projectPersistentSettings.IsReservationSupport = owner.IsReservationSupport;
			projectPersistentSettings.ReservеPort = owner.ReservеPort;
			projectPersistentSettings.ReserveServerIPAddress = owner.ReserveServerIPAddress;
			projectPersistentSettings.ReservеServicePort = owner.ReservеServicePort;
			projectPersistentSettings.PingMasterServerPeriod = owner.PingMasterServerPeriod;
			projectPersistentSettings.MonitoringPort = owner.MonitoringPort;

			// Capacity is sized to all project items, though only the local ones are added.
			List<LocalItem> localProjectItems = new List<LocalItem>(owner.ProjectItems.Count);
			projectPersistentSettings.SecuritySettings = new ProjectSecuritySavingSettings(owner.SecuritySettings);
			projectPersistentSettings.SecuritySettings.ProjectId = Project.Instance.Id;

			/*Action*/
			owner.ProjectItems.ForEach(
				delegate(IProjectItem item)
				{
					if (item.IsLocal)
					{
						LocalItem localItem = new LocalItem();
						// Here the base folder is taken from owner.FileName with macros not
						// expanded. Paths with macros or relative paths are stored unchanged.
						if (!PathMacroses.IsMustProcessPathMacroses(item.FileName) && Path.IsPathRooted(item.FileName))
							localItem.Path = PathUtilities.MakeRelative(Path.GetDirectoryName(owner.FileName), item.FileName);
						else
							localItem.Path = item.FileName;

						localProjectItems.Add(localItem);
					}
				}
			);
			projectPersistentSettings.LocalItems = localProjectItems.ToArray();

			projectPersistentSettings.Properties = ExtendedPropertyTypesRegistrator.GetProjectProperties(owner.ExtendedProperties);

			//сохраним проект в файл
			using (FileStream fileStream = new FileStream(PathMacroses.ProcessPathMacroses(owner.FileName), FileMode.Create))
			{
				// FileMode.Create truncates an existing file, so no longer earlier XML can leave
				// trailing content after the new document.
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(ProjectPersistentSettings));
				xmlSerializer.Serialize(fileStream, projectPersistentSettings);
			}
		}
	}
}
