/*
 * Checks whether the drive holding an event storage path has more than 500 MB free. Each time it
 * answers false for a resolved path, it writes a warning or an error to the alarm service trace.
 * GetAbsolutePath resolves a relative storage path against the folder of the project file after
 * its path macros are expanded. TryFreeSpace calls it before looking up the drive letter.
 */
using System;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.AlarmService.EventStorage
{
    /// <summary>
    ///  ласс помощник при работе со свободными ресурсами диска
    /// </summary>
    public static class FreeSpaceForEventSourceHelper
    {
        #region Public Methods

        /// <summary>
        /// —ообщает, можно ли записать на диск, строго больше чем 500мб
        /// </summary>
        /// <param name="_path"></param>
        /// <param name="manager"></param>
        /// <returns></returns>
        private const int FreeSpaceLimit = 500;

        public static bool TryFreeSpace(string _path, AlarmManager manager)
        {
            var absolutePath = GetAbsolutePath(_path, manager);
            if (!string.IsNullOrEmpty(absolutePath))
            {
                var drive = absolutePath.Length < 2 ? absolutePath : absolutePath.Substring(0, 1); //тупо берем первую букву пути к хранилищу у которого нам надо узнать кол-во свободного места.
                try
                {
                    // The letter is compared case-insensitively with each drive name stripped of
                    // ":\", so "d" matches "D:\". A path that does not start with a drive letter
                    // matches nothing and yields false here.
                    if (!DriveInfo.GetDrives().Select(x => x.Name.Replace(@":\", "").ToLower()).Contains(drive.ToLower()))
                    {
                        var error = string.Format(Strings.DriveIsNotExists, drive + ":\\");
                        AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, error);
                        return false;
                    }
                    var deriveInfo = new DriveInfo(drive);
                    // Exactly 500 MB free also counts as not enough.
                    if (deriveInfo.AvailableFreeSpace <= (FreeSpaceLimit * (1024 * 1024)))
                    {
                        var error = string.Format(Strings.NotFreeSpaceOnDrive, drive) + "  " + absolutePath;
                        AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, error);
                        return false;
                    }
                }
                catch (ArgumentException)
                {
                    AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        string.Format(Strings.GetFreeSpaceError, drive));
                    return false;
                }
                catch (IOException)
                {
                    AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        string.Format(Strings.GetFreeSpaceError, drive));
                    return false;
                }
                return true;
            }
            // Reached when the resolved path is null or empty.
            return false;
        }

        public static string GetAbsolutePath(string relativeOrAbsolutePath, AlarmManager manager)
        {
            if (Path.IsPathRooted(relativeOrAbsolutePath))
                return relativeOrAbsolutePath;
            // A relative path is anchored to the directory of the expanded project file name, not
            // to the process working directory.
            return Path.Combine(Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(manager.ProjectItem.FileName)), relativeOrAbsolutePath);
        }
        #endregion
    }
}
