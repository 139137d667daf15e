namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Utilities;

/// <summary>
/// Представляет хранилище трендов.
/// </summary>
internal class TrendStorage : IDisposable
{
    private string m_filename;
    private Storage m_storage;
    private Dictionary<string, Storage> m_projectItemFolders = new Dictionary<string, Storage>();


    public TrendStorage(string filename)
    {
        // The container is opened read-only with shared read access. The Commit calls in Close act
        // on read-only storages.
        m_filename = filename;

        // U2-5090. Меняем тип открытия с Convert (если контейнер еще не конвертирован в структурированное хранилище)
        // на Open, потому что если с контейнера снять галочку "Only read", то при попытке его сохранить выпадет ошибка:
        // Cannot convert U1>HistoricalService.trendstorage to structured storage file - read-only access not permitted."
        // Это странное поведение, но лучше не заморачиваться, потому что в трендах мы все равно не пишем, а только читаем.
        m_storage = Storage.OpenCompoundFile(filename, Storage.OpenMode.Open, Storage.AccessMode.ReadShareRead);
    }


    public string FileName
    {
        get { return m_filename; }
    }


    /// <summary>
    /// Folders and streams are named after the GUIDs through GuidToName. Opening fails if the
    /// folder or stream does not exist, since nothing is created here.
    /// </summary>
    public Stream OpenTrendStream(Guid projectItemId, Guid historySourceId)
    {
        if (m_storage == null)
            TrendIOError.TrendStorageIsClosed(this);

        string projectItemFolderName = StringUtilities.GuidToName(projectItemId);
        string streamName = StringUtilities.GuidToName(historySourceId);

        Storage projectItemFolder = OpenProjectItemFolder(projectItemFolderName);
        return projectItemFolder.OpenStream(streamName, Storage.OpenMode.Open, Storage.AccessMode.ReadShareRead);
    }

    public void Close()
    {
        // Project item folders are committed and disposed before the root storage, because they
        // are child storages of it.
        try
        {
            // Close all project item folders

            if (m_projectItemFolders != null)
            {
                foreach (Storage projectItemFolder in m_projectItemFolders.Values)
                {
                    projectItemFolder.Commit();
                    projectItemFolder.Dispose();
                }

                m_projectItemFolders.Clear();
            }

            // close the tren storage itself

            if (m_storage != null)
            {
                m_storage.Commit();
                m_storage.Dispose();
            }
        }
        finally
        {
            // Close can be called more than once. After the first call the fields are null, and
            // OpenTrendStream reports the storage as closed.
            m_projectItemFolders = null;
            m_storage = null;
        }
    }

    void IDisposable.Dispose()
    {
        Close();
    }


    /// <summary>
    /// Each folder is opened once and then cached until Close.
    /// </summary>
    private Storage OpenProjectItemFolder(string projectItemName)
    {
        foreach (string storedProjectItemName in m_projectItemFolders.Keys)
        {
            if (storedProjectItemName.Equals(projectItemName))
                return m_projectItemFolders[storedProjectItemName];
        }

        Storage projectItemFolder = m_storage.OpenStorage(projectItemName, Storage.OpenMode.Open, Storage.AccessMode.ReadShareRead);
        m_projectItemFolders.Add(projectItemName, projectItemFolder);

        return projectItemFolder;
    }
}
}
