#region Using Directives

using System;
using System.Security;
using System.Runtime.InteropServices;

#endregion

namespace Ralvatix.Clients.OPCHDAClient.Internal 
{
	/// <summary>
	/// Реализует интерфейс IOPCHDADataCallback.
	/// </summary>
	internal class OPCHDADataCallbackImpl : IOPCHDADataCallback
	{
		#region Public Methods

		/// <summary>
		/// Инициализация свойств объекта.
		/// </summary>
		public OPCHDADataCallbackImpl(
            OPCHDADataCallback callback
		)
		{
            m_callback = callback;
        }

        #endregion

        #region IOPCHDADataCallback Members

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление об изменении состояния данных указанной группы.
		/// </summary>
        public uint OnDataChange(
			uint transactionId,
			uint status,
			uint numberOfItems,
			IntPtr itemValues,
			int[] errors
		)
		{
		    // Data-change notifications are accepted and ignored; zero is returned to the server.
		    return 0;
        }

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление о том, что асинхронное считывания данных завершилось.
		/// </summary>
        public uint OnReadComplete(
			uint transactionId,
			uint status,
			uint numberOfItems,
			IntPtr itemValues,
			int[] errors
		)
		{
            // The buffer is created with clearing turned off, so disposing it frees none of the
            // unmanaged memory the server passed in.
            using (OPCHDAItemBuffer results = new OPCHDAItemBuffer((int)numberOfItems, false))
		    {
                OPCHDAItem[] values = results.GetResults(itemValues, errors);

                // The server's per-item error codes are copied into the items so that later stages
                // see them; errors must hold at least numberOfItems entries.
                for (int ii = 0; ii < numberOfItems; ii++)
                {
                    values[ii].Error = errors[ii];
                }

                // The transaction id and status are cast from uint to int without a check, so
                // values above int.MaxValue come out negative.
                return (uint)m_callback.OnReadComplete((int)transactionId, (int)status, values);
		    }
        }

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление об изменении состояния данных указанной группы.
		/// </summary>
        public uint OnReadModifiedComplete(
			uint transactionId,
			uint status,
			uint numberOfItems,
			IntPtr itemValues,
			int[] errors
		)
		{
			// Read-modified results are not handled; zero is returned.
			return 0;
		}

		/// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление о том, что асинхронное считывания атрибутов завершилось.
		/// </summary>
        public uint OnReadAttributeComplete(
			uint transactionId,
			uint status,
			uint clientId,
			uint numberOfItems,
			IntPtr attributeValues,
			int[] errors
		)
		{
		    // Clearing is off here as well, so the server's attribute memory is not freed on
		    // dispose.
		    using (OPCHDATagAttributeBuffer results = new OPCHDATagAttributeBuffer((int)numberOfItems, false))
		    {
		        return (uint)m_callback.OnReadAttributeComplete((int)transactionId, (int)status, (int)clientId, results.GetResults(attributeValues, errors), errors);
		    }
        }

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление о том, что асинхронное считывания аннотаций завершилось.
		/// </summary>
        public uint OnReadAnnotations(
			uint transactionId,
			uint status,
			int numberOfItems,
			IntPtr annotationValues,
			int[] errors
		)
		{
		    return 0;
        }

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление о том, что асинхронное добавление аннотаций завершилось.
		/// </summary>
        public uint OnInsertAnnotations(
			uint transactionId,
			uint status,
			uint count,
			int[] clientIds,
			int[] errors
		)
		{
		    return 0;
        }

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление о том, что асинхронное считывание данных в циклическом режиме завершилось..
		/// </summary>
        public uint OnPlayback(
			uint transactionId,
			uint status,
			uint numberOfItems,
			ref IntPtr itemValues,
			int[] errors
		)
		{
			return 0;
		}

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление о том, что асинхронное добавление данных завершилось.
		/// </summary>
        public uint OnUpdateComplete(
			uint transactionId,
			uint status,
			uint count,
			int[] clientIds,
			int[] errors
		)
		{
		    return 0;
        }

        /// <summary>
		/// Вызывается, когда вызывающая сторона получает уведомление о том, что прекращение передачи данных выполнено.
		/// </summary>
        public uint OnCancelComplete(
			uint cancelId
		)
		{
		    // Forwarded directly; the cancel id is cast to int without a check.
		    return (uint)m_callback.OnCancelComplete((int)cancelId);
        }

        #endregion

        #region Private Fields

        private readonly OPCHDADataCallback m_callback;

        #endregion
    }
}

//============================================================================
// OPCHDATagAttributeBuffer
namespace Ralvatix.Clients.OPCHDAClient.Internal
{
    /// <summary>
    /// Описывает статустс объекта OPC HDA.
    /// </summary>
    internal class OPCHDATagAttributeBuffer : IDisposable
    {
        /// <summary>
        /// Initializes the object with the size of the state and 
        /// determines whether or not it should be released.
        /// </summary>
        /// <param name="size">size.</param>
        public OPCHDATagAttributeBuffer(int size)
        {
            m_size = size;
        }

