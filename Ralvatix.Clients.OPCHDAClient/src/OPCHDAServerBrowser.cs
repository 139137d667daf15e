/*
 * Wraps an OPC HDA browser COM object, such as the one CreateServerBrowser returns. The
 * constructor moves it directly to the empty path, and ChangeBrowsePosition moves it later.
 * GetItemIds lists names lazily through a COM string enumerator, which is released when the
 * enumeration ends. Server failures are raised as OPCException, and Dispose or the finalizer
 * releases the browser object once.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Interfaces;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Clients.OPCHDAClient
{

    /// <summary>
    /// Браузер OPC HDA сервера.
    /// </summary>
    public sealed class OPCHDAServerBrowser : IDisposable
    {
        /// <summary>
        /// Интерфейс браузера OPC HDA.
        /// </summary>
        private Internal.IOPCHDABrowser m_addressSpace;
        
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="addressSpace">Интерфейс браузера OPC.</param>
        internal OPCHDAServerBrowser(Internal.IOPCHDABrowser addressSpace)
        {
            m_addressSpace = addressSpace;
            try
            {
                // A failed first move is only traced, so construction still succeeds and the
                // browser keeps whatever position the server gives it.
                m_addressSpace.ChangeBrowsePosition(OPCHDABrowseDirection.Direct, string.Empty);
            }
            catch(Exception ex)
            {
                OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
            }
        }
        
        /// <summary>
        /// Деструктор.
        /// </summary>
        ~OPCHDAServerBrowser()
        {
            DisposeImpl();
        }

        /// <summary>
        /// Получить идентификаторы элементов сервера.
        /// </summary>
        /// <param name="browseType">Тип навигации.</param>
        /// <returns>Элементы сервера.</returns>
        public IEnumerable<string> GetItemIds(OPCHDABrowseType browseType)
        {
            // This is an iterator, so nothing below runs until enumeration starts; each new
            // enumeration of the result asks the server for a fresh enumerator, and errors surface
            // while iterating.
            IEnumString enumerator;
            try
            {
                m_addressSpace.GetEnum(browseType, out enumerator);
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.ErrorGetItemIds, e);
            }

            try
            {
                // Reset makes the listing start from the first name.
                enumerator.Reset();
                while (true)
                {
                    string itemId;
                    uint fetched;
                    try
                    {
                        // Fetches one string per call; fetched is 0 at the end of the list.
                        enumerator.RemoteNext(1, out itemId, out fetched); 
                    }
                    catch (Exception e)
                    {
                        throw new OPCException(Strings.ErrorGetItemIds, e);
                    }
                    if (fetched == 0)
                    {
                        break;
                    }
                    // Ids are yielded one at a time; leaving a foreach early disposes the
                    // iterator, which runs the finally below.
                    yield return itemId;
                }
            }
            finally
            {
                // Runs when the list ends, when the caller stops early or when a fetch throws,
                // releasing the COM enumerator each time.
                if (enumerator != null)
                {
                    Marshal.ReleaseComObject(enumerator);
                }
             }
                
         }
        
        /// <summary>
        /// Получить начальную позицию навигации.
        /// </summary>
        /// <returns>Начальная позиция навигации.</returns>
        public string QueryBranchPosition()
        {
            try
            {
                string branchPos;
                m_addressSpace.GetBranchPosition(out branchPos);
                return branchPos;
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.ErrorGetBranchPosition, e);
            }
        }
        
        /// <summary>
        /// Изменить позицию навигации в древовидном виде.
        /// </summary>
        /// <param name="direction">Направление навигации.</param>
        /// <param name="path">Новая позиция навигации.</param>
        public void ChangeBrowsePosition(OPCHDABrowseDirection direction, string path)
        {
            try
            {
                // After Dispose this method does nothing, while QueryBranchPosition and GetItemId
                // fail with OPCException.
                if (m_addressSpace != null)
                {
                    m_addressSpace.ChangeBrowsePosition(direction, path);
                }
            }
            catch (Exception e)
            {
                throw new OPCException(Strings.ErrorChangeBrowsePosition, e);                
            }
        }

        /// <summary>
        /// По имени данных (на сервере) возвращает идентификатор OPC.
        /// </summary>
        /// <param name="itemDataId">Имя данных (на сервере).</param>
        /// <returns>Идентификатор OPC.</returns>
        public string GetItemId(string itemDataId)
        {
            // The argument check sits outside the try, so its exception reaches the caller without
            // being wrapped.
            Constraints.CheckNotNullOrEmpty(itemDataId, nameof(itemDataId));
            try
            {
                string itemId;
                m_addressSpace.GetItemID(itemDataId, out itemId);
                return itemId;
            }
            catch (Exception e)
            {
                throw new OPCException(StringUtilities.Format(Strings.ErrorGetItemId, itemDataId), e);
            }
        }
        
#region IDisposable Members
        /// <summary>
        /// Освоболить ресурсы.
        /// </summary>
        public void Dispose()
        {
            DisposeImpl();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Освоболить ресурсы.
        /// </summary>
        private void DisposeImpl()
        {        
            // Releases the COM browser and clears the field, so a second call, for example from
            // the finalizer, does nothing.
            if (m_addressSpace != null)
            {
                Marshal.ReleaseComObject(m_addressSpace);
            }
            m_addressSpace = null;
        }
#endregion
    }
}
