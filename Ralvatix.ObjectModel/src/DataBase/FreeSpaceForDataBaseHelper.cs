/*
 * Checks whether the drive holding a storage path has more than 500 MB free, tracing an error when
 * space is short and a warning when the drive cannot be queried; any such case returns false.
 */
namespace Ralvatix.ObjectModel.DataBase
{
    using System;
    using System.IO;

    using Ralvatix.ObjectModel.Resources;

    public static class FreeSpaceForDataBaseHelper
    {
        #region Константы.

        /// <summary>
        /// Limit in megabytes; 500 * 1024 * 1024 = 524,288,000 bytes, which still fits in int
        /// arithmetic.
        /// </summary>
        private const int FreeSpaceLimit = 500;

        #endregion

        /// <summary>
        /// <para>Проверяет, достаточно ли свободного места на диске хранилища.</para>
        /// </summary>
        /// <param name="storagePath">Полный путь к хранилищу.</param>
        /// <returns>Признак того, что на диске достаточно места.</returns>
        public static bool TryFreeSpace(string storagePath)
        {
            string inputPath = storagePath;

            if (string.IsNullOrEmpty(inputPath))
            {
                return false;
            }

            // Seeded with the input so the warning message names the path if resolving the root
            // throws first.
            string driveName = inputPath;
            try
            {
                driveName = Path.GetPathRoot(Path.GetFullPath(inputPath));
                // Network share roots are not measured and are reported as having enough space.
                if (driveName.StartsWith(@"\\", StringComparison.Ordinal))
                {
                    return true;
                }

                var drive = new DriveInfo(driveName);
                long availableFreeSpace = drive.AvailableFreeSpace;
                // Free space exactly equal to the limit also counts as insufficient.
                if (availableFreeSpace <= FreeSpaceLimit * 1024 * 1024)
                {
                    ObjectModelLog.Trace.TraceData(
                        System.Diagnostics.TraceEventType.Error,
                        0,
                        string.Format(Strings.NotFreeSpaceOnDrive, driveName));
                    return false;
                }
            }
            catch (ArgumentException)
            {
                // Reached when the path or derived root is rejected as an argument.
                ObjectModelLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Warning, 
                    0, 
                    string.Format(Strings.GetFreeSpaceError, driveName));

                return false;
            }
            catch (IOException)
            {
                // Reached when the drive exists but cannot be read, such as a drive that is not
                // ready.
                ObjectModelLog.Trace.TraceData(
                    System.Diagnostics.TraceEventType.Warning,
                    0,
                    string.Format(Strings.GetFreeSpaceError, driveName));

                return false;
            }

            return true;
        }
    }
}