        /// <summary>
        /// Initializes the object with the size of the buffer and determines 
        /// whether or not it is an input or an output parameter.
        /// </summary>
        /// <param name="size">size.</param>
        /// <param name="isClearOnDispose">isClearOnDispose.</param>
        public OPCHDATagAttributeBuffer(int size, bool isClearOnDispose)
        {
            m_size = size;
            m_isClearOnDispose = isClearOnDispose;
        }

        /// <summary>
        /// An override of the Object Finalizer
        /// </summary>
        ~OPCHDATagAttributeBuffer()
        {
            InternalDispose();
        }

        #region Public Methods

        /// <summary>
        /// Walks the unmanaged attribute records one after another, advancing offset. Each pointer
        /// the records own is kept so that Dispose can free it. An item whose error is nonzero is
        /// flagged so its values are not read.
        /// </summary>
        public OPCHDATagAttribute[] GetResults(IntPtr unmanagedItems, int[] errors)
        {
            m_unmanagedItems = unmanagedItems;

            OPCHDATagAttribute[] results = new OPCHDATagAttribute[m_size];

            int offset = 0;

            for (int ii = 0; ii < m_size; ii++)
            {
                // The offset advances by the size of each record, so the items must be read in
                // order.
                results[ii] = new OPCHDATagAttribute(m_unmanagedItems, ref offset, out IntPtr pszAttributeID, out IntPtr pValues, out IntPtr[] variants, errors[ii] != 0);

                m_ptrsToClear.Add(pszAttributeID);
                m_ptrsToClear.Add(pValues);
                m_variantsToClear.AddRange(variants);
            }

            return results;
        }

        #region IDisposable Members

        /// <summary>
        /// An override of the Dispose method.
        /// </summary>
        public void Dispose()
        {
            InternalDispose();
            GC.SuppressFinalize(this);
        }

        private void InternalDispose()
        {
            // With clearing off, ownership stays with the caller and nothing is freed, even from
            // the finalizer.
            if (!m_isClearOnDispose)
            {
                return;
            }

            // The outer block is freed here, but the inner pointers gathered during GetResults are
            // freed separately below.
            if (m_unmanagedItems != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(m_unmanagedItems);
            }

            // Resetting the pointer makes a second dispose, or the finalizer after Dispose, skip
            // this free.
            m_unmanagedItems = IntPtr.Zero;

            // Variants are cleared before the pointer blocks are freed.
            for (int ii = 0; ii < m_variantsToClear.Count; ii++)
            {
                if (m_variantsToClear[ii] != IntPtr.Zero)
                {
                    SafeNativeMethods.VariantClear(m_variantsToClear[ii]);
                }
            }

            // Clearing the lists keeps a repeated dispose from freeing the same memory twice.
            m_variantsToClear.Clear();

            for (int ii = 0; ii < m_ptrsToClear.Count; ii++)
            {
                if (m_ptrsToClear[ii] != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(m_ptrsToClear[ii]);
                }
            }

            m_ptrsToClear.Clear();
        }

        #endregion

        #region Private Methods


        #endregion

        #endregion

        #region Private Fields

        private readonly int m_size;
        private readonly bool m_isClearOnDispose = true;
        private IntPtr m_unmanagedItems = IntPtr.Zero;
        private readonly System.Collections.Generic.List<IntPtr> m_variantsToClear = new System.Collections.Generic.List<IntPtr>();
        private readonly System.Collections.Generic.List<IntPtr> m_ptrsToClear = new System.Collections.Generic.List<IntPtr>();

        #endregion
    }
}

//=================================================
// IntegerValuesBuffer
namespace Ralvatix.Clients.OPCHDAClient.Internal
{
    /// <summary>
    /// Describes an array of items.
    /// </summary>
    internal class IntegerValuesBuffer : IDisposable
    {
        /// <summary>
        /// Initializes the object with the size of the state and 
        /// determines whether or not it should be released.
        /// </summary>
        /// <param name="size">size.</param>
        public IntegerValuesBuffer(int size)
        {
            m_size = size;
        }

        /// <summary>
        /// Initializes the object with the size of the buffer and determines 
        /// whether or not it is an input or an output parameter.
        /// </summary>
        /// <param name="size">size.</param>
        /// <param name="isClearOnDispose">isClearOnDispose.</param>
        public IntegerValuesBuffer(int size, bool isClearOnDispose)
        {
            m_size = size;
            m_isClearOnDispose = isClearOnDispose;
        }

        /// <summary>
        /// An override of the Object Finalizer
        /// </summary>
        ~IntegerValuesBuffer()
        {
            InternalDispose();
        }

        #region Public Methods

