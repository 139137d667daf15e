/*
 * Reads history values for one tag attribute by forwarding each request to the HistoricalServer
 * reached through the manager and unpacking the returned bytes into AttributeValue arrays. Every
 * read runs through InvokeAction, which after a failure skips remote calls for ExceptionTimeout
 * seconds and leaves the result empty. Remoting and socket failures are published and swallowed,
 * and other exceptions are recorded and rethrown. A successful read clears the recorded failure
 * and ends the pause.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.Remoting;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Server
{
	internal sealed class RemoteHistorySyncReader : IHistorySyncReaderEx
	{
		#region Constants

		/// <summary>
		/// Seconds during which reads are skipped after a failure; the same number also goes into
		/// the published error text.
		/// </summary>
		private const int ExceptionTimeout = 15;

		#endregion

		#region Fields

		private readonly RemoteHistoricalManager m_manager;

		private readonly ObjectTreeNodeLocator m_objectTreeNodeLocator;

		private readonly string m_tag;

		private readonly string m_attribute;

		private readonly string m_historySettingsGroupName;

		/// <summary>
		/// Last failure; while it is non-null, InvokeAction compares the current time with
		/// m_noDataSource.
		/// </summary>
		private Exception m_noDataSourceException;

		/// <summary>
		/// UTC time of the last failure, set in ProcessError.
		/// </summary>
		private DateTime m_noDataSource = DateTime.MaxValue;

		#endregion

		public RemoteHistorySyncReader(RemoteHistoricalManager manager, Ralvatix.Tools.Binding.Locator objectTreeNodeLocator, object context, string tag, string attribute, string historySettingsGroupName)
		{
			Constraints.CheckNotNull(manager, "manager");
			Constraints.CheckNotNull(objectTreeNodeLocator, "objectTreeNodeLocator");
			Constraints.CheckNotNullOrEmpty(tag, "tag");
			Constraints.CheckNotNullOrEmpty(attribute, "attribute");
			Constraints.CheckNotNullOrEmpty(historySettingsGroupName, "historySettingsGroupName");

			m_manager = manager;
			// The locator is made absolute once, so later reads no longer need the context.
			m_objectTreeNodeLocator = (ObjectTreeNodeLocator)objectTreeNodeLocator.ConvertToAbsolute(context);
			m_tag = tag;
			m_attribute = attribute;
			m_historySettingsGroupName = historySettingsGroupName;
		}

		#region IHistorySyncReader Members

		public void Dispose()
		{
		}

		public bool IsDisposed
		{
			get { return false; }
		}

		public void ReadRaw(DateTime startTime, DateTime endTime, bool isReturnBounds, out AttributeValue[] attributes)
		{
			// Forwards to the counted overload with a count of 0.
			ReadRaw(startTime, endTime, 0, isReturnBounds, out attributes);
		}

		public void ReadRaw(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, out AttributeValue[] attributes)
		{
			// Stays empty when the call is skipped or a remoting or socket error is swallowed.
			AttributeValue[] values = new AttributeValue[0];
			InvokeAction(() =>
				{
					byte[] data = m_manager.Server.ReadRaw(m_manager.ProjectItem.Id, m_objectTreeNodeLocator, m_tag, m_attribute, m_historySettingsGroupName, startTime, endTime, count, isReturnBounds);
					values = RemoteSyncReaderHelper.UnPack(data);
					// Clearing the failure after a successful call lets the next read go straight
					// to the server.
					m_noDataSourceException = null;
				});
			attributes = values;
		}

		public IList<AttributeValue> ReadInterpolated(DateTime startTime, DateTime endTime, int count, bool isReturnBounds, int intervalsCount, IntervalSplitMode splitMode)
		{
			AttributeValue[] values = new AttributeValue[0];
			InvokeAction(() =>
				{
					byte[] data = m_manager.Server.ReadInterpolated(m_manager.ProjectItem.Id, m_objectTreeNodeLocator, m_tag, m_attribute, m_historySettingsGroupName, startTime, endTime, count, isReturnBounds, intervalsCount, splitMode);
					values = RemoteSyncReaderHelper.UnPack(data);
					m_noDataSourceException = null;
				});
			return values;
		}

		#endregion

		private void InvokeAction(Action action)
		{
			//after first exception remote server will not execute any query for 'ExceptionTimeout' seconds to avoid waiting
			//remoting and socket exceptions are published, all other exceptions are rethrown
			if (m_noDataSourceException != null)
			{
				// For example, with a failure at 10:00:00, a read at 10:00:09 gives 9 < 15 and
				// returns without calling; at 10:00:16 the call is tried again. Math.Abs also
				// counts a clock set back by less than 15 seconds as inside the pause.
				if (Math.Abs(DateTime.UtcNow.Subtract(m_noDataSource).TotalSeconds) < ExceptionTimeout)
				{
					return;
				}
			}
			try
			{
				action();
			}
			catch (RemotingException ex)
			{
				ProcessError(ex);
			}
			catch (SocketException ex)
			{
				ProcessError(ex);
			}
			catch (Exception ex)
			{
				// Other exceptions also start the pause but still reach the caller.
				ProcessError(ex);
				throw;
			}
		}

		private void ProcessError(Exception ex)
		{
			m_noDataSource = DateTime.UtcNow;
			m_noDataSourceException = ex;
			// Only remoting and socket failures are published; the message carries the trend info
			// and the pause length.
			if (ex is RemotingException || ex is SocketException)
			{
				RemoteErrorPublisher.Publish(this, new Exception(string.Format(Strings.TrendRemoteUpdateError, GetTrendInfo(), ExceptionTimeout), ex));
			}
		}

		private string GetTrendInfo()
		{
			// Gives text such as "path.tag.attribute:group" for the error message.
			return string.Format("{0}.{1}.{2}:{3}", m_objectTreeNodeLocator.SavedHintPath, m_tag, m_attribute, m_historySettingsGroupName);
		}
	}
}
