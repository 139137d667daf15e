/*
 * Copies a project file and the files of its normal local items to backup copies, and copies them
 * back on restore. SaveBackUp with one argument writes each copy next to its source with ".backup"
 * appended. The indexed overload writes into a target folder with ".backup" plus an index
 * appended, and can mirror one subfolder level per item. RestoreBackUp first copies the project
 * backup over its real name, then loads that restored project to find which item backups to copy
 * back. Names are mapped back by RemoveBackupExtention, which accepts the plain and the indexed
 * suffix alike.
 */
using System;
using System.IO;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	public static class BackUpHelper
	{
		#region Methods
		/// <summary>
		/// Suffix shared by saving and restoring; indexed copies append decimal digits after it.
		/// </summary>
		private const string BackupFileExt = ".backup";
		/// <summary>
		/// Item paths are macro-expanded before copying; the project path is used as given. Sources
		/// that do not exist are skipped without error, and existing backups are overwritten.
		/// </summary>
		public static void SaveBackUp(Project proj)
		{
			Constraints.CheckNotNull(proj, "proj");
			SaveBackUpFile(proj.FileName);
			foreach (IProjectItem item in proj.ProjectItems)
			{
				if (item.ProjectItemType == ProjectItemType.Normal)
				{
					LocalProjectItem li = item as LocalProjectItem;
					if (li != null)
					{
						SaveBackUpFile(PathMacroses.ProcessPathMacroses(item.FileName));
					}
				}
			}
		}
        /// <summary>
        /// Project file goes to targetFolder\name.backupN. Example: project C:\P\a.proj with item
        /// C:\P\Rep\x.rep named "Rep" and index 3 gives targetFolder\a.proj.backup3 and
        /// targetFolder\Rep\x.rep.backup3.
        /// </summary>
        public static void SaveBackUp(Project proj, string targetFolder, int backupIndex)
        {
            Constraints.CheckNotNull(proj, "proj");
            SaveBackUpFile(proj.FileName, targetFolder, backupIndex);
            var projDir = Path.GetDirectoryName(proj.FileName);
            foreach (IProjectItem item in proj.ProjectItems)
            {
                if (item.ProjectItemType == ProjectItemType.Normal)
                {
                    LocalProjectItem li = item as LocalProjectItem;
                    if (li != null)
                    {
                        var itemDir = Path.GetDirectoryName(li.FileName);
                        var targetItemFolder = string.Empty;
                        // Ordinal, case-sensitive comparison of the raw (unexpanded) item
                        // directory with the project directory.
                        if (itemDir != null && itemDir.Equals(projDir))
                        {
                            targetItemFolder = targetFolder;
                        }
                        else if (itemDir != null)
                        {
                            // Splitting on both separators finds the last folder name whatever
                            // separator the path uses.
                            var itemDirParts = itemDir.Split('\\', Path.DirectorySeparatorChar);
                            var itemDirLastName = itemDirParts[itemDirParts.Length - 1];
                            if (itemDirLastName.Equals(li.Name))
                            {
                                targetItemFolder = targetFolder + "\\" + itemDirLastName;
                                Directory.CreateDirectory(targetItemFolder);
                            }
                            else
                            {
                                targetItemFolder = targetFolder;
                            }
                        }
                        // An item whose directory is null keeps an empty folder, which
                        // Directory.Exists reports as missing, so that item is skipped.
                        if (Directory.Exists(targetItemFolder))
                            SaveBackUpFile(PathMacroses.ProcessPathMacroses(item.FileName), targetItemFolder, backupIndex);
                    }
                }
            }          
        }
		private static void SaveBackUpFile(string fileName)
		{
			Constraints.CheckNotNullOrEmpty(fileName, "fileName");
			if (!File.Exists(fileName))
				return;
			File.Copy(fileName, GetBackUpFileName(fileName), true);
		}
        /// <summary>
        /// Builds the target as folder + "\" + file name, then appends ".backup" and the index,
        /// e.g. "x.rep" with 3 becomes "x.rep.backup3".
        /// </summary>
        private static void SaveBackUpFile(string fileName, string targetFolder, int backupIndex)
        {
            Constraints.CheckNotNullOrEmpty(fileName, "fileName");
            if (!File.Exists(fileName))
                return;
            var onlyFileName = Path.GetFileName(fileName);
            var targetFilePath = targetFolder +"\\"+ onlyFileName;
            File.Copy(fileName, GetBackUpFileName(targetFilePath, backupIndex), true);
        }
		/// <summary>
		/// A backup that does not exist restores nothing, not even items.
		/// </summary>
		public static void RestoreBackUp(string backupFileName)
		{
			Constraints.CheckNotNullOrEmpty(backupFileName, "backupFileName");
			if (!File.Exists(backupFileName))
				return;
			RestoreBackUpFile(backupFileName);
			// An indexed copy (the auto-backup's) restores the items' copies of the same index beside it.
			string backupIndex = backupFileName.Substring(RemoveBackupExtention(backupFileName).Length + BackupFileExt.Length);
			// Runs after the project file is restored, so the item list read is the one in the
			// backup.
			ProjectPersistentSettings pps = ProjectPersistence.Load(RemoveBackupExtention(backupFileName));
			foreach (var li in pps.LocalItems)
			{
				// Items whose paths need macro expansion are not restored.
				if (!PathMacroses.IsMustProcessPathMacroses(li.Path))
				{
					// Example: "a.proj.backup2" gives index "2", so item "x.rep" is restored from
					// "x.rep.backup2".
					string liBackFileName = GetBackUpFileName(li.Path) + backupIndex;
					RestoreBackUpFile(liBackFileName);
				}
			}
		}
		private static void RestoreBackUpFile(string backupFileName)
		{
			Constraints.CheckNotNullOrEmpty(backupFileName, "backupFileName");
			// Names that do not end in ".backup" or an indexed ".backup3" are ignored.
			string realFileName = RemoveBackupExtention(backupFileName);
			if (realFileName == backupFileName) return;
			if (!File.Exists(backupFileName)) return;
			// Overwrites the current file.
			File.Copy(backupFileName, realFileName, true);
		}
		public static string RemoveBackupExtention(string backupFilePath)
		{
			Constraints.CheckNotNullOrEmpty(backupFilePath, "backupFilePath");
			int extension = backupFilePath.LastIndexOf(BackupFileExt, StringComparison.Ordinal);
			// Only digits may follow the last ".backup"; an empty tail counts, so "a.backup.txt"
			// comes back unchanged.
			if (extension < 0 || !backupFilePath.Substring(extension + BackupFileExt.Length).All(char.IsDigit)) return backupFilePath;
			// Example: "a.proj.backup" and "a.proj.backup2" become "a.proj"; other names come back unchanged.
			return backupFilePath.Substring(0, extension);
		}
		private static string GetBackUpFileName(string name)
		{
			return name + BackupFileExt;
		}
        private static string GetBackUpFileName(string name, int backupIndex)
        {
            return name + BackupFileExt + backupIndex;
        }
		#endregion
	}
}
