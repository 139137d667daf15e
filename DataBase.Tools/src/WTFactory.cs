using System;
using System.Collections.Generic;
using DataBase.Tools.WT;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools
{
    /// <summary>
    /// Фабрика складов плоскостей разреза.
    /// </summary>
    public class WTFactory : IWTFactory
    {
        /// <summary>
        /// Инструменты по работе со складом плоскостей разреза.
        /// </summary>
        private IWTStorageTools m_storageTools;
        /// <summary>
        /// Версии складов плоскостей разреза.
        /// </summary>
        private readonly List<IWTStorageVersion> m_storageVersions;
        /// <summary>
        /// Редактор складов плоскостей разреза.
        /// </summary>
        private IWTStorageEditor m_storageEditor;

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public WTFactory()
        {
            this.m_storageVersions = new List<IWTStorageVersion>();
            // Initialize is virtual and runs from the base constructor, so an override runs before
            // the fields of the derived class are initialized by its constructor.
            this.Initialize();
        }

        #region IWTFactory Members

        /// <summary>
        /// Выдать список наименований складов плоскостей разреза (по версиям).
        /// </summary>
        /// <returns>Список наименований складов плоскостей разреза (по версиям).</returns>
        public List<String> GetWTStorageNames()
        {
            // The result follows the order of the Storages list.
            return this.Storages.ConvertAll(new Converter<IWTStorageVersion, String>((s) => { return s.StorageNumber; }));
        }

        /// <summary>
        /// Выдать версию склада плоскостей разреза по его наименованию.
        /// </summary>
        /// <param name="storageNumber">Наименование склада плоскостей разреза.</param>
        /// <returns>
        /// Версия склада плоскостей разреза. Если нет версии с таким наименованием, то
        /// возвращает null.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Параметр storageNumber не может принимать значения: null или пустая строка.
        /// </exception>
        public IWTStorageVersion GetWTStorageVersion(String storageNumber)
        {
            Constraints.CheckNotNullOrEmpty(storageNumber, "storageNumber");

            // The comparison is ordinal and case-sensitive; with duplicate numbers, the first
            // match in list order is returned.
            foreach (IWTStorageVersion storage in this.Storages)
                if (storage.StorageNumber.Equals(storageNumber) == true)
                    return storage;

            return null;
        }

        /// <summary>
        /// Выдать версию склада по строке соединения с сервером.
        /// </summary>
        /// <param name="connectionString">Строка соединения с сервером.</param>
        /// <returns>
        /// Версия склада плоскостей разреза. Если нет версии с такой строкой, то
        /// возвращает null.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Параметр connectionString не может принимать значения: null или пустая строка.
        /// </exception>
        public IWTStorageVersion CheckWTStorageVersion(String connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");

            // Returns the first version whose CheckStructure returns true; a version that throws
            // counts as a mismatch, so list order decides the result when several versions match.
            foreach (IWTStorageVersion storage in this.Storages)
            {
                Boolean res;
                try
                {
                    res = storage.CheckStructure(connectionString);
                }
                catch (Exception)
                {
                    res = false;
                }
                if (res == true)
                    return storage;
            }
            return null;
        }

        /// <summary>
        /// Выдать версию склада по строке соединения с сервером.
        /// </summary>
        /// <param name="connectionString">Строка соединения с сервером.</param>
        /// <returns>
        /// Версия склада плоскостей разреза. Если нет версии с такой строкой, то
        /// возвращает null.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Параметр connectionString не может принимать значения: null или пустая строка.
        /// </exception>
        public IWTStorageVersion CheckSimpleWTStorageVersion(String connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");

            // Unlike CheckWTStorageVersion, the result of CheckStructure is ignored: any version
            // that does not throw matches, even if it returns false.
            foreach (IWTStorageVersion storage in this.Storages)
            {
                Boolean res;
                try
                {
                    storage.CheckStructure(connectionString);
                    res = true;
                }
                catch (Exception)
                {
                    res = false;
                }
                if (res == true)
                    return storage;
            }
            return null;
        }

        /// <summary>
        /// Выдать редактор складов плоскостей разреза.
        /// </summary>
        /// <returns>Редактор складов плоскостей разреза.</returns>
        public IWTStorageEditor GetWTStorageEditor()
        {
            // Stays null unless a subclass sets StorageEditor, for example in Initialize.
            return this.StorageEditor;
        }

        /// <summary>
        /// Выдать инструменты по работе со складом плоскостей разреза.
        /// </summary>
        /// <returns>Инструменты по работе со складом плоскостей разреза.</returns>
        public IWTStorageTools GetWTStorageTools()
        {
            return this.StorageTools;
        }

        #endregion

        /// <summary>
        /// Выдать список версий складов плоскостей разреза.
        /// </summary>
        protected List<IWTStorageVersion> Storages
        {
            get { return this.m_storageVersions; }
        }

        /// <summary>
        /// Выдать или задать редактор складов плоскостей разреза.
        /// </summary>
        protected IWTStorageEditor StorageEditor
        {
            get { return this.m_storageEditor; }
            set
            {
                // Null assignments are ignored, so once an editor is set it cannot be cleared.
                if (value != null)
                    this.m_storageEditor = value;
            }
        }

        /// <summary>
        /// Выдать или задать инструменты по работе со складом плоскостей разреза.
        /// </summary>
        protected IWTStorageTools StorageTools
        {
            get { return this.m_storageTools; }
            set
            {
                // Null assignments are ignored, so once the tools are set they cannot be cleared.
                if (value != null)
                    this.m_storageTools = value;
            }
        }

        /// <summary>
        /// Инициализация.
        /// </summary>
        protected virtual void Initialize()
        {
        }
    }
}