        /// <summary>
        /// Reads m_size 32-bit integers laid out back to back; for example, the entry at index 3 is
        /// read from byte offset 12.
        /// </summary>
        public int[] GetResults(IntPtr unmanagedInts)
        {
            m_unmanagedInts = unmanagedInts;

            int[] ints = new int[m_size];

            for (int ii = 0; ii < m_size; ii++)
            {
                ints[ii] = Marshal.ReadInt32(m_unmanagedInts, ii * 4);
            }

            return ints;
        }

        #region IDisposable Members

        /// <summary>
        /// An override of the Dispose method.
        /// </summary>
        public void Dispose()
        {
            InternalDispose();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Releases the memory used the the control blocks.
        /// </summary>
        private void InternalDispose()
        {
            if (!m_isClearOnDispose)
            {
                return;
            }

            // The pointer is freed only when clearing was requested, and then reset so that it is
            // never freed twice.
            if (m_unmanagedInts != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(m_unmanagedInts);
            }

            m_unmanagedInts = IntPtr.Zero;
        }

        #endregion

        #endregion

        #region Private Fields

        private readonly int m_size;
        private readonly bool m_isClearOnDispose = true;
        private IntPtr m_unmanagedInts = IntPtr.Zero;

        #endregion
    }
}

//=================================================
// OPCHDAItemBuffer
namespace Ralvatix.Clients.OPCHDAClient.Internal
{
    /// <summary>
    /// Описывает статустс объекта OPC HDA.
    /// </summary>
    internal class OPCHDAItemBuffer : IDisposable
    {
        /// <summary>
        /// Initializes the object with the size of the state and 
        /// determines whether or not it should be released.
        /// </summary>
        /// <param name="size">size.</param>
        public OPCHDAItemBuffer(int size)
        {
            m_size = size;
        }

        /// <summary>
        /// Initializes the object with the size of the buffer and determines 
        /// whether or not it is an input or an output parameter.
        /// </summary>
        /// <param name="size">size.</param>
        /// <param name="isClearOnDispose">isClearOnDispose.</param>
        public OPCHDAItemBuffer(int size, bool isClearOnDispose)
        {
            m_size = size;
            m_isClearOnDispose = isClearOnDispose;
        }

        /// <summary>
        /// An override of the Object Finalizer
        /// </summary>
        ~OPCHDAItemBuffer()
        {
            InternalDispose();
        }

        #region Public Methods

        /// <summary>
        /// Reads the records in order, advancing offset each time. It keeps the time, quality and
        /// value pointers, together with the variants, so that Dispose can free them.
        /// </summary>
        public OPCHDAItem[] GetResults(IntPtr unmanagedItems, int[] errors)
        {
            m_unmanagedItems = unmanagedItems;

            OPCHDAItem[] results = new OPCHDAItem[m_size];

            int offset = 0;

            for (int ii = 0; ii < m_size; ii++)
            {
                // When the item's error is nonzero it is flagged, so its data arrays are not read
                // from.
                results[ii] = new OPCHDAItem(m_unmanagedItems, ref offset, out IntPtr pTimes, out IntPtr pQualities, out IntPtr pvDataValues, out IntPtr[] variants, errors[ii] != 0);

                m_ptrsToClear.Add(pTimes);
                m_ptrsToClear.Add(pQualities);
                m_ptrsToClear.Add(pvDataValues);
                m_variantsToClear.AddRange(variants);
            }

            return results;
        }

        #region IDisposable Members

        /// <summary>
        /// An override of the Dispose method.
        /// </summary>
        public void Dispose()
        {
            InternalDispose();
            GC.SuppressFinalize(this);
        }

        private void InternalDispose()
        {
            // When clearing is off, the server or the caller keeps ownership of the memory.
            if (!m_isClearOnDispose)
            {
                return;
            }

            if (m_unmanagedItems != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(m_unmanagedItems);
            }

            m_unmanagedItems = IntPtr.Zero;

            // The variants are cleared first and the value blocks freed afterwards; both lists are
            // emptied so that repeated disposal is harmless.
            for (int ii = 0; ii < m_variantsToClear.Count; ii++)
            {
                if (m_variantsToClear[ii] != IntPtr.Zero)
                {
                    SafeNativeMethods.VariantClear(m_variantsToClear[ii]);
                }
            }

            m_variantsToClear.Clear();

            for (int ii = 0; ii < m_ptrsToClear.Count; ii++)
            {
                if (m_ptrsToClear[ii] != IntPtr.Zero)
                {
                    Marshal.FreeCoTaskMem(m_ptrsToClear[ii]);
                }
            }

            m_ptrsToClear.Clear();
        }

        #endregion

        #region Private Methods


        #endregion

        #endregion

        #region Private Fields

        private readonly int m_size;
        private readonly bool m_isClearOnDispose = true;
        private IntPtr m_unmanagedItems = IntPtr.Zero;
        private readonly System.Collections.Generic.List<IntPtr> m_variantsToClear    = new System.Collections.Generic.List<IntPtr>();
        private readonly System.Collections.Generic.List<IntPtr> m_ptrsToClear = new System.Collections.Generic.List<IntPtr>();

        #endregion
    }
}
