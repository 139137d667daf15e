/*
 * Maps each stream identifier to a file of that name inside one folder, so creating, opening,
 * renaming and deleting streams act directly on files there. Open, Close and Dispose do nothing,
 * so no call order is needed beyond construction.
 */
using System.IO;
using Ralvatix.Tools.Utilities;
using System;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    /// <summary>
    /// Контейнер файлового хранилища, для хранения тредов.
    /// </summary>
    public sealed class FileStorage : IStreamService, ITrendStorageContainer
    {
        #region construstors

        /// <summary>
        /// Создать контейнер по указанному пути.
        /// </summary>
        /// <param name="folderPath">Путь к хранилищу</param>
        public FileStorage(string folderPath)
        {
            Constraints.CheckNotNullOrEmpty(folderPath, "folderPath");
            FolderPath = folderPath;
            _folderInfo = new DirectoryInfo(FolderPath);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Возвращает путь к хранилищу.
        /// </summary>
        public string FolderPath { get; private set; }

        #endregion

        #region ITrendStorageContainer Members

        public void Dispose()
        {
        }

        public void Open(AccessMode accessMode)
        {
        }

        public void Close()
        {
        }

        #endregion

        #region ITrendStorageContainer Members


        /// <summary>
        /// Создает поток
        /// </summary>
        public Stream CreateStream(string id)
        {
            // FileMode.Create truncates an existing file with this id to zero length, so the
            // caller always gets an empty stream.
            Stream stream = File.Open(Path.Combine(FolderPath, id),
                                                FileMode.Create,
                                                FileAccess.ReadWrite);
            return stream;
        }

        /// <summary>
        /// Открывает поток
        /// </summary>
        public Stream OpenStream(string id)
        {
            // OpenOrCreate keeps existing contents and creates an empty file only when none
            // exists.
            Stream stream = File.Open(Path.Combine(FolderPath, id),
                                                FileMode.OpenOrCreate,
                                                FileAccess.ReadWrite);
            return stream;
        }

        /// <summary>
        /// Переименовывает поток.
        /// </summary>
        public void RenameStream(string oldId, string newId)
        {
            // File.Move throws when the target already exists, which is why
            // HistoryDataStreamStorage deletes the old stream before renaming its temporary stream
            // onto that id.
            File.Move(Path.Combine(FolderPath, oldId), Path.Combine(FolderPath, newId));
        }

        /// <summary>
        /// Удаляет поток из репозитория.
        /// </summary>
        public void DeleteStream(string id)
        {
            // File.Delete does not throw when the file is missing.
            File.Delete(Path.Combine(FolderPath, id));
        }

        /// <summary>
        /// Возвращает общий размер хранилища.
        /// </summary>
        public long GetStorageLength()
        {
            _folderInfo.Refresh();
            // GetFiles lists only files at the top level of the folder, so subfolders are not
            // counted in the total.
            FileInfo[] files = _folderInfo.GetFiles();
            long folderSize = 0;
            Array.ForEach(files, (FileInfo stream) =>
            {
                folderSize += stream.Length;
            });
            return folderSize;
        }

        public string GetStorageId()
        {
            // Root.Name is the root of the path, for example "C:\" for "C:\data\trends", so this
            // identifies the volume, not the folder.
            return _folderInfo.Root.Name;
        }

        #endregion

        /// <summary>
        /// Created once in the constructor and reused for every size query.
        /// </summary>
        private readonly DirectoryInfo _folderInfo;
    }
}
