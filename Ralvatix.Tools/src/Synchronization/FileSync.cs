using System;
using System.Threading;

namespace Ralvatix.Tools.Synchronization
{
    /// <summary>
    /// Синхронизийует доступ к файлу используя win32 мьютексы.
    /// </summary>
    public struct FileSync: IDisposable
    {
        /// <summary>
        /// Создает экземпляр FileSync. Блокирует вызвавший поток до тех пор
        /// пока другие процессы не освободят файл.
        /// </summary>
        /// <param name="fileName">Имя файла подлежащего синхронизации.</param>
        public FileSync(string fileName)
        {
            // Backslash and colon are replaced so the full path can be used as a mutex name. Two
            // paths that differ only in these characters share one lock.
            string name = fileName.Replace("\\", "_").Replace(":", "_");
            bool   createNew;

            // The mutex is owned at once only when this call created it; otherwise the constructor
            // blocks until the mutex is free.
            m_mutex = new Mutex(true, name, out createNew);
            if (!createNew)
            {
                m_mutex.WaitOne();
            }
        }

        /// <summary>
        /// Освобождает файл.
        /// </summary>
        public void Dispose()
        {
            if (m_mutex != null)
            {
                // ReleaseMutex must run on the thread that constructed the lock. As a struct, a
                // copy made before Dispose would release a second time.
                m_mutex.ReleaseMutex();
                m_mutex.Close();
                m_mutex = null;
            }
        }

        private Mutex m_mutex;
    }
}
