/*
 * Adapts the native IOPCHDADataCallback interface to the managed OPCHDADataCallback given at
 * construction. Only read completion, attribute-read completion and cancel completion are
 * forwarded; every other notification returns 0 without reading its arguments. Forwarded calls
 * unpack native arrays through the buffer classes, cast unsigned ids and status to int, and cast
 * the managed result back to uint.
 */
using System;
using Ralvatix.Clients.OPCClient;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	internal class OPCHDADataCallbackImpl : IOPCHDADataCallback
	{
		#region Private fields

		readonly OPCHDADataCallback m_callback;

		#endregion







		#region Initialization

		public OPCHDADataCallbackImpl(
			OPCHDADataCallback callback)
		{
			m_callback = callback;
		}

		#endregion







		
		#region IOPCHDADataCallback implementation


		/// <summary>
		/// This notification and the others that only return 0 never reach m_callback.
		/// </summary>
		public uint OnDataChange(
			uint transactionId, 
			uint status, 
			uint numberOfItems, 
			IntPtr itemValues, 
			int[] errors)
		{		
			return 0U;
		}

		public uint OnReadComplete(
			uint transactionId, 
			uint status, 
			uint numberOfItems,
			IntPtr itemValues, 
			int[] errors)
		{
			// The buffer is built with isClearOnDispose false, so leaving the using block frees
			// none of the memory behind itemValues.
			using (OPCHDAItemBuffer buffer = new OPCHDAItemBuffer((int)numberOfItems, false))
			{
				OPCHDAItem[] items = buffer.GetResults(itemValues);
				
				// Assumes errors holds at least numberOfItems entries; each error is copied onto
				// the item at the same index.
				for (int i = 0; i < numberOfItems; i++)
				{
					items[i].Error = errors[i];
				}

				// A negative managed result becomes a large uint through this cast. Exceptions
				// from the callback are not caught here and propagate to the caller.
				return (uint)m_callback.OnReadComplete((int)transactionId, (int)status, items);
			}
		}

		public uint OnReadModifiedComplete(
			uint transactionId, 
			uint status, 
			uint numberOfItems,
			IntPtr itemValues, 
			int[] errors)
		{
			return 0U;
		}

		public uint OnReadAttributeComplete(
			uint transactionId, 
			uint status, 
			uint clientId, 
			uint numberOfItems,
			IntPtr attributeValues, 
			int[] errors)
		{
			using (OPCHDATagAttributeBuffer buffer = new OPCHDATagAttributeBuffer((int)numberOfItems, false))
			{
				try
				{
					// Unlike OnReadComplete, any exception from unpacking or from the callback is
					// traced as an error and swallowed, and 0 is returned.
					return (uint)m_callback.OnReadAttributeComplete((int)transactionId, (int)status, (int)clientId, buffer.GetResults(attributeValues), errors);
				}
				catch (Exception ex)
				{
					OPCHDAClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
				}
			}	
			
			return 0U;
		}

		public uint OnReadAnnotations(
			uint transactionId, 
			uint status, 
			int numberOfItems, 
			IntPtr annotationValues, 
			int[] errors)
		{
			return 0U;
		}

		public uint OnInsertAnnotations(
			uint transactionId, 
			uint status, 
			uint count, 
			int[] clientIds, 
			int[] errors)
		{
			return 0U;
		}

		public uint OnPlayback(
			uint transactionId, 
			uint status, 
			uint numberOfItems, 
			ref IntPtr itemValues, 
			int[] errors)
		{
			return 0U;
		}

		public uint OnUpdateComplete(
			uint transactionId, 
			uint status, 
			uint count, 
			int[] clientIds, 
			int[] errors)
		{
			return 0U;
		}

		public uint OnCancelComplete(
			uint cancelId)
		{
			return (uint)m_callback.OnCancelComplete((int)cancelId);
		}

		#endregion
	}
}
