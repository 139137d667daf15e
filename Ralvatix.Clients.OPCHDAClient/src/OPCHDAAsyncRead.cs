using System;
using System.Runtime.InteropServices;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Clients.OPCHDAClient.Internal;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient
{
    /// <summary>
    ///     Interfața care permite citirea balotată "Async", prin apelul metodelor corespunzătoare ale
    ///     obiectului instanțiat.
    /// </summary>
    public sealed class OPCHDAAsyncRead : IDisposable
    {
        /// <summary>
        /// _server is kept only so Dispose can release the item handles on it.
        /// </summary>
        private readonly OPCHDAServer _server;
        private IOPCHDAAsyncRead m_reader;

        /// <summary>
        /// These three arrays are parallel, so index i in each one describes the same item. Every
        /// lookup walks m_itemIds.Length, so the server and client arrays must be at least that
        /// long.
        /// </summary>
        private readonly string[] m_itemIds;
        private readonly int[] m_serverIds;
        private readonly int[] m_clientIds;

        /// <summary>
        /// These are two native blocks of OPCHDATime.Size, allocated once and reused by every read.
        /// They are freed only in DisposeImpl.
        /// </summary>
        private IntPtr m_startTime;
        private IntPtr m_endTime;

        internal OPCHDAAsyncRead(OPCHDAServer server, IOPCHDAAsyncRead reader, string[] itemIds, int[] serverIds, int[] clientIds)
        {
            this._server = server;
            m_reader = reader;
            m_itemIds = itemIds;
            m_serverIds = serverIds;
            m_clientIds = clientIds;

            // This instance owns both blocks. Dispose and the finalizer both reach DisposeImpl,
            // which frees them.
            this.m_startTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
            this.m_endTime = Marshal.AllocCoTaskMem(OPCHDATime.Size);
        }

        ~OPCHDAAsyncRead()
        {
            // The finalizer frees only the two time blocks. The server item handles are released
            // only through Dispose.
            this.DisposeImpl();
        }

        /// <summary>
        ///     Încearcă să întoarcă identificatorul de item din mulțimea de identificatori de itemi
        ///     pasați la inițializare.
        /// </summary>
        /// <remarks>
        /// Apel util dacă e nevoie să se acceseze răspunsul la itemul curent.
        /// </remarks>
        /// <param name="clientId">
        ///     ID-ul clientului pentru care se dorește identificatorul de item.
        ///     <para>Poate fi considerat varianta "opusă" funcției <see cref="TryGetClientIdFromItemId" />.</para>
        /// </param>
        /// <param name="itemId">Identificatorul de item extras.</param>
        /// <returns>
        ///     Dacă extragerea a reușit:
        ///     <c>true</c> și <paramref name="itemId" /> va conține identificatorul de item care corespunde
        ///     identificatorului de client, probabil pentru a fi returnat unui apelant;
        ///     <c>false</c> și <paramref name="itemId" /> va avea valoarea <see cref="string.Empty" />.
        /// </returns>
        public bool TryGetItemIdFromClientId(int clientId, out string itemId)
        {
            // Linear scan where the first match wins, so with duplicate client ids the lowest
            // index is returned. An empty set always returns false.
            for (int i = 0; i < m_itemIds.Length; i++)
            {
                if (clientId == m_clientIds[i])
                {
                    itemId = m_itemIds[i];
                    return true;
                }
            }

            itemId = string.Empty;
            return false;
        }

        /// <summary>
        ///     Încearcă să întoarcă identificatorul de client care corespunde identificatorul de item.
        /// </summary>
        /// <remarks>
        /// Apel util dacă e nevoie să se acceseze răspunsul la itemul curent.
        /// </remarks>
        /// <param name="itemId">
        ///     Identificatorul de item pentru care se dorește identificatorul de client.
        ///     <para>Poate fi considerat varianta "opusă" funcției <see cref="TryGetItemIdFromClientId" />.</para>
        /// </param>
        /// <param name="clientId">Identificatorul de client extras.</param>
        /// <returns>
        ///     Dacă extragerea a reușit:
        ///     <c>true</c> și <paramref name="clientId" /> va conține identificatorul de client care corespunde
        ///     identificatorului de item, probabil pentru a fi returnat unui apelant;
        ///     <c>false</c> și <paramref name="clientId" /> va avea valoarea <c>-1</c>.
        /// </returns>
        public bool TryGetClientIdFromItemId(string itemId, out int clientId)
        {
            for (int i = 0; i < m_itemIds.Length; i++)
            {
                // Uses ordinal string equality, so a null itemId matches only a null entry. With
                // duplicates the first index wins.
                if (m_itemIds[i] == itemId)
                {
                    clientId = m_clientIds[i];
                    return true;
                }
            }

            clientId = -1;
            return false;
        }

        /// <summary>
        ///     Încearcă să întoarcă identificatorul de server care corespunde identificatorul de item.
        /// </summary>
        /// <remarks>
        /// Apel util dacă e nevoie să se acceseze răspunsul la itemul curent.
        /// </remarks>
        /// <param name="itemId">
        ///     Identificatorul de item pentru care se dorește identificatorul de server.
        /// </param>
        /// <param name="serverId">Identificatorul de tag (de "server") extras.</param>
        /// <returns>
        ///     Dacă extragerea a reușit:
        ///     <c>true</c> și <paramref name="serverId" /> va conține identificatorul de tag care corespunde
        ///     identificatorului de item, probabil pentru a fi returnat unui apelant;
        ///     <c>false</c> și <paramref name="serverId" /> va avea valoarea <c>-1</c>.
        /// </returns>
        public bool TryGetServerIdFromItemId(string itemId, out int serverId)
        {
            for (var i = 0; i < m_itemIds.Length; i++)
            {
                // Same first-match scan as TryGetClientIdFromItemId. A server id of -1 can't be
                // told from a miss by the out value, only by the return value.
                if (m_itemIds[i] == itemId)
                {
                    serverId = m_serverIds[i];
                    return true;
                }
            }

            serverId = -1;
            return false;
        }

        /// <summary>
        ///    Discută cu serverul citirea format "raw".
        /// </summary>
        /// <param name="transactionId">
        ///     Un handle definit de client pentru correlation.
        /// </param>
        /// <param name="startTime">
        ///     Momentul referință de început al preluării datelor.
        /// </param>
        /// <param name="endTime">
        ///     Momentul referință de sfârșit al preluării datelor.
        /// </param>
        /// <param name="numberOfValues">
        ///     Numărul total de valori de preluat, dar fie <paramref name="startTime"/> fie <paramref name="endTime"/>
        ///     ar trebui zero.
        /// </param>
        /// <param name="bounds">
        ///     Peste regulă, se cere și ultima valoare înaintea lui <paramref name="startTime"/> sau prima
        ///     valoare după <paramref name="endTime"/>
        /// </param>
        /// <param name="cancelId">
        ///     Un identificator care este inclus în rezultat și care ar putea fi folosit pentru anulare.
        /// </param>
        /// <param name="errors">
        ///     Mulțimea erorilor specifice serverului per itemid.
        /// </param>
        public void ReadRaw(int transactionId, DateTime startTime, DateTime endTime, int numberOfValues, bool bounds,
            out int cancelId, out int[] errors)
        {
            // DisposeImpl nulls m_reader, so this is the disposed check. Every public call that
            // reaches the server repeats it.
            if (this.m_reader == null)
            {
                throw new ObjectDisposedException("OPCHDAAsyncRead");
            }

            cancelId = 0;
            errors = new int[0];

            try
            {
                using (var results = new IntegerValuesBuffer(m_serverIds.Length))
                {
                    // Write advances position, so position is reset to 0 before each buffer. Each
                    // time is written from the start of its own block.
                    var position = 0;

                    try
                    {
                        var time = new OPCHDATime(startTime);
                        time.Write(m_startTime, ref position);

                        position = 0;
                        time = new OPCHDATime(endTime);
                        time.Write(m_endTime, ref position);

                        // In an unchecked context these casts keep the bit pattern. A transactionId of
                        // -1 reaches the server as 4294967295, and a negative numberOfValues becomes a
                        // very large count.
                        m_reader.ReadRaw(
                            (uint)transactionId,
                            m_startTime,
                            m_endTime,
                            (uint)numberOfValues,
                            bounds ? 1 : 0,
                            (uint)m_serverIds.Length,
                            m_serverIds,
                            out uint cid,
                            out IntPtr pErrors);

                        // The uint cancel id is cast to int here and back to uint in Cancel. Ids above
                        // int.MaxValue therefore survive the round trip as negative ints.
                        cancelId = (int)cid;
                        errors = results.GetResults(pErrors);
                    }
                    finally
                    {
                        position = 0;
                        OPCHDATime.Free(m_startTime, ref position);

                        position = 0;
                        OPCHDATime.Free(m_endTime, ref position);
                    }
                }
            }
            catch (Exception excep)
            {
                // Every failure, including one from the Write steps, is rethrown as OPCException
                // with the original as the inner exception.
                throw new OPCException(Strings.ErrorAsyncReadRaw, excep);
            }
        }

        /// <summary>
        ///    Discută cu serverul citirea atributelor unui item.
        /// </summary>
        /// <remarks>
        /// Se încearcă întâi intervalul relativ "NOW"; dacă serverul îl refuză, se folosește perioada de o lună
        /// care se termină cu o secundă înainte de <see cref="DateTime.UtcNow"/>.
        /// </remarks>
        /// <param name="transactionId">
        ///     Un handle definit de client pentru correlation.
        /// </param>
        /// <param name="itemId">
        ///     Identificatorul itemului ale cărui atribute se citesc.
        /// </param>
        /// <param name="attributes">
        ///     ID-urile atributelor de citit.
        /// </param>
        /// <param name="cancelId">
        ///     Un identificator care este inclus în rezultat și care ar putea fi folosit pentru anulare.
        /// </param>
        /// <param name="errors">
        ///     Mulțimea erorilor specifice serverului ce vor fi atașate itemului.
        /// </param>
        public void ReadAttribute(int transactionId, string itemId, int[] attributes, out int cancelId, out int[] errors)
        {
            // The relative "NOW" range is tried first. The string overload returns false only when
            // the server answers E_INVALIDARG. An unknown itemId or any other failure throws, and
            // then the fallback below is not reached.
            if (!this.ReadAttribute(transactionId,itemId,"NOW",string.Empty,attributes, out cancelId, out errors))
            {
                // After AddMonths, endtime holds the earlier bound, so the call gets the range
                // from now minus one month to now minus one second. AddMonths clamps to the last
                // day of a shorter month, so the span is not always the same number of days.
                var endtime = DateTime.UtcNow;
                var starttime = endtime.AddSeconds(-1);
                endtime = endtime.AddMonths(-1);

                ReadAttribute(transactionId, itemId, endtime, starttime, attributes, out cancelId, out errors);
            }
        }

        /// <summary>
        ///    Discută cu serverul citirea atributelor unui item.
        /// </summary>
        /// <param name="transactionId">
        ///     Un handle definit de client pentru correlation.
        /// </param>
        /// <param name="itemId">
        ///     Identificatorul itemului ale cărui atribute se citesc.
        /// </param>
        /// <param name="startTime">
        ///     Momentul referință de început al preluării datelor.
        /// </param>
        /// <param name="endTime">
        ///     Momentul referință de sfârșit al preluării datelor.
        /// </param>
        /// <param name="attributes">
        ///     ID-urile atributelor de citit.
        /// </param>
        /// <param name="cancelId">
        ///     Un identificator care este inclus în rezultat și care ar putea fi folosit pentru anulare.
        /// </param>
        /// <param name="errors">
        ///     Mulțimea erorilor specifice serverului ce vor fi atașate itemului.
        /// </param>
        public void ReadAttribute(int transactionId, string itemId, DateTime startTime, DateTime endTime,
            int[] attributes, out int cancelId, out int[] errors)
        {
            if (this.m_reader == null)
            {
                throw new ObjectDisposedException("OPCHDAAsyncRead");
            }

            // An itemId not given at construction fails here, before any time is written. The
            // throw is outside the try, so it is not wrapped again.
            if (!this.TryGetServerIdFromItemId(itemId, out int serverId))
            {
                throw new OPCException(StringUtilities.Format(Strings.ErrorItemIdNotFound, itemId));
            }

            try
            {
                // Sized by the attribute count, because this call concerns a single item.
                using (var results = new IntegerValuesBuffer(attributes.Length))
                {
                    var position = 0;

                    try
                    {
                        var time = new OPCHDATime(startTime);
                        time.Write(m_startTime, ref position);

                        position = 0;
                        time = new OPCHDATime(endTime);
                        time.Write(m_endTime, ref position);

                        // A failed HRESULT becomes an exception here, and the outer catch then
                        // wraps it.
                        Marshal.ThrowExceptionForHR(
                            (int) m_reader.ReadAttribute(
                                (uint)transactionId,
                                m_startTime,
                                m_endTime,
                                serverId,
                                (uint)attributes.Length,
                                attributes,
                                out uint cid,
                                out IntPtr pErrors
                            )
                        );

                        cancelId = (int)cid;
                        errors = results.GetResults(pErrors);

                    }
                    finally
                    {
                        // The finally runs on success and on throw, so each Write above is matched
                        // by a Free on the same block, with position reset the same way.
                        position = 0;
                        OPCHDATime.Free(m_startTime, ref position);

                        position = 0;
                        OPCHDATime.Free(m_endTime, ref position);
                    }
                }
            }
            catch (Exception excep)
            {
                throw new OPCException(StringUtilities.Format(Strings.ErrorAsyncReadAttribute, itemId), excep);
            }
        }

        /// <summary>
        ///    Discută cu serverul citirea atributelor unui item.
        /// </summary>
        /// <param name="transactionId">
        ///     Un handle definit de client pentru correlation.
        /// </param>
        /// <param name="itemId">
        ///     Identificatorul itemului ale cărui atribute se citesc.
        /// </param>
        /// <param name="startTime">
        ///     Momentul referință de început al preluării datelor.
        /// </param>
        /// <param name="endTime">
        ///     Momentul referință de sfârșit al preluării datelor.
        /// </param>
        /// <param name="attributes">
        ///     ID-urile atributelor de citit.
        /// </param>
        /// <param name="cancelId">
        ///     Un identificator care este inclus în rezultat și care ar putea fi folosit pentru anulare.
        /// </param>
        /// <param name="errors">
        ///     Mulțimea erorilor specifice serverului ce vor fi atașate itemului.
        /// </param>
        public bool ReadAttribute(int transactionId, string itemId, string startTime, string endTime,
            int[] attributes, out int cancelId, out int[] errors)
        {
            if (this.m_reader == null)
            {
                throw new ObjectDisposedException("OPCHDAAsyncRead");
            }

            if(!this.TryGetServerIdFromItemId(itemId,out int serverId))
            {
                throw new OPCException(StringUtilities.Format(Strings.ErrorItemIdNotFound, itemId));
            }

            try
            {
                using (var results = new IntegerValuesBuffer(attributes.Length))
                {
                    var position = 0;
                    
                    try
                    {
                        var time = new OPCHDATime(startTime);
                        time.Write(m_startTime, ref position);

                        position = 0;
                        time = new OPCHDATime(endTime);
                        time.Write(m_endTime, ref position);

                        // The HRESULT is checked by hand rather than passed straight to
                        // ThrowExceptionForHR, so that E_INVALIDARG can be reported as false.
                        var result = m_reader.ReadAttribute(
                                (uint)transactionId,
                                m_startTime,
                                m_endTime,
                                serverId,
                                (uint)attributes.Length,
                                attributes,
                                out uint cid,
                                out IntPtr pErrors
                            );

                        // E_INVALIDARG
                        if (result == 0x80070057u)
                        {
                            // Returning from inside the try still runs the finally below, so the
                            // time buffers are freed on this path too.
                            cancelId = 0;
                            errors = new int[0];
                            return false;
                        }

                        // Any other failure code throws and is wrapped by the outer catch.
                        // Non-negative codes other than zero pass through as success.
                        Marshal.ThrowExceptionForHR((int)result);

                        cancelId = (int)cid;
                        errors = results.GetResults(pErrors);

                    }
                    finally
                    {
                        position = 0;
                        OPCHDATime.Free(m_startTime, ref position);

                        position = 0;
                        OPCHDATime.Free(m_endTime, ref position);
                    }
                }
            }
            catch (Exception excep)
            {
                throw new OPCException(StringUtilities.Format(Strings.ErrorAsyncReadAttribute, itemId), excep);
            }

            return true;
        }

        /// <summary>
        ///    Anulează o interogare asincronă în desfășurare.
        /// </summary>
        /// <param name="cancelId">
        ///      Identificatorul interogării asincrone de la <see cref="ReadRaw"/> sau <see cref="ReadAttribute(int, string, int[], out int, out int[])"/>.
        /// </param>
        public void Cancel(int cancelId)
        {
            if (this.m_reader == null)
            {
                throw new ObjectDisposedException("OPCHDAAsyncRead");
            }

            try
            {
                // Casting back to uint restores the same bits the server handed out.
                this.m_reader.Cancel((uint)cancelId);
            }
            catch (Exception excep)
            {
                throw new OPCException(Strings.ErrorCancelAsync, excep);
            }
        }

        /// <summary>
        ///     Prin implementarea <see cref="IDisposable" />, curăță instanța curentă.
        /// </summary>
        public void Dispose()
        {
            // Only this path releases server item handles, and it does so before the native memory
            // is freed.
            if (this.m_reader != null)
            {
                _server.ReleaseItemHandles(this.m_serverIds);
            }

            this.DisposeImpl();
#pragma warning disable S3971 // finalizers should not be called
            // After Dispose the finalizer has nothing left to free, so it is suppressed.
            GC.SuppressFinalize(this);
#pragma warning restore S3971 // finalizers should not be called
        }

        private void DisposeImpl()
        {
            // The guard on m_reader makes the body run once, so a repeated call does nothing.
            if (m_reader != null)
            {
                m_reader = null;

                if (m_startTime != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(m_startTime);
                }

                m_startTime = IntPtr.Zero;

                if (m_endTime != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(m_endTime);
                }

                m_endTime = IntPtr.Zero;
            }
        }
    }
}
