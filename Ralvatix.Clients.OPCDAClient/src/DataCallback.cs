#region Using Directives

using System;
using System.Collections.Generic;

using Ralvatix.Clients.OPCDAClient.Internal;
using Ralvatix.Clients.OPCDAClient.Resources;
using Ralvatix.Clients.OPCClient;

#endregion

namespace Ralvatix.Clients.OPCDAClient
{
	#region OPCDADataCallback

	/// <summary>
	/// An interface to reveice calbacks from the Data Access server.
	/// </summary>
	public class OPCDADataCallback
	{
		/// <summary>
		/// Called when the subscribed items have changed their values.
		/// </summary>
		/// <param name="group">The group this callback is called on.</param>
		/// <param name="transactionId">The transaction id for the data change.</param>
		/// <param name="masterQuality">The master quality of all the items.</param>
		/// <param name="masterError">The master error code of all the items.</param>
		/// <param name="itemValues">The update for the items.</param>
		public virtual void OnDataChange(
			OPCGroup group,
			int transactionId,
			int masterQuality,
			int masterError,
			OPCItemState[] itemValues)
		{
		}

		/// <summary>
		/// Called when the a asynchronous read operation has finished.
		/// </summary>
		/// <param name="group">The group this callback is called on.</param>
		/// <param name="transactionId">The transaction id for the data change.</param>
		/// <param name="masterQuality">The master quality of all the items.</param>
		/// <param name="masterError">The master error code of all the items.</param>
		/// <param name="itemValues">The update for the items.</param>
		public virtual void OnReadComplete(
			OPCGroup group,
			int transactionId,
			int masterQuality,
			int masterError,
			OPCItemState[] itemValues)
		{
		}

		/// <summary>
		/// Called when the a asynchronous write operation has finished.
		/// </summary>
		/// <param name="group">The group this callback is called on.</param>
		/// <param name="transactionId">The transaction id for the data change.</param>
		/// <param name="masterError">The master error code of all the items.</param>
		/// <param name="clientIds">The client ids of the items.</param>
		/// <param name="errors">The error codes for the items.</param>
		public virtual void OnWriteComplete(
			OPCGroup group,
			int transactionId,
			int masterError,
			int[] clientIds,
			int[] errors)
		{
		}

		/// <summary>
		/// Called when the a asynchronous write operation has been cancelled.
		/// </summary>
		/// <param name="group">The group this callback is called on.</param>
		/// <param name="transactionId">The transaction id for the cancel operation.</param>
		public virtual void OnCancelComplete(
			OPCGroup group,
			int transactionId)
		{
		}
	}

	#endregion

	#region OPCDADataCallbackImpl

	/// <summary>
	/// Forwards the group's COM data callbacks to every registered OPCDADataCallback, after turning
	/// the native arrays into OPCItemState values. A callback whose group handle differs from the
	/// group's ClientId is ignored.
	/// </summary>
	internal class OPCDADataCallbackImpl : IOPCDataCallback
	{
		private List<OPCDADataCallback> m_callbacks = new List<OPCDADataCallback>();
		private OPCGroup m_group;

		public OPCDADataCallbackImpl(OPCGroup group)
		{
			m_group = group;
		}

		public void Advise(OPCDADataCallback callback)
		{
			// Advise, Unadvise and every dispatch lock the list itself, so listeners may register
			// or leave from any thread, even from inside a callback.
			lock (m_callbacks)
			{
				// Duplicates are kept: a listener added twice is called twice per notification,
				// and each Unadvise removes only one occurrence.
				m_callbacks.Add(callback);
			}
		}

		/// <summary>
		/// 移除回调
		/// </summary>
		/// <param name="callback"></param>
		public void Unadvise(OPCDADataCallback callback)
		{
			lock (m_callbacks)
			{
				m_callbacks.Remove(callback);
			}
		}

		public void OnDataChange(
			uint transactionId,
			uint groupId,
			int masterQuality,
			int masterError,
			uint count,
			int[] clientIds,
			IntPtr values,
			short[] qualities,
			long[] timeStamps,
			int[] errors)
		{
			// The server handle is cast to int, so the two handles are compared bit for bit.
			if (m_group.ClientId != (int)groupId)
			{
				return;
			}
			
			// Every value is converted to a managed object before any listener runs, and the
			// buffer is disposed only after the last listener returns.
			using (OPCItemStateReadBuffer dataValues = new OPCItemStateReadBuffer((int)count))
			{
				OPCItemState[] states = dataValues.GetResults(
					clientIds,
					values,
					qualities,
					timeStamps,
					errors);

				// make a copy to allow the advise list to be modified in a callback.
				OPCDADataCallback[] callbacks = null;

				lock (m_callbacks)
				{
					callbacks = m_callbacks.ToArray();
				}

				// Listeners run in registration order on the thread that delivered the callback.
				// An exception from one skips the rest and propagates to the caller of this
				// method.
				foreach (OPCDADataCallback callback in callbacks)
				{
					callback.OnDataChange(
						m_group,
						(int)transactionId,
						masterQuality,
						masterError,
						states);
				}
			}
		}

		public void OnReadComplete(
			uint transactionId,
			uint groupId,
			int masterQuality,
			int masterError,
			uint count,
			int[] clientIds,
			IntPtr values,
			short[] qualities,
			long[] timeStamps,
			int[] errors)
		{
			if (m_group.ClientId != (int)groupId)
			{
				return;
			}

			using (OPCItemStateReadBuffer dataValues = new OPCItemStateReadBuffer((int)count))
			{
				OPCItemState[] states = dataValues.GetResults(
					clientIds,
					values,
					qualities,
					timeStamps,
					errors);

				// make a copy to allow the advise list to be modified in a callback.
				OPCDADataCallback[] callbacks = null;

				lock (m_callbacks)
				{
					callbacks = m_callbacks.ToArray();
				}

				foreach (OPCDADataCallback callback in callbacks)
				{
					callback.OnReadComplete(
						m_group,
						(int)transactionId,
						masterQuality,
						masterError,
						states);
				}
			}
		}

		/// <summary>
		/// Nothing needs converting here. clientIds and errors are passed on as received, so all
		/// listeners share the same arrays.
		/// </summary>
		public void OnWriteComplete(
			uint transactionId,
			uint groupId,
			int masterError,
			uint count,
			int[] clientIds,
			int[] errors)
		{
			if (m_group.ClientId != (int)groupId)
			{
				return;
			}

			// make a copy to allow the advise list to be modified in a callback.
			OPCDADataCallback[] callbacks = null;

			lock (m_callbacks)
			{
				callbacks = m_callbacks.ToArray();
			}

			foreach (OPCDADataCallback callback in callbacks)
			{
				callback.OnWriteComplete(
					m_group,
					(int)transactionId,
					masterError,
					clientIds,
					errors);
			}
		}

		/// <summary>
		/// Only the group check and the transaction id apply to a cancel notification.
		/// </summary>
		public void OnCancelComplete(
			uint transactionId,
			uint groupId)
		{
			if (m_group.ClientId != (int)groupId)
			{
				return;
			}

			// make a copy to allow the advise list to be modified in a callback.
			OPCDADataCallback[] callbacks = null;

			lock (m_callbacks)
			{
				callbacks = m_callbacks.ToArray();
			}

			foreach (OPCDADataCallback callback in callbacks)
			{
				callback.OnCancelComplete(
					m_group,
					(int)transactionId);
			}
		}
	}

	#endregion
}
